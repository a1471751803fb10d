namespace CaltaTor.MicomTool.Update
{
    using System;
    using CaltaTor.MicomTool.Update.Messaging;

    /// <summary>
    /// 内部エラーを取り扱う静的クラスです。
    /// </summary>
    internal static class InternalError
    {
        /// <summary>
        /// 要求された引数が内部的な理由で渡せず、呼び出し元に引き返すことを表わす <see cref="ArgumentException"/> を作成します。
        /// </summary>
        /// <param name="paramName">例外を発生させた引数の名前。</param>
        /// <param name="innerException">現在の例外を生じさせた <see cref="Exception"/> オブジェクト。</param>
        /// <returns> 作成した <see cref="ArgumentException"/> オブジェクトを返します。 </returns>
        internal static ArgumentException CreateArgumentException(string paramName, Exception innerException)
        {
            // The message text is resolved from the library message table, with the parameter name
            // inserted.
            return new ArgumentException(LibraryMessage.GetInlineMessage(LibraryMessageNumbers.ArgumentExceptionUnexpected, new string[] { paramName }), paramName, innerException);
        }
    }
}
