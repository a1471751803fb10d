namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// The installed files that <see cref="UpdateManagerEnvironment.GetInstalledFilePath"/> resolves.
    /// </summary>
    public enum InstalledFilePath
    {
        UpdateLibrary,
        UpdateManager,
        UpdateManagerUpdater,
        HelpForCc,
        HelpForCaCx
    }
}
