namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// How an actual string is compared with the baseline string.
    /// </summary>
    public enum UpdateConditionStringComparison
    {
        Equals,
        EqualsIgnoreCase,
        StartsWith,
        StartsWithIgnoreCase,
        EndsWith,
        EndsWithIgnoreCase,
        Contains,
        ContainsIgnoreCase,
        DoesNotEqual,
        DoesNotEqualIgnoreCase,
        DoesNotStartWith,
        DoesNotStartWithIgnoreCase,
        DoesNotEndWith,
        DoesNotEndWithIgnoreCase,
        DoesNotContain,
        DoesNotContainIgnoreCase
    }
}
