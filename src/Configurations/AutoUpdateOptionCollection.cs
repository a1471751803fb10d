using System;
using System.Collections.ObjectModel;
using CaltaTor.MicomTool.Update.Entity;

namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// The <see cref="AutoUpdateOption"/> of each category, keyed by the category name.
    /// </summary>
    [Serializable]
    public class AutoUpdateOptionCollection : KeyedCollection<string, AutoUpdateOption>
    {
        /// <summary>
        /// Adds a <see cref="AutoUpdateOption"/> with the default action for every category that has none.
        /// </summary>
        public void SetDefault()
        {
            foreach (DefaultUpdateCategory category in new DefaultUpdateCategory[] {
                DefaultUpdateCategory.MicomTool, DefaultUpdateCategory.DeviceDependentInformation,
                DefaultUpdateCategory.FlashProgrammingTool, DefaultUpdateCategory.UpdateManager,
                DefaultUpdateCategory.Others })
            {
                if (!this.Contains(UpdateEntity.GetCategoryName(category)))
                {
                    this.Add(new AutoUpdateOption(category));
                }
            }
        }

        protected override string GetKeyForItem(AutoUpdateOption item)
        {
            return UpdateEntity.GetCategoryName(item.Category);
        }
    }
}
