namespace CaltaTor.MicomTool.Update.Gui
{
    /// <summary>
    /// The actions the options dialog offers for a category.
    /// </summary>
    public enum AutoUpdateActionChoice
    {
        DoNothing,
        NotifyOnly,
        DownloadAndNotify
    }
}
