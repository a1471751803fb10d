using System;
using System.Diagnostics.CodeAnalysis;

namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// Uri形式を表します。
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1032:実装標準例外コンストラクターを実装します。")]
    public class InvalidUriException : SystemException
    {
        #region カスタムプロパティ
        /// <summary>
        /// メッセージ中身を取得、また設定します。
        /// </summary>
        public string MessageBody { get; set; }
        /// <summary>
        /// メッセージタイトルを取得、また設定します。
        /// </summary>
        public string MessageTitle { get; set; }
        #endregion
        #region コンストラクタ
        /// <summary>
        /// InvalidUriExceptionクラスのインスタンスを初期化します。
        /// </summary>
        public InvalidUriException()
            : base()
        {

        }
        /// <summary>
        /// 指定したメッセージと内部例外を含めて、
        /// InvalidUriExceptionクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">この例外のその原因を説明する、エラーを含んでいるメッセージ。</param>
        /// <param name="innerException">現在の例外の原因である例外。</param>
        public InvalidUriException(string message, Exception innerException)
            : base(message, innerException)
        {

        }
        #endregion
    }
}
