using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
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
        public DownloadTests()
        {
            TestInstallation.Reset();
            VendorServer.Start();
        }

        [Fact]
        public void DownloadOnlyKeepsThePackagesThatPassTheHashCheck()
        {
            byte[] good = VendorServer.Put("packages/Good__1.0.exe", Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray());
            VendorServer.Put("packages/Bad__1.0.exe", new byte[3000]);
            Publish(new Catalog().Add("GOOD", "Good package", "MicomTool", 300, Catalog.Package("packages/Good__1.0.exe", good))
                .Add("BAD", "Bad package", "Others", 3, Catalog.Package("packages/Bad__1.0.exe", Enumerable.Repeat((byte)1, 3000).ToArray())));

            using (var window = Window.Foreground())
            {
                window.WaitForText("Bad package");
                window.Click("inputCheckBoxCell.GOOD");
                window.Click("inputCheckBoxCell.BAD");
                window.Click("aDownload");
                window.WaitForText("Selected: 2 updates, 303 KB");
                window.Click("inputDownload");
                Window.WaitFor(() => window.Text("spanFailed") == "1");
                Assert.Equal("1", window.Text("spanSuccess"));
                Assert.Contains(LibraryMessage.GetInlineMessage(LibraryMessageNumbers.DownloadInvalidHash), window.Text("dlFailed"));
                Assert.Equal(good, File.ReadAllBytes(Path.Combine(TestInstallation.CommonData, "GOOD", "packages", "Good__1.0.exe")));
            }
        }

        [Fact]
        public void AnUnreachableServerGivesTheErrorPage()
        {
            VendorServer.Stop();
            using (var window = Window.Foreground())
            {
                window.WaitForText(LibraryMessage.GetMessageBody(LibraryMessageNumbers.WebExceptionConnectFailure));
            }
        }

        [Fact]
        public void AProxyThatAsksForAuthenticationGetsTheCredentialsTheUserGives()
        {
            VendorServer.Start("user:secret");
            byte[] package = VendorServer.Put("packages/A__1.0.exe", new byte[] { 1, 2, 3 });
            Publish(new Catalog().Add("A", "Update A", "MicomTool", 10, Catalog.Package("packages/A__1.0.exe", package)));
            using (var window = Window.Foreground())
            {
                Assert.Contains("updates.vendor.example", Window.Answer(DialogResult.Cancel));
                window.WaitForText(LibraryMessage.GetMessageBody(LibraryMessageNumbers.WebExceptionProxyAuthenticationCancel, "updates.vendor.example"));

                window.ClickAndAnswer("inputRetry", DialogResult.OK, "user", "secret");
                window.WaitForText("Update A");
                window.Click("inputCheckBoxCell.A");
                window.Click("aDownload");
                window.WaitForText("Selected: 1");
                window.Click("inputDownload");
                Window.WaitFor(() => window.Text("spanSuccess") != null || window.Text("spanFailed") != null);
                Assert.Null(window.Text("dlFailed"));
                Assert.Equal("1", window.Text("spanSuccess"));
            }
        }

        internal static void Publish(Catalog catalog)
        {
            VendorServer.Put("updateCollection2.xml", Encoding.UTF8.GetBytes(catalog.ToString()));
        }
    }
}
