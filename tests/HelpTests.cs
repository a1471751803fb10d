/*
 * Checks that help and the detail link are handed to the desktop instead of being shown in the
 * window, by waiting for the file TestInstallation.Opened to name the help file or the link. The
 * constructor deletes that file so that content from an earlier run cannot satisfy the wait. It
 * also writes a local catalog with one update that carries a detailed-information link.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Properties;
using CaltaTor.MicomTool.Update.Tests.Support;
using Xunit;

namespace CaltaTor.MicomTool.Update.Tests
{
    /// <summary>
    /// Help and web links leave the window for the desktop's help viewer and web browser.
    /// </summary>
    [Collection(TestInstallation.COLLECTION)]
    public class HelpTests
    {
        public HelpTests()
        {
            TestInstallation.Reset();
            File.Delete(TestInstallation.Opened);
            new Catalog().Add("A", "Update A", "MicomTool", 10, "<DetailedInformation>https://www.vendor.example/a</DetailedInformation>").WriteLocal();
        }

        [Fact]
        public void HelpOpensTheInstalledHelpFile()
        {
            // The help file is created where the program looks for it, so the click below has
            // something to open.
            string help = UpdateManagerEnvironment.GetInstalledFilePath(InstalledFilePath.HelpForCc);
            Directory.CreateDirectory(Path.GetDirectoryName(help));
            File.WriteAllText(help, "help");
            try
            {
                using (var window = Window.Foreground())
                {
                    window.WaitForText("Update A");
                    window.Click("aHelp", true);
                    // Waits until the opened file names the full path of the help file.
                    Window.WaitFor(() => File.Exists(TestInstallation.Opened) && File.ReadAllText(TestInstallation.Opened).Contains(Path.GetFullPath(help)));
                }
            }
            finally
            {
                // Deletes, recursively, the folder two levels above the help file, which takes the
                // created folders out again even when the test fails.
                Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(help)), true);
            }
        }

        [Fact]
        public void AWebLinkOpensInTheDesktopsBrowser()
        {
            using (var window = Window.Foreground())
            {
                window.WaitForText("Update A");
                // Single requires exactly one anchor with the detail label, so a missing or
                // repeated link also fails the test.
                window.Do(() => window.Document().GetElementsByTagName("a").Cast<HtmlElement>()
                    .Single(a => a.InnerText == Resources.UpdateCatalogTableADetail).RaiseEvent("onclick"));
                Window.WaitFor(() => File.Exists(TestInstallation.Opened) && File.ReadAllText(TestInstallation.Opened).Contains("https://www.vendor.example/a"));
                // The window must remain visible after the browser is opened.
                Assert.True(window.Get(() => window.Form.Visible));
            }
        }
    }
}
