namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// How running an installer ended, for <see cref="UpdateEntity.UpdateInstallState(InstallationResult)"/>.
    /// </summary>
    public enum InstallationResult
    {
        Succeed,
        NotFound,
        FailedToLaunch,
        Aborted,
        Failed
    }
}
