using System;
using System.Collections.ObjectModel;
using System.IO;
using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// The updates executed before the last run, oldest first; an update executed several times
    /// occurs once for each run.
    /// </summary>
    [Serializable]
    public class UpdateHistoryCollection : Collection<UpdateEntity>
    {
        private static readonly string filePath = Path.Combine(
            UpdateManagerEnvironment.GetBasePath(BasePath.UpdateManagerCommonApplicationData),
            "UpdateHistory.xml");

        /// <summary>
        /// Loads the saved history, or an empty one.
        /// </summary>
        /// <exception cref="CaltaTor.MicomTool.Update.FileReadException">The file cannot be read.</exception>
        public static UpdateHistoryCollection Load()
        {
            return Serializer.Load(filePath, typeof(UpdateHistoryCollection)) as UpdateHistoryCollection;
        }

        /// <summary>
        /// Saves the history.
        /// </summary>
        /// <exception cref="CaltaTor.MicomTool.Update.FileModifyException">The file cannot be written.</exception>
        public void Save()
        {
            Serializer.Save(filePath, this);
        }
    }
}
