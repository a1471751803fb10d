using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using CaltaTor.MicomTool.Update.Entity;

namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// Finds the running tools of the suite that keep updates from being installed.
    /// </summary>
    public static class ExternalProcesses
    {
        /// <summary>
        /// Returns the running tools of the suite that block installing any of the updates: a
        /// program under the suite's folder, or under one of an update's
        /// <see cref="UpdateEntity.TargetToolsSubfolders"/> when it names any, blocks an update
        /// that does not allow all tools to run, unless it is one of the update's
        /// <see cref="UpdateEntity.ExceptiveToolsPath"/> or the update manager itself.
        /// </summary>
        /// <param name="entities">The updates to install.</param>
        /// <param name="excludesCurrentProcess">True to leave out the calling process, which is about to end.</param>
        public static Collection<Process> FindBlocking(Collection<UpdateEntity> entities, bool excludesCurrentProcess)
        {
            if (entities == null)
            {
                throw new ArgumentNullException("entities");
            }

            Collection<Process> blocking = new Collection<Process>();
            string root = UpdateManagerEnvironment.GetBasePath(BasePath.MicomToolProgramFiles);
            if (root.Length == 0)
            {
                return blocking;
            }

            int currentId = Process.GetCurrentProcess().Id;
            foreach (Process process in Process.GetProcesses())
            {
                if (excludesCurrentProcess && process.Id == currentId)
                {
                    continue;
                }
                string path = getFilePath(process);
                if (path == null || isUpdateManager(path))
                {
                    continue;
                }
                foreach (UpdateEntity entity in entities)
                {
                    if (blocks(entity, root, path))
                    {
                        blocking.Add(process);
                        break;
                    }
                }
            }
            return blocking;
        }

        /// <summary>
        /// Returns a title to show for the process: its file description, or its name.
        /// </summary>
        public static string GetProcessTitle(Process process)
        {
            if (process == null)
            {
                throw new ArgumentNullException("process");
            }

            string path = getFilePath(process);
            string description = path == null ? null : FileVersionInfo.GetVersionInfo(path).FileDescription;
            return string.IsNullOrEmpty(description) ? process.ProcessName : description;
        }

        private static bool blocks(UpdateEntity entity, string root, string path)
        {
            if (entity.AllowsAllToolsExecuting)
            {
                return false;
            }
            foreach (string exceptive in entity.ExceptiveToolsPath)
            {
                if (isSamePath(Path.Combine(root, exceptive), path))
                {
                    return false;
                }
            }
            if (entity.TargetToolsSubfolders.Count == 0)
            {
                return isInside(root, path);
            }
            foreach (string subfolder in entity.TargetToolsSubfolders)
            {
                if (isInside(Path.Combine(root, subfolder), path))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool isUpdateManager(string path)
        {
            return isSamePath(UpdateManagerEnvironment.GetInstalledFilePath(InstalledFilePath.UpdateManager), path)
                || isSamePath(UpdateManagerEnvironment.GetInstalledFilePath(InstalledFilePath.UpdateManagerUpdater), path);
        }

        private static bool isSamePath(string path, string other)
        {
            return string.Equals(Path.GetFullPath(path), Path.GetFullPath(other), StringComparison.OrdinalIgnoreCase);
        }

        private static bool isInside(string folder, string path)
        {
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the path of the program the process runs, or null when it cannot be read.
        /// </summary>
        private static string getFilePath(Process process)
        {
            try
            {
                string path = process.MainModule.FileName;
                return Path.IsPathRooted(path) ? path : null;
            }
            catch (Win32Exception)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
            catch (NotSupportedException)
            {
                return null;
            }
        }
    }
}
