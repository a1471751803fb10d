using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Messaging;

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

        /// <summary>
        /// Gets or sets the file name of the tool that is restarted.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the command-line arguments the tool is restarted with.
        /// </summary>
        public string Arguments { get; set; }

        /// <summary>
        /// Saves the tool to restart.
        /// </summary>
        /// <exception cref="CaltaTor.MicomTool.Update.FileModifyException">The file cannot be written.</exception>
        public static void Save(string fileName, string arguments)
        {
            Serializer.Save(filePath, new PendingTool { FileName = fileName, Arguments = arguments });
        }

        /// <summary>
        /// Starts the saved tool again, once.
        /// </summary>
        /// <exception cref="CaltaTor.MicomTool.Update.FileReadException">The file cannot be read.</exception>
        /// <exception cref="CaltaTor.MicomTool.Update.FileModifyException">The file cannot be written.</exception>
        public static void Restart()
        {
            PendingTool tool = (PendingTool)Serializer.Load(filePath, typeof(PendingTool));
            if (string.IsNullOrEmpty(tool.FileName))
            {
                return;
            }
            Serializer.Save(filePath, new PendingTool());
            try
            {
                Process.Start(tool.FileName, tool.Arguments);
            }
            catch (Win32Exception)
            {
                GuiController.ShowErrorMessage(LibraryMessage.GetMessageBody(LibraryMessageNumbers.FailedToRestart, tool.FileName), LibraryMessage.GetMessageTitle(LibraryMessageNumbers.FailedToRestart));
            }
        }
    }
}
