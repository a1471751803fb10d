/*
 * Runs complete download-and-install rounds and checks results, aborts and suspensions. The
 * constructor resets the installation, starts the server and records DevTool 1.5 as installed.
 * Package puts content on the server and builds the catalog entry from the served bytes. Install
 * selects every update and starts the run, while ProgressText and Cancel reach the progress form
 * through Application.OpenForms.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Gui.Forms;
using CaltaTor.MicomTool.Update.Messaging;
using CaltaTor.MicomTool.Update.Tests.Support;
using Xunit;

namespace CaltaTor.MicomTool.Update.Tests
{
    /// <summary>
    /// Downloading and installing through the privileged install server, which the program starts
    /// as a second process.
    /// </summary>
    [Collection(TestInstallation.COLLECTION)]
    public class InstallTests
    {
        public InstallTests()
        {
            TestInstallation.Reset();
            VendorServer.Start();
            TestInstallation.WriteProduct("DevTool", "1.5");
        }

        [Fact]
        public void InstalledVersionsAreRecordedAndNoLongerOfferedWhileBadInstallersFail()
        {
            byte[] signed = Installers.Signed();
            // A copy of the signed installer with one bit flipped at byte 3000, so the content no
            // longer matches its signature.
            byte[] changed = (byte[])signed.Clone();
            changed[3000] ^= 1;
            // DEVTOOL is offered only while the installed DevTool is older than 2.0; CHANGED is
            // served as the catalog describes it, so only the install step can reject it.
            DownloadTests.Publish(new Catalog()
                .Add("DEVTOOL", "Development tool 2.0", "MicomTool", 7, Package("DevTool__2.0", signed), Catalog.OlderThan("DevTool", "2.0"))
                .Add("BROKEN", "Broken package", "Others", 7, Package("Broken__1.0__67", signed))
                .Add("UNSIGNED", "Unsigned package", "Others", 7, Package("Unsigned__1.0", Installers.Unsigned()))
                .Add("CHANGED", "Changed package", "Others", 7, Package("Changed__1.0", changed)));
            using (var window = Window.Foreground())
            {
                window.WaitForText("Changed package");
                window.Click("aSelectAll");
                window.Click("aDownloadAndInstall");
                window.Click("inputInstall");
                // Three failures and one success: DEVTOOL installs, and BROKEN, UNSIGNED and
                // CHANGED fail.
                Window.WaitFor(() => window.Text("spanFailed") == "3");
                Assert.Equal("1", window.Text("spanSuccess"));
                string failed = window.Text("dlFailed");
                Assert.Contains(LibraryMessageNumbers.InstallFailed + ":", failed);
                // Splitting on the untrusted-installer message yields three parts, so it occurs
                // twice, once each for UNSIGNED and CHANGED.
                Assert.Equal(2, failed.Split(new[] { LibraryMessage.GetInlineMessage(LibraryMessageNumbers.InstallUntrustedInstaller) }, StringSplitOptions.None).Length - 1);
                // The install rewrote DevTool's record to version 2.0.
                Assert.Equal("2.0", InstalledProduct.Load(Path.Combine(TestInstallation.InstallInfo, "DevTool.xml")).ProductVersion);

                window.Click("aUpdateSelection.All", true);
                window.WaitForText("Broken package");
                // After reloading all updates, DEVTOOL is no longer offered, because 2.0 is not
                // older than 2.0.
                Assert.DoesNotContain("Development tool", window.Text("divMain"));
            }
        }

        [Fact]
        public void AbortingDuringTheDownloadsAbortsTheUpdatesNotYetDone()
        {
            // BIG is 40,000,000 zero bytes, so its download lasts long enough to be cancelled
            // while it runs.
            DownloadTests.Publish(new Catalog()
                .Add("BIG", "Big package", "MicomTool", 40000, Package("Big__1.0", new byte[40000000]))
                .Add("SMALL", "Small package", "Others", 7, Package("Small__1.0", Installers.Signed())));
            using (var window = Install())
            {
                Window.WaitFor(() => window.Get(() => ProgressText(window)).StartsWith("Downloading: Big package"));
                Cancel(window);
                // Both updates end failed with the aborted message, the one in progress and the
                // one not yet downloaded.
                Window.WaitFor(() => window.Text("spanFailed") == "2");
                Assert.Contains(LibraryMessage.GetInlineMessage(LibraryMessageNumbers.DownloadAborted), window.Text("dlFailed"));
            }
        }

        [Fact]
        public void AbortingDuringTheInstallsAbortsTheInstallsNotYetBegun()
        {
            byte[] signed = Installers.Signed();
            DownloadTests.Publish(new Catalog()
                .Add("FIRST", "First package", "MicomTool", 7, Package("First__1.0", signed))
                .Add("SECOND", "Second package", "Others", 7, Package("Second__1.0", signed)));
            using (var window = Install())
            {
                // Cancelling while the first install runs lets it finish, so it is listed as a
                // success, while the second is aborted and never records Second.xml.
                Window.WaitFor(() => window.Get(() => ProgressText(window)).StartsWith("Installing: First package"));
                Cancel(window);
                Window.WaitFor(() => window.Text("spanFailed") == "1");
                Assert.Contains("First package", window.Text("dlSuccess"));
                Assert.Contains(LibraryMessage.GetInlineMessage(LibraryMessageNumbers.InstallAborted), window.Text("dlFailed"));
                Assert.False(File.Exists(Path.Combine(TestInstallation.InstallInfo, "Second.xml")));
            }
        }

        [Fact]
        public void ARunningToolOfTheSuiteSuspendsTheInstallItBlocks()
        {
            DownloadTests.Publish(new Catalog().Add("DEVTOOL", "Development tool 2.0", "MicomTool", 7, Package("DevTool__2.0", Installers.Signed())));
            // While SuiteTool is alive, the DEVTOOL install is suspended, counted once and saved
            // as the only suspended installation.
            using (new SuiteTool())
            using (var window = Install())
            {
                Window.WaitFor(() => window.Text("spanSuspended") == "1");
                Assert.Contains(LibraryMessage.GetInlineMessage(LibraryMessageNumbers.InstallSuspended), window.Text("dlSuspended"));
                Assert.Equal("DEVTOOL", LastExecutedUpdateEntityCollection.Load().SuspendedInstallation.Single().Id);
            }
        }

        /// <summary>
        /// Starts the window, selects every update and starts to download and install them.
        /// </summary>
        private static Window Install()
        {
            var window = Window.Foreground();
            window.WaitForText("Select all");
            window.Click("aSelectAll");
            window.Click("aDownloadAndInstall");
            // BeginInvoke lets Install return while the form's thread carries on with the run, so
            // the caller can watch the progress and cancel it.
            window.Form.BeginInvoke((Action)(() => window.Element("inputInstall").RaiseEvent("onclick")));
            return window;
        }

        private static string ProgressText(Window window)
        {
            Form progress = Application.OpenForms.OfType<FormUpdateProgress>().FirstOrDefault();
            // Returns an empty string while no progress form is open, so the StartsWith waits stay
            // false until it appears; the labels are joined with newlines in reverse order of the
            // Controls collection.
            return progress == null ? string.Empty : string.Join("\n", progress.Controls.OfType<Label>().Select(l => l.Text).Reverse());
        }

        private static void Cancel(Window window)
        {
            // Single requires the progress form to have exactly one button, and that button is
            // clicked.
            window.Do(() => Application.OpenForms.OfType<FormUpdateProgress>().Single().Controls.OfType<Button>().Single().PerformClick());
        }

        private static string Package(string name, byte[] content)
        {
            // The catalog entry uses the bytes Put returns, under the same packages path that was
            // served.
            return Catalog.Package("packages/" + name + ".exe", VendorServer.Put("packages/" + name + ".exe", content));
        }
    }
}
