/*
 * Runs downloads from the served catalog and checks what is kept and what is reported, through the
 * foreground window and also directly through UpdateEntity and WebAccess. Publish places the
 * catalog on the server for the window to fetch. The constructor resets the installation and
 * starts the server, and single tests restart it with credentials or stop it. Window steps click
 * page elements by id and wait for texts and counts. BlockHistory is shared with other tests that
 * need the history save to fail.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Controller.State.AfterReception;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Messaging;
using CaltaTor.MicomTool.Update.Tests.Support;
using Xunit;

namespace CaltaTor.MicomTool.Update.Tests
{
    /// <summary>
    /// Checking and downloading from the stand-in vendor server, through the proxy and the override of the base address.
    /// </summary>
    [Collection(TestInstallation.COLLECTION)]
    public class DownloadTests
    {
        /// <summary>
        /// A fresh installation and a running server for each test; tests that need a different
        /// server state change it themselves.
        /// </summary>
        public DownloadTests()
        {
            TestInstallation.Reset();
            VendorServer.Start();
        }

        [Fact]
        public void DownloadOnlyKeepsThePackagesThatPassTheHashCheck()
        {
            // GOOD is 300000 bytes cycling through 0 to 255, and the catalog is given those same
            // bytes.
            byte[] good = VendorServer.Put("packages/Good__1.0.exe", Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray());
            // BAD is served as 3000 zero bytes, while its catalog entry is built from 3000 bytes
            // of value 1, so the served file cannot match what the catalog expects.
            VendorServer.Put("packages/Bad__1.0.exe", new byte[3000]);
            Publish(new Catalog().Add("GOOD", "Good package", "MicomTool", 300, Catalog.Package("packages/Good__1.0.exe", good))
                .Add("BAD", "Bad package", "Others", 3, Catalog.Package("packages/Bad__1.0.exe", Enumerable.Repeat((byte)1, 3000).ToArray())));

            using (var window = Window.Foreground())
            {
                window.WaitForText("Bad package");
                window.Click("inputCheckBoxCell.GOOD");
                window.Click("inputCheckBoxCell.BAD");
                window.Click("aDownload");
                // The catalog sizes 300 and 3 add up to the 303 KB shown for the two selected
                // updates.
                window.WaitForText("Selected: 2 updates, 303 KB");
                window.Click("inputDownload");
                // One failure and one success are expected: BAD is rejected with the invalid-hash
                // message, and GOOD is kept byte for byte under CommonData, GOOD, packages.
                Window.WaitFor(() => window.Text("spanFailed") == "1");
                Assert.Equal("1", window.Text("spanSuccess"));
                Assert.Contains(LibraryMessage.GetInlineMessage(LibraryMessageNumbers.DownloadInvalidHash), window.Text("dlFailed"));
                Assert.Equal(good, File.ReadAllBytes(Path.Combine(TestInstallation.CommonData, "GOOD", "packages", "Good__1.0.exe")));
            }
        }

        [Fact]
        public void AnUnreachableServerGivesTheErrorPage()
        {
            // The server is stopped before the window opens, so the first catalog request cannot
            // connect and the window shows the connection error.
            VendorServer.Stop();
            using (var window = Window.Foreground())
            {
                window.WaitForText(LibraryMessage.GetMessageBody(LibraryMessageNumbers.WebExceptionConnectFailure));
            }
        }

        [Fact]
        public void AProxyThatAsksForAuthenticationGetsTheCredentialsTheUserGives()
        {
            // Started with credentials, the server asks for proxy authentication; the first prompt
            // is cancelled, which gives the cancel error page naming the host.
            VendorServer.Start("user:secret");
            byte[] package = VendorServer.Put("packages/A__1.0.exe", new byte[] { 1, 2, 3 });
            Publish(new Catalog().Add("A", "Update A", "MicomTool", 10, Catalog.Package("packages/A__1.0.exe", package)));
            using (var window = Window.Foreground())
            {
                Assert.Contains("The proxy server 127.0.0.1 ", Window.Answer(DialogResult.Cancel));
                window.WaitForText(LibraryMessage.GetMessageBody(LibraryMessageNumbers.WebExceptionProxyAuthenticationCancel, "127.0.0.1"));

                // Retry brings up the prompt again, and answering OK with the user name and
                // password lets the catalog load.
                window.ClickAndAnswer("inputRetry", DialogResult.OK, "user", "secret");
                window.WaitForText("Update A");
                window.Click("inputCheckBoxCell.A");
                window.Click("aDownload");
                window.WaitForText("Selected: 1");
                window.Click("inputDownload");
                // Waiting for either count keeps a failure from hanging the wait; the asserts
                // after it then require one success and no failure list.
                Window.WaitFor(() => window.Text("spanSuccess") != null || window.Text("spanFailed") != null);
                Assert.Null(window.Text("dlFailed"));
                Assert.Equal("1", window.Text("spanSuccess"));
            }
        }

        [Fact]
        public void ADownloadThatCannotRecordItsRunDoesNotStart()
        {
            byte[] package = VendorServer.Put("packages/A__1.0.exe", new byte[] { 1, 2, 3 });
            Publish(new Catalog().Add("A", "Update A", "MicomTool", 10, Catalog.Package("packages/A__1.0.exe", package)));
            using (var window = Window.Foreground())
            {
                window.WaitForText("Update A");
                window.Click("inputCheckBoxCell.A");
                window.Click("aDownload");
                window.WaitForText("Selected: 1");
                // The history is blocked only after the selection, so the failure hits the start
                // of the download; the dialog that follows names the history file.
                BlockHistory();
                Assert.Contains("UpdateHistory.xml", window.ClickAndAnswer("inputDownload", DialogResult.OK));
                // The window would go on to the progress at once: a second is long enough to see.
                Thread.Sleep(1000);
                // After the dialog the controller must still be ReadyForDownloading, which shows
                // the download never began.
                Assert.IsType<ReadyForDownloading>(window.Get(() => window.Controller.State));
            }
        }

        /// <summary>
        /// Puts a folder where the history is saved, so that saving it fails.
        /// </summary>
        internal static void BlockHistory()
        {
            string history = Path.Combine(TestInstallation.CommonData, "UpdateHistory.xml");
            File.Delete(history);
            // A folder with the history file's name makes any attempt to write the file fail.
            Directory.CreateDirectory(history);
        }

        [Fact]
        public void ADownloadThatCannotStartFailsAndACompletedOneIsWholeForItsHandler()
        {
            // The entity has only a relative download location, so StartDownload fails at once
            // with the invalid-destination message instead of downloading.
            var update = new UpdateEntity { DownloadLocation = "packages/A__1.0.exe" };
            // Empty handlers are attached so the progress and completion events have subscribers
            // during the run.
            update.ChangedDownloadProgress += delegate { };
            update.Downloaded += delegate { };
            update.StartDownload();
            Assert.Equal(ExecutionState.Failed, update.DownloadState);
            Assert.Equal(LibraryMessage.GetInlineMessage(LibraryMessageNumbers.DownloadDestinationInvalid), update.InlineMessage);

            byte[] content = VendorServer.Put("packages/B__1.0.exe", Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray());
            string path = Path.Combine(TestInstallation.Root, "B__1.0.exe");
            byte[] read = null;
            var completed = new ManualResetEvent(false);
            using (var webAccess = new WebAccess())
            {
                // The file is read inside the completed handler, so the check is that it is whole
                // when the event fires, not merely some time later.
                webAccess.DownloadFileCompleted += (s, e) => { read = File.ReadAllBytes(path); completed.Set(); };
                // The URI is relative, and the expected length is the 5000 bytes that were put on
                // the server.
                webAccess.DownloadFile(new Uri("packages/B__1.0.exe", UriKind.Relative), path, content.Length);
                // The wait is capped at 30 seconds, so a download that never completes fails the
                // test instead of hanging it.
                Assert.True(completed.WaitOne(TimeSpan.FromSeconds(30)));
            }
            Assert.Equal(content, read);
        }

        internal static void Publish(Catalog catalog)
        {
            // The catalog is written as UTF-8 to updateCollection2.xml, which is where the
            // window's catalog comes from, as the tests that publish and then wait for catalog
            // titles show.
            VendorServer.Put("updateCollection2.xml", Encoding.UTF8.GetBytes(catalog.ToString()));
        }
    }
}
