namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// How the update manager was started.
    /// </summary>
    public enum LaunchOption
    {
        Foreground,
        Background,
        ResumeInstallation,
        PrivilegedInstallation
    }
}
