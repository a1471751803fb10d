namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// The update categories the options know; their names come from <see cref="Entity.UpdateEntity.GetCategoryName"/>.
    /// </summary>
    public enum DefaultUpdateCategory
    {
        /// <summary>
        /// No category.
        /// </summary>
        None,
        /// <summary>
        /// The updates of the microcontroller tools.
        /// </summary>
        MicomTool,
        /// <summary>
        /// The updates of the device-dependent information.
        /// </summary>
        DeviceDependentInformation,
        /// <summary>
        /// The updates of the flash programming tool.
        /// </summary>
        FlashProgrammingTool,
        /// <summary>
        /// The updates of the update manager.
        /// </summary>
        UpdateManager,
        /// <summary>
        /// The updates of any other category.
        /// </summary>
        Others
    }
}
