using System;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// How an actual value is compared with the baseline; the flags combine, so GreaterThan | EqualTo means "at least".
    /// </summary>
    [Flags]
    public enum UpdateConditionArithmeticComparisons
    {
        None = 0,
        EqualTo = 1,
        GreaterThan = 2,
        LessThan = 4
    }
}
