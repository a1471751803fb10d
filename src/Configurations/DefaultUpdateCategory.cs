namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// The update categories the options know; their names come from <see cref="Entity.UpdateEntity.GetCategoryName"/>.
    /// </summary>
    public enum DefaultUpdateCategory
    {
        None,
        MicomTool,
        DeviceDependentInformation,
        FlashProgrammingTool,
        UpdateManager,
        Others
    }
}
