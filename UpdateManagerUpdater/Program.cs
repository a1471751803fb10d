/*
 * Installs the update manager's own suspended package while the update manager is not running,
 * then hands control on. The saved record of the last run supplies the package. The installer must
 * pass the trust check before it runs, and its result is written back to that record. Afterwards
 * the update manager starts again to resume the other suspended updates, or the pending tool
 * restarts. Only one of the two happens.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update
{
    /// <summary>
    /// Updates the update manager itself: installs its suspended package while it does not run,
    /// then, as the arguments say, starts it again to resume the other suspended installations,
    /// or restarts the tool of the suite that was waiting for them.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            CommandLineArguments arguments = CommandLineArguments.ParseUpdateManagerUpdaterArguments(args);
            try
            {
                LastExecutedUpdateEntityCollection last = LastExecutedUpdateEntityCollection.Load();
                // A null entry means no update-manager package is waiting, so the code goes
                // straight to the resume or restart step.
                UpdateEntity updateManager = last.SuspendedUpdateManagerInstallation;
                if (updateManager != null)
                {
                    // If the installer is untrusted, the method returns without installing,
                    // saving, resuming or restarting anything.
                    if (!Installer.IsTrusted(updateManager.DownloadedFilePath))
                    {
                        GuiController.ShowErrorMessage(LibraryMessage.GetMessageBody(LibraryMessageNumbers.InstallUntrustedInstaller), LibraryMessage.GetMessageTitle(LibraryMessageNumbers.InstallUntrustedInstaller));
                        return;
                    }
                    // The outcome and the installer path are recorded on the entity first. Save
                    // then persists the whole collection, so the next run sees this installation's
                    // result.
                    updateManager.UpdateInstallState(install(updateManager.DownloadedFilePath), new string[] { updateManager.DownloadedFilePath });
                    last.Save();
                }
                // NeedsResumeAgain takes precedence: when both flags are set, only the update
                // manager is started, with the resume arguments, and PendingTool.Restart is not
                // called here.
                if (arguments.NeedsResumeAgain)
                {
                    Process.Start(UpdateManagerEnvironment.GetInstalledFilePath(InstalledFilePath.UpdateManager), CommandLineArguments.ResumeInstallationArguments);
                }
                else if (arguments.NeedsRestartPendingTool)
                {
                    PendingTool.Restart();
                }
            }
            catch (FileReadException e)
            {
                GuiController.ShowErrorMessage(e.MessageBody, e.MessageTitle);
            }
            catch (FileModifyException e)
            {
                GuiController.ShowErrorMessage(e.MessageBody, e.MessageTitle);
            }
        }

        /// <summary>
        /// Maps the installer's exit code to a result. A success code and a reboot-required code
        /// both give Succeed, and any other code gives Failed. If the installer process cannot be
        /// started, the Win32Exception gives FailedToLaunch.
        /// </summary>
        private static InstallationResult install(string path)
        {
            try
            {
                int exitCode = Installer.Run(path);
                return Installer.IsSuccessful(exitCode) || Installer.IsRebootRequired(exitCode)
                    ? InstallationResult.Succeed : InstallationResult.Failed;
            }
            catch (Win32Exception)
            {
                return InstallationResult.FailedToLaunch;
            }
        }
    }
}
