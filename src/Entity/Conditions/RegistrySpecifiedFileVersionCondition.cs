/*
 * Decides whether an update applies by reading the version of a file found through a registry path
 * plus a relative path, then comparing it with a baseline version under the configured arithmetic
 * comparison. The baseline is kept as a string and parsed on each read of BaselineVersion, falling
 * back to version 0.0 when parsing fails. A failed file lookup makes the condition false, while
 * InvalidUpdateConditionException from the lookup reaches the caller.
 */
using System;
using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// アップデートの対象系統および内容を条件付ける比較条件クラスです。
    /// レジストリで指定したキー（ファイル）のバージョンがある特定のバージョンより上かを比較し、一致するかどうか。
    /// </summary>
    [Serializable]
    public class RegistrySpecifiedFileVersionCondition : AbstractArithmeticConditionBase<Version>
    {
        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
        public RegistrySpecifiedFileVersionCondition()
            : base()
        {
            //処理なし。
        }

        /// <summary>
        /// 基になる情報が格納され、レジストリ、ディレクトリ、および比較条件を指定するコンストラクタです。
        /// </summary>
        /// <param name="registryPath">レジストリのパス。</param>
        /// <param name="relativePath">実行ファイルからの相対パス。</param>
        /// <param name="baselineVersion">基点バージョン。</param>
        /// <param name="versionComparisons">比較条件。</param>
        public RegistrySpecifiedFileVersionCondition(string registryPath, string relativePath, Version baselineVersion, UpdateConditionArithmeticComparisons versionComparisons)
            : base()
        {
            //パスを指定する
            RegistryPath = registryPath;
            // baselineVersion must be non-null, since ToString is called on it below; a Version of
            // 2.1 is stored as the string "2.1".
            RelativePath = relativePath;

            //バージョンを指定する
            BaselineVersionString = baselineVersion.ToString();

            //比較条件を指定する
            ArithmeticComparisons = versionComparisons;
        }


        #region 更新判定メソッド

        /// <summary>
        /// この条件が成立しているかどうかを判定結果を返します。trueの場合更新対象です。
        /// </summary>
        /// <value>trueの場合、この条件が成立しています。</value>
        public override bool IsTrue
        {
            // Evaluated afresh on each read; nothing is cached.
            get
            {
                //指定パスが指すファイルを使用しているアプリケーションのファイル・バージョン
                Version actualVersion;
                try
                {
                    // When the lookup returns false, actualVersion is not compared and the
                    // condition counts as not met.
                    if (false == base.actual.GetRegistrySpecifiedFileVersion(this.RegistryPath, RelativePath, out actualVersion))
                    {
                        return false;
                    }
                }
                catch (InvalidUpdateConditionException)
                {
                    // Rethrown unchanged, so the caller sees the original exception.
                    throw;
                }

                //指定比較で判定する
                return isTrue(actualVersion, BaselineVersion, this.ArithmeticComparisons);
            }
        }

        #endregion 更新判定メソッド

        /// <summary>
        /// Getter/Setter　レジストリパス
        /// </summary>
        /// <value>レジストリのパス</value>
        public string RegistryPath { get; set; }

        /// <summary>
        /// Getter/Setter　相対パス
        /// </summary>
        /// <value>実行ファイルを置いているレジストリの変数から、判定に使用する実行ファイルへの相対パス
        /// 例：　"FullPath" = "C:\Program Files\Vendor\Tool\IDE\Tool.exe"
        /// の場合、ここが表しているものは "IDE\Tool.exe"</value>
        public string RelativePath { get; set; }

        /// <summary>
        /// Getter　基点バージョン
        /// </summary>
        /// <value>比較に使用する基点バージョン</value>
        public Version BaselineVersion
        {
            get
            {
                try
                {
                    // Parsing needs at least major and minor parts: "1.2.3" gives 1.2.3, while
                    // null, "abc" or "1" throw and are caught, giving 0.0.
                    return new Version(BaselineVersionString);
                }
                catch (Exception)
                {
                    //代用バージョンを返却
                    return new Version();
                }
            }
        }
        /// <summary>
        /// Getter/Setter　基点文字列
        /// </summary>
        /// <value>比較に使用する基点バージョンの文字列</value>
        public string BaselineVersionString { get; set; }
    }
}
