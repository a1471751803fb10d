namespace CaltaTor.MicomTool.Update.Gui
{
    /// <summary>
    /// The actions the options dialog offers for a category.
    /// </summary>
    public enum AutoUpdateActionChoice
    {
        /// <summary>
        /// The choice to neither download nor notify of the updates.
        /// </summary>
        DoNothing,
        /// <summary>
        /// The choice to notify of the updates without downloading them.
        /// </summary>
        NotifyOnly,
        /// <summary>
        /// The choice to download the updates and notify of them.
        /// </summary>
        DownloadAndNotify
    }
}
