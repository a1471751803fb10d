namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// What a background check does with the updates of a category.
    /// </summary>
    public enum AutoUpdateAction
    {
        DoNothing,
        NotifyOnly,
        DownloadAndNotify
    }
}
