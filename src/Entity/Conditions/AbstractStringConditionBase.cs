/*
 * Base for update conditions that compare a string read from the running system with
 * BaseLineString, using one of the UpdateConditionStringComparison modes. Derived types pass the
 * system value, the baseline and the mode to the shared static isTrue. isTrue maps each mode to an
 * ordinal String method and negates it for the DoesNot variants. The XmlInclude list names the
 * derived types XmlSerializer may meet through this base.
 */
using System;
using System.Xml.Serialization;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Properties;
using System.Globalization;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// 文字列を使用する <see cref="AbstractUpdateConditionBase" />の基本型となる抽象クラス
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(OperatingSystemVersionStringCondition))]
    [XmlInclude(typeof(RegistryStringValueCondition))]
    [XmlInclude(typeof(RegistryExpandedStringValueConditon))]
    [XmlInclude(typeof(EnvironmentVariableConditon))]
    [XmlInclude(typeof(TimeZoneIdCondition))]
    [XmlInclude(typeof(OperatingSystemServicePackCondition))]
    [XmlInclude(typeof(RegistryUnexpandedStringValueConditon))]
    [XmlInclude(typeof(CultureNameCondition))]
    [XmlInclude(typeof(UICultureNameCondition))]
    public abstract class AbstractStringConditionBase : AbstractUpdateConditionBase
    {
        #region プロパティ

        /// <summary>
        /// 比較先の文字列を取得または設定します
        /// </summary>
        public String BaseLineString
        {
            // Null here makes every mode false, including the negated ones, because isTrue returns
            // false before it looks at the mode.
            get;
            set;
        }

        /// <summary>
        /// 文字列を比較する方法を取得または設定します
        /// </summary>
        public UpdateConditionStringComparison StringComparison
        {
            // Left unset, this holds the enum's default value.
            get;
            set;
        }
        #endregion

        #region メソッド

        /// <summary>
        /// ターゲットの文字列が指定した条件の文字列であるかを判定します
        /// </summary>
        /// <param name="target">現在のシステムに依存する値</param>
        /// <param name="baseline">条件の値</param>
        /// <param name="comparison">アップデートの必要性を判定する方法を列挙型で指定します。</param>
        /// <returns>判定結果</returns>
        protected static Boolean isTrue(String target, String baseline, UpdateConditionStringComparison comparison)
        {
            // A null on either side gives false for all modes. So DoesNotEqual with a missing
            // system value is false, not true.
            if (target == null ||
                baseline == null)
            {
                return false;
            }

            // Every case returns directly, so the mode is checked once and no case falls through.
            switch (comparison)
            {
                // Ordinal comparison matches code units with no culture rules. The IgnoreCase
                // variants use ordinal case-insensitive matching.
                case UpdateConditionStringComparison.Equals:
                    return target.Equals(
                        baseline,
                        System.StringComparison.Ordinal);

                case UpdateConditionStringComparison.EqualsIgnoreCase:
                    return target.Equals(
                        baseline,
                        System.StringComparison.OrdinalIgnoreCase);

                // An empty baseline satisfies StartsWith, EndsWith and Contains for any non-null
                // target, so the negated forms are then false.
                case UpdateConditionStringComparison.StartsWith:
                    return target.StartsWith(
                        baseline,
                        System.StringComparison.Ordinal);

                case UpdateConditionStringComparison.StartsWithIgnoreCase:
                    return target.StartsWith(
                        baseline, 
                        System.StringComparison.OrdinalIgnoreCase);

                case UpdateConditionStringComparison.EndsWith:
                    return target.EndsWith(
                        baseline, 
                        System.StringComparison.Ordinal);

                case UpdateConditionStringComparison.EndsWithIgnoreCase:
                    return target.EndsWith(
                        baseline, 
                        System.StringComparison.OrdinalIgnoreCase);

                // Contains(string) is ordinal and case-sensitive, which matches the Ordinal modes
                // above.
                case UpdateConditionStringComparison.Contains:
                    return target.Contains(baseline);

                case UpdateConditionStringComparison.ContainsIgnoreCase:
                    // Case-insensitive containment upper-cases both strings with the invariant
                    // culture. For example, target "Pacific Standard Time" and baseline "standard"
                    // become "PACIFIC STANDARD TIME" and "STANDARD", and the first contains the
                    // second.
                    return (target.ToUpper(CultureInfo.InvariantCulture).Contains(
                        baseline.ToUpper(CultureInfo.InvariantCulture)));

                // For non-null inputs, each DoesNot mode is the exact negation of its positive
                // counterpart.
                case UpdateConditionStringComparison.DoesNotEqual:
                    return !target.Equals(
                        baseline,
                        System.StringComparison.Ordinal);

                case UpdateConditionStringComparison.DoesNotEqualIgnoreCase:
                    return !target.Equals(
                        baseline,
                        System.StringComparison.OrdinalIgnoreCase);

                case UpdateConditionStringComparison.DoesNotStartWith:
                    return !target.StartsWith(
                        baseline,
                        System.StringComparison.Ordinal);

                case UpdateConditionStringComparison.DoesNotStartWithIgnoreCase:
                    return !target.StartsWith(
                        baseline,
                        System.StringComparison.OrdinalIgnoreCase);

                case UpdateConditionStringComparison.DoesNotEndWith:
                    return !target.EndsWith(
                        baseline,
                        System.StringComparison.Ordinal);

                case UpdateConditionStringComparison.DoesNotEndWithIgnoreCase:
                    return !target.EndsWith(
                        baseline,
                        System.StringComparison.OrdinalIgnoreCase);

                case UpdateConditionStringComparison.DoesNotContain:
                    return !target.Contains(baseline);

                case UpdateConditionStringComparison.DoesNotContainIgnoreCase:
                    return !(target.ToUpper(CultureInfo.InvariantCulture).Contains(
                        baseline.ToUpper(CultureInfo.InvariantCulture)));

                // Any value outside the listed modes, such as an undefined number read from
                // serialized data, yields false.
                default:
                    return false;
            }
        }
        #endregion
    }
}
