namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// The progress of a download or an installation.
    /// </summary>
    public enum ExecutionState
    {
        /// <summary>
        /// Not to be executed.
        /// </summary>
        None,
        /// <summary>
        /// Waiting to be executed.
        /// </summary>
        Waiting,
        /// <summary>
        /// Being executed.
        /// </summary>
        InProcess,
        /// <summary>
        /// Suspended, to be resumed later.
        /// </summary>
        Suspended,
        /// <summary>
        /// Aborted before it ended.
        /// </summary>
        Aborted,
        /// <summary>
        /// Ended successfully.
        /// </summary>
        Succeed,
        /// <summary>
        /// Ended in failure.
        /// </summary>
        Failed
    }
}
