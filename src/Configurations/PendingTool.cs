using System;
using System.IO;

namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// The tool of the suite to start again once the suspended installations are done.
    /// </summary>
    [Serializable]
    public class PendingTool
    {
        private static readonly string filePath = Path.Combine(
            UpdateManagerEnvironment.GetBasePath(BasePath.UpdateManagerCommonApplicationData),
            "PendingTool.xml");

        public string FileName { get; set; }

        public string Arguments { get; set; }

        /// <summary>
        /// Saves the tool to restart.
        /// </summary>
        /// <exception cref="CaltaTor.MicomTool.Update.FileModifyException">The file cannot be written.</exception>
        public static void Save(string fileName, string arguments)
        {
            Serializer.Save(filePath, new PendingTool { FileName = fileName, Arguments = arguments });
        }
    }
}
