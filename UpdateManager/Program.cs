/*
 * Reads the command line once and runs exactly one job inside a single UpdateController, which the
 * using block disposes when that job returns, even on an exception. A background or ordinary
 * update check gets the device from the command line. Resuming installs the suspended updates
 * first and only then restarts the pending tool. The privileged installation is served with the
 * client's SDDL.
 */
using System;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Controller;
using CaltaTor.MicomTool.Update.Gui;

namespace CaltaTor.MicomTool.Update
{
    /// <summary>
    /// The start of the update manager: runs the job its command line asks for.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // Visual styles must be enabled before any control is created, so this runs before the
            // controller or any dialog exists.
            Application.EnableVisualStyles();
            CommandLineArguments arguments = CommandLineArguments.ParseUpdateManagerArguments(args);
            using (UpdateController controller = new UpdateController())
            {
                switch (arguments.Launch)
                {
                    case LaunchOption.Background:
                        controller.CheckForUpdatesBackground(arguments.Device);
                        break;
                    case LaunchOption.ResumeInstallation:
                        controller.InstallSuspendedUpdates();
                        // The restart comes after InstallSuspendedUpdates returns, so the tool is
                        // not running again while its suspended updates are still being installed.
                        if (arguments.NeedsRestartPendingTool)
                        {
                            try
                            {
                                PendingTool.Restart();
                            }
                            catch (FileReadException e)
                            {
                                // A file that cannot be read or changed during the restart is
                                // reported in a message box instead of ending the process with an
                                // exception.
                                GuiController.ShowErrorMessage(e.MessageBody, e.MessageTitle);
                            }
                            catch (FileModifyException e)
                            {
                                GuiController.ShowErrorMessage(e.MessageBody, e.MessageTitle);
                            }
                        }
                        break;
                    case LaunchOption.PrivilegedInstallation:
                        // This branch does not use the controller, although it is still created
                        // and disposed around the call.
                        new PrivilegedInstallServer().Run(arguments.ClientSddl);
                        break;
                    // Any launch option not named above runs CheckForUpdates, not its background
                    // variant.
                    default:
                        controller.CheckForUpdates(arguments.Device);
                        break;
                }
            }
        }
    }
}
