using System;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// How an actual value is compared with the baseline; the flags combine, so GreaterThan | EqualTo means "at least".
    /// </summary>
    [Flags]
    public enum UpdateConditionArithmeticComparisons
    {
        /// <summary>
        /// No comparison; the condition never holds.
        /// </summary>
        None = 0,
        /// <summary>
        /// Holds when the actual value equals the baseline.
        /// </summary>
        EqualTo = 1,
        /// <summary>
        /// Holds when the actual value is greater than the baseline.
        /// </summary>
        GreaterThan = 2,
        /// <summary>
        /// Holds when the actual value is less than the baseline.
        /// </summary>
        LessThan = 4
    }
}
