namespace CaltaTor.MicomTool.Update.Gui
{
    /// <summary>
    /// How the execution of an update ended.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// The execution succeeded.
        /// </summary>
        Succeed,
        /// <summary>
        /// The execution was suspended.
        /// </summary>
        Suspended,
        /// <summary>
        /// The execution failed or was aborted.
        /// </summary>
        Failed
    }
}
