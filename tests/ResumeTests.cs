/*
 * Covers installations left suspended because a tool of the suite was running, and how they are
 * picked up again. Suspend writes a package file and a last-executed entry whose download
 * succeeded and whose install is suspended. The tests then ask the controller to resume, open a
 * window on the suspended updates, or run the separate updater executable in-process. Dialogs that
 * the code raises are answered through Window.Answer. Any update manager started with the resume
 * arguments is ended in finally, so it does not outlive the test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Controller;
using CaltaTor.MicomTool.Update.Controller.State;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Messaging;
using CaltaTor.MicomTool.Update.Tests.Support;
using Xunit;

namespace CaltaTor.MicomTool.Update.Tests
{
    /// <summary>
    /// Installations that a running tool of the suite suspended, resumed when the tool closes, and
    /// the calls the suite's tool makes.
    /// </summary>
    [Collection(TestInstallation.COLLECTION)]
    public class ResumeTests
    {
        /// <summary>
        /// Arguments for /bin/sh, used as the tool to restart; the restarted.txt file it writes is
        /// the sign that the restart ran.
        /// </summary>
        private const string RESTART = "-c \"echo restarted > restarted.txt\"";

        public ResumeTests()
        {
            TestInstallation.Reset();
            TestInstallation.WriteProduct("DevTool", "1.5");
        }

        [Fact]
        public void ClosingTheToolResumesTheSuspendedInstallationsWhenNoToolBlocksThem()
        {
            Suspend("DEVTOOL", "Development tool 2.0", "DevTool__2.0", Installers.Signed());
            using (new SuiteTool())
            {
                // While the suite's tool runs, the prompt quotes it. Cancel declines, so the call
                // returns false and no pending tool is saved to restart later.
                var declined = Window.Run(() => new UpdateController().ResumesSuspendedInstallation(SuiteTool.Program, string.Empty));
                Assert.Contains("\"tool\"", Window.Answer(DialogResult.Cancel));
                Assert.False(declined.Result);
                Assert.False(File.Exists(Path.Combine(TestInstallation.CommonData, "PendingTool.xml")));
            }

            // With no suite tool running, the prompt lists the suspended update. Yes makes the
            // call return true and start the update manager with the resume arguments.
            var resumes = Window.Run(() => new UpdateController().ResumesSuspendedInstallation("/bin/sh", RESTART));
            Assert.Contains("\"Development tool 2.0\"", Window.Answer(DialogResult.Yes));
            try
            {
                Assert.True(resumes.Result);
                Window.WaitFor(() => SuiteTool.IsRunning("UpdateManager.exe", CommandLineArguments.ResumeInstallationArguments));
            }
            finally
            {
                SuiteTool.EndStarted("UpdateManager.exe", CommandLineArguments.ResumeInstallationArguments);
            }
        }

        [Fact]
        public void TheResumedWindowInstallsTheSuspendedUpdatesAndTheToolIsRestarted()
        {
            Suspend("DEVTOOL", "Development tool 2.0", "DevTool__2.0", Installers.Signed());
            PendingTool.Save("/bin/sh", RESTART);
            // The window opens straight onto the suspended updates, with selection and
            // download-only hidden, and installing must report one success.
            using (var window = new Window(controller => controller.InstallSuspendedUpdates()))
            {
                window.WaitForText("Development tool 2.0");
                Assert.Equal("display:none;", window.Get(() => window.Element("liUpdateSelection", true).Style));
                Assert.Equal("display:none;", window.Get(() => window.Element("liDownloadOnly", true).Style));
                window.Click("inputInstall");
                Window.WaitFor(() => window.Text("spanSuccess") == "1");
            }
            // After the window closes, restarting the saved tool runs the shell command. The
            // install information of DevTool must then read 2.0.
            PendingTool.Restart();
            Window.WaitFor(() => File.Exists(Path.Combine(TestInstallation.Root, "restarted.txt")));
            Assert.Equal("2.0", InstalledProduct.Load(Path.Combine(TestInstallation.InstallInfo, "DevTool.xml")).ProductVersion);
        }

        [Fact]
        public void AResumeThatCannotRecordItsRunDoesNotStart()
        {
            Suspend("DEVTOOL", "Development tool 2.0", "DevTool__2.0", Installers.Signed());
            using (var window = new Window(controller => controller.InstallSuspendedUpdates()))
            {
                window.WaitForText("Development tool 2.0");
                // With the history file blocked, the run cannot be recorded. The message naming
                // UpdateHistory.xml is answered, and the controller must stay ready for resuming
                // instead of moving on.
                DownloadTests.BlockHistory();
                Assert.Contains("UpdateHistory.xml", window.ClickAndAnswer("inputInstall", DialogResult.OK));
                // The window would go on to the progress at once: a second is long enough to see.
                Thread.Sleep(1000);
                Assert.IsType<ReadyForResuming>(window.Get(() => window.Controller.State));
            }
        }

        [Fact]
        public void TheUpdaterInstallsTheUpdateManagersOwnPackageAndResumesTheRest()
        {
            // The update manager's own package carries the tool name UpdateManager. The updater
            // installs only that package, leaves DEVTOOL suspended, and starts the update manager
            // to resume it.
            Suspend("UM", "Update Manager 2.0", "UpdateManager__2.0", Installers.Signed(), "UpdateManager");
            Suspend("DEVTOOL", "Development tool 2.0", "DevTool__2.0", Installers.Signed());
            try
            {
                Window.Run(() => Updater(CommandLineArguments.GetUpdateManagerUpdaterArguments(true))).Wait();
                Assert.Equal("2.0", InstalledProduct.Load(Path.Combine(TestInstallation.InstallInfo, "UpdateManager.xml")).ProductVersion);
                Assert.Equal(new[] { "DEVTOOL" }, LastExecutedUpdateEntityCollection.Load().SuspendedInstallation.Select(e => e.Id));
                Window.WaitFor(() => SuiteTool.IsRunning("UpdateManager.exe", CommandLineArguments.ResumeInstallationArguments));
            }
            finally
            {
                SuiteTool.EndStarted("UpdateManager.exe", CommandLineArguments.ResumeInstallationArguments);
            }
        }

        [Fact]
        public void TheUpdaterRefusesAnUntrustedPackage()
        {
            Suspend("UM", "Update Manager 2.0", "UpdateManager__2.0", Installers.Unsigned(), "UpdateManager");
            // An unsigned package is refused with the untrusted-installer message. Nothing is
            // installed, and UM stays suspended.
            var updater = Window.Run(() => Updater(CommandLineArguments.GetUpdateManagerUpdaterArguments(false)));
            Assert.Contains(LibraryMessage.GetMessageBody(LibraryMessageNumbers.InstallUntrustedInstaller), Window.Answer(DialogResult.OK));
            updater.Wait();
            Assert.False(File.Exists(Path.Combine(TestInstallation.InstallInfo, "UpdateManager.xml")));
            Assert.Equal(ExecutionState.Suspended, LastExecutedUpdateEntityCollection.Load()["UM"].InstallState);
        }

        [Fact]
        public void TheOptionsOpenedOnTheirOwnAreSaved()
        {
            var options = Window.Run(() => { new UpdateController().OpenUpdateManagerOption(); return true; });
            Form dialog = Window.Dialog();
            dialog.Invoke((Action)(() =>
            {
                // Picks the last combo box, which matches Others since Others comes last in the
                // category order. It uses the enum value as the index, so the items must follow
                // the enum's order. The change runs on the dialog's thread through Invoke.
                dialog.Controls[0].Controls.OfType<ComboBox>().Last().SelectedIndex = (int)AutoUpdateAction.DoNothing;
                dialog.DialogResult = DialogResult.OK;
            }));
            options.Wait();
            Assert.Equal(AutoUpdateAction.DoNothing, UpdateManagerOption.Load().AutoUpdate["Others"].Action);
        }

        /// <summary>
        /// Runs UpdateManagerUpdater.exe as the update manager starts it.
        /// </summary>
        private static bool Updater(string arguments)
        {
            // Loads UpdateManagerUpdater.exe from beside the test assembly and calls its entry
            // point, with the whole argument string as the single element of args. Returning true
            // lets the call go through Window.Run like the other calls.
            Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(ResumeTests).Assembly.Location), "UpdateManagerUpdater.exe"))
                .EntryPoint.Invoke(null, new object[] { new[] { arguments } });
            return true;
        }

        /// <summary>
        /// Leaves a downloaded update whose installation a running tool suspended.
        /// </summary>
        private static void Suspend(string id, string title, string package, byte[] content, string toolName = null)
        {
            // The package goes under CommonData, then the id, then packages, and the entry's
            // DownloadedFilePath points to it.
            string path = Path.Combine(TestInstallation.CommonData, id, "packages", package + ".exe");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            LastExecutedUpdateEntityCollection last = LastExecutedUpdateEntityCollection.Load();
            last.Add(new UpdateEntity { Id = id, Title = title, ToolName = toolName, IsSelected = true, DownloadedFilePath = path,
                DownloadState = ExecutionState.Succeed, InstallState = ExecutionState.Suspended });
            last.Save();
            // Dates the result file an hour back, since a run just before would make the check
            // wait.
            File.SetLastWriteTime(Path.Combine(TestInstallation.CommonData, "LatestResult.xml"), DateTime.Now.AddHours(-1));
        }
    }
}
