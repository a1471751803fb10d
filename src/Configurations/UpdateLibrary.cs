using System;
using System.IO;

namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// Tells about the running update library.
    /// </summary>
    public static class UpdateLibrary
    {
        /// <summary>
        /// Returns whether the running library is the installed one.
        /// </summary>
        public static bool IsInstalled()
        {
            string installed = UpdateManagerEnvironment.GetInstalledFilePath(InstalledFilePath.UpdateLibrary);
            return 0 < installed.Length && string.Equals(
                Path.GetFullPath(installed),
                Path.GetFullPath(typeof(UpdateLibrary).Assembly.Location),
                StringComparison.OrdinalIgnoreCase);
        }
    }
}
