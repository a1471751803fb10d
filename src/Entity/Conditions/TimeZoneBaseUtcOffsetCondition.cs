namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    using System;

    /// <summary>
    /// タイムゾーンベース UTC オフセットを比較するための ID を提供します。
    /// </summary>
    [Serializable]
    public class TimeZoneBaseUtcOffsetCondition : AbstractArithmeticConditionBase<TimeSpan>
    {
        /// <summary>
        /// <see cref="TimeZoneBaseUtcOffsetCondition"/> の新しいインスタンスを初期化します。
        /// </summary>
        public TimeZoneBaseUtcOffsetCondition()
            : base()
        {
        }

        /// <summary>
        /// 与えらえた比較の値を使用し<see cref="TimeZoneBaseUtcOffsetCondition"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="baselineTimeSpan">比較の基準となる時間の量。</param>
        /// <param name="timeSpanComparisons">評価の対象となる時間と比較する方法を定義する <see cref="UpdateConditionArithmeticComparisons"/> オブジェクト</param>
        public TimeZoneBaseUtcOffsetCondition(TimeSpan baselineTimeSpan, UpdateConditionArithmeticComparisons timeSpanComparisons)
            : base()
        {
            this.BaselineTimeSpan = baselineTimeSpan;
            this.ArithmeticComparisons = timeSpanComparisons;
        }

        /// <summary>
        /// 条件が満たされている場合は <see cref="Boolean.True"/> を、それ以外の場合は <see cref="Boolean.False"/> を取得します。
        /// </summary>
        public override bool IsTrue
        {
            // The offset is read from the evaluation environment, not from a fixed value, and
            // compared with the baseline using the chosen operator. For example, +09:00 compared
            // with +09:00 using equality holds.
            get { return isTrue(this.actual.TimeZoneBaseUtcOffset, this.BaselineTimeSpan, this.ArithmeticComparisons); }
        }

        /// <summary>
        /// 比較するタイムゾーンベースのどれだけ UTC の基準値を取得または設定します。
        /// </summary>
        public TimeSpan BaselineTimeSpan
        {
            get;
            set;
        }
    }
}
