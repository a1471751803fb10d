namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// What a background check does with the updates of a category.
    /// </summary>
    public enum AutoUpdateAction
    {
        /// <summary>
        /// Neither downloads nor notifies of the updates.
        /// </summary>
        DoNothing,
        /// <summary>
        /// Notifies of the updates without downloading them.
        /// </summary>
        NotifyOnly,
        /// <summary>
        /// Downloads the updates and notifies of them.
        /// </summary>
        DownloadAndNotify
    }
}
