namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// How running an installer ended, for <see cref="UpdateEntity.UpdateInstallState(InstallationResult)"/>.
    /// </summary>
    public enum InstallationResult
    {
        /// <summary>
        /// The installer succeeded.
        /// </summary>
        Succeed,
        /// <summary>
        /// The installer was not found.
        /// </summary>
        NotFound,
        /// <summary>
        /// The installer could not be started.
        /// </summary>
        FailedToLaunch,
        /// <summary>
        /// The installation was aborted.
        /// </summary>
        Aborted,
        /// <summary>
        /// The installer failed.
        /// </summary>
        Failed
    }
}
