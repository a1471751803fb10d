namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// The progress of a download or an installation.
    /// </summary>
    public enum ExecutionState
    {
        None,
        Waiting,
        InProcess,
        Suspended,
        Aborted,
        Succeed,
        Failed
    }
}
