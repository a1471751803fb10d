/*
 * Compares a measured value of type T with a baseline under a set of comparison flags, for the
 * derived update conditions. Each subclass obtains the measured value in its IsTrue and passes it,
 * its baseline and ArithmeticComparisons to isTrue. The XmlInclude list lets the XML serializer
 * recognise the derived condition types when it reads or writes this base.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// フィールド値を比較して真偽値に変換する処理を実装するための基本クラスを表します。
    /// </summary>
    /// <typeparam name="T">比較対象とするフィールド値の型。</typeparam>
    [Serializable()]
    [SuppressMessage("Microsoft.Maintainability", "CA1502")]
    [XmlInclude(typeof(RegistryDWordValueConditon))]
    [XmlInclude(typeof(RegistryQWordValueConditon))]
    [XmlInclude(typeof(CultureLCIDCondition))]
    [XmlInclude(typeof(UICultureLCIDCondition))]
    [XmlInclude(typeof(FileVersionCondition))]
    [XmlInclude(typeof(OperatingSystemVersionCondition))]
    [XmlInclude(typeof(FileLastWriteTimeCondition))]
    [XmlInclude(typeof(InstalledProductVersionCondition))]
    [XmlInclude(typeof(TimeZoneBaseUtcOffsetCondition))]
    [XmlInclude(typeof(FileLengthCondition))]
    [XmlInclude(typeof(RegistrySpecifiedFileVersionCondition))]
    [XmlInclude(typeof(RegistrySpecifiedFileLastWriteTimeCondition))]
    [XmlInclude(typeof(RegistrySpecifiedFileLengthCondition))]
    public abstract class AbstractArithmeticConditionBase<T>
        : AbstractUpdateConditionBase where T : IComparable<T>
    {
        #region プロパティ

        /// <summary>
        /// 比較対象と比較パラメーターとの関係を取得、また設定します。
        /// </summary>
        public UpdateConditionArithmeticComparisons ArithmeticComparisons
        {
            // isTrue reads this as bit flags. A value with none of EqualTo, GreaterThan or
            // LessThan set makes every comparison false.
            get;
            set;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 現在のインスタンスの値と比較対象の値を条件式により比較し、
        /// その結果を表す真偽値を取得します。
        /// </summary>
        protected static bool isTrue(T target, T baseline,
            UpdateConditionArithmeticComparisons arithmeticComparisons)
        {
            // Only reference types such as Version can be null here; for value types such as
            // DateTime or long this check never fires. A missing side makes the condition false
            // rather than raising an error.
            if (target == null || baseline == null) return false;
            int comparison = target.CompareTo(baseline);
            // Each flag is tested on its own, so combined flags act as inclusive operators. For
            // example, with EqualTo|GreaterThan, target 3 against baseline 2 gives comparison 1:
            // the first test fails, the second passes, and the result is true, which amounts to
            // "greater than or equal".
            if ((arithmeticComparisons
                & UpdateConditionArithmeticComparisons.EqualTo) != 0
                && comparison == 0) return true;
            if ((arithmeticComparisons
                & UpdateConditionArithmeticComparisons.GreaterThan) != 0
                && 0 < comparison) return true;
            if ((arithmeticComparisons
                & UpdateConditionArithmeticComparisons.LessThan) != 0
                && comparison < 0) return true;
            return false;
        }

        #endregion
    }
}
