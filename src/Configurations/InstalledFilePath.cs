namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// The installed files that <see cref="UpdateManagerEnvironment.GetInstalledFilePath"/> resolves.
    /// </summary>
    public enum InstalledFilePath
    {
        /// <summary>
        /// The update library, UpdateLib.dll.
        /// </summary>
        UpdateLibrary,
        /// <summary>
        /// The update manager, UpdateManager.exe.
        /// </summary>
        UpdateManager,
        /// <summary>
        /// The program that updates the update manager, UpdateManagerUpdater.exe.
        /// </summary>
        UpdateManagerUpdater,
        /// <summary>
        /// The help file installed with CS+ for CC.
        /// </summary>
        HelpForCc,
        /// <summary>
        /// The help file installed with CS+ for CA, CX, used when the one for CC is missing.
        /// </summary>
        HelpForCaCx
    }
}
