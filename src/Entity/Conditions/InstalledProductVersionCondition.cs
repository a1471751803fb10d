/*
 * Serializable update condition that compares the installed version of a named product against a
 * baseline version. IsTrue asks the actual-environment object for the product's installed version
 * and yields false when the product is not installed. Otherwise it hands the installed version,
 * the baseline and the comparison mode to the base class's isTrue. The baseline is stored as a
 * string, so it serializes as plain text and is parsed again on every read.
 */
using System;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    [Serializable]
    public class InstalledProductVersionCondition :
        AbstractArithmeticConditionBase<Version>
    {
        /// <summary>
        /// インストール済み製品バージョン条件クラスを初期化します。
        /// </summary>
        public InstalledProductVersionCondition()
            : base()
        {
        }

        /// <summary>
        /// インストール済み製品バージョン条件クラスを初期化します。
        /// </summary>
        /// <param name="targetProductName">対象製品名</param>
        /// <param name="baselineVersion">基準バージョン</param>
        /// <param name="versionComparisons">バージョン比較方法</param>
        public InstalledProductVersionCondition(string targetProductName, Version baselineVersion,
                                                UpdateConditionArithmeticComparisons versionComparisons)
            : base()
        {
            this.TargetProductName = targetProductName;
            // baselineVersion must not be null. ToString keeps only the defined components, for
            // example new Version(1, 2, 3) is stored as "1.2.3", which BaselineVersion later
            // parses back.
            this.BaselineVersionString = baselineVersion.ToString();
            this.ArithmeticComparisons = versionComparisons;
        }

        /// <summary>
        /// この条件が真かどうかを取得します。
        /// </summary>
        /// <exception cref="InvalidInstallInformationException">存在するインストール情報が不正だった場合</exception>
        public override bool IsTrue
        {
            get
            {
                Version actualVersion;
                try
                {
                    // 対象製品がインストールされていない
                    if (!this.actual.GetInstalledProductVersion(TargetProductName, out actualVersion))
                    {
                        // A product that is not installed makes the condition false whatever the
                        // comparison mode is.
                        return false;
                    }
                }
                catch (InvalidInstallInformationException)
                {
                    // Malformed install information reaches the caller unchanged rather than
                    // counting as false.
                    throw;
                }

                return isTrue(
                    actualVersion, this.BaselineVersion, ArithmeticComparisons);
            }
        }

        /// <summary>
        /// 対象製品名プロパティの値を取得/設定します。
        /// </summary>
        public string TargetProductName
        {
            get;
            set;
        }

        /// <summary>
        /// 基準バージョンプロパティの値を取得します。
        /// </summary>
        public Version BaselineVersion
        {
            get
            {
                try
                {
                    return new Version(this.BaselineVersionString);
                }
                catch (Exception)
                {
                    // Any parse failure, including a null or malformed string such as "abc",
                    // yields new Version(), that is 0.0. The comparison then runs against 0.0
                    // instead of throwing.
                    return new Version();
                }
            }
        }

        /// <summary>
        /// 基準バージョン文字列プロパティの値を取得/設定します。
        /// </summary>
        public string BaselineVersionString
        {
            get;
            set;
        }
    }
}
