namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// How the update manager was started.
    /// </summary>
    public enum LaunchOption
    {
        /// <summary>
        /// Started with the window shown, to check for updates.
        /// </summary>
        Foreground,
        /// <summary>
        /// Started with "-bg", to check for updates in the background.
        /// </summary>
        Background,
        /// <summary>
        /// Started with "-install", to resume the suspended installations.
        /// </summary>
        ResumeInstallation,
        /// <summary>
        /// Started with "-privileged", to run as the privileged install server.
        /// </summary>
        PrivilegedInstallation
    }
}
