namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// How an actual string is compared with the baseline string.
    /// </summary>
    public enum UpdateConditionStringComparison
    {
        /// <summary>
        /// Holds when the actual string equals the baseline, case-sensitively.
        /// </summary>
        Equals,
        /// <summary>
        /// Holds when the actual string equals the baseline, ignoring case.
        /// </summary>
        EqualsIgnoreCase,
        /// <summary>
        /// Holds when the actual string starts with the baseline, case-sensitively.
        /// </summary>
        StartsWith,
        /// <summary>
        /// Holds when the actual string starts with the baseline, ignoring case.
        /// </summary>
        StartsWithIgnoreCase,
        /// <summary>
        /// Holds when the actual string ends with the baseline, case-sensitively.
        /// </summary>
        EndsWith,
        /// <summary>
        /// Holds when the actual string ends with the baseline, ignoring case.
        /// </summary>
        EndsWithIgnoreCase,
        /// <summary>
        /// Holds when the actual string contains the baseline, case-sensitively.
        /// </summary>
        Contains,
        /// <summary>
        /// Holds when the actual string contains the baseline, ignoring case.
        /// </summary>
        ContainsIgnoreCase,
        /// <summary>
        /// Holds when the actual string does not equal the baseline, case-sensitively.
        /// </summary>
        DoesNotEqual,
        /// <summary>
        /// Holds when the actual string does not equal the baseline, ignoring case.
        /// </summary>
        DoesNotEqualIgnoreCase,
        /// <summary>
        /// Holds when the actual string does not start with the baseline, case-sensitively.
        /// </summary>
        DoesNotStartWith,
        /// <summary>
        /// Holds when the actual string does not start with the baseline, ignoring case.
        /// </summary>
        DoesNotStartWithIgnoreCase,
        /// <summary>
        /// Holds when the actual string does not end with the baseline, case-sensitively.
        /// </summary>
        DoesNotEndWith,
        /// <summary>
        /// Holds when the actual string does not end with the baseline, ignoring case.
        /// </summary>
        DoesNotEndWithIgnoreCase,
        /// <summary>
        /// Holds when the actual string does not contain the baseline, case-sensitively.
        /// </summary>
        DoesNotContain,
        /// <summary>
        /// Holds when the actual string does not contain the baseline, ignoring case.
        /// </summary>
        DoesNotContainIgnoreCase
    }
}
