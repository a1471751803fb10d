/*
 * Drives the update window in its background-check mode and checks what its tray icon does and how
 * the saved options steer that check. The constructor resets the installation and starts the
 * server, and a test then publishes a catalog and opens a window built by Background. That window
 * asks the controller to check in the background with an empty device filter. The icon is a
 * private field of FormUpdateManager, so Icon reaches it by reflection, and its properties are
 * read through window.Get. The second test saves an option through a foreground window first, and
 * the background window opened afterwards has to act on it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Gui.Forms;
using CaltaTor.MicomTool.Update.Properties;
using CaltaTor.MicomTool.Update.Tests.Support;
using Xunit;

namespace CaltaTor.MicomTool.Update.Tests
{
    /// <summary>
    /// The quiet check in the background, and the options that decide what it does.
    /// </summary>
    [Collection(TestInstallation.COLLECTION)]
    public class BackgroundTests
    {
        /// <summary>
        /// Each test starts from a fresh installation and a running server, so nothing saved by an
        /// earlier test can satisfy a wait here.
        /// </summary>
        public BackgroundTests()
        {
            TestInstallation.Reset();
            VendorServer.Start();
        }

        [Fact]
        public void FoundUpdatesAreNotifiedAndAClickShowsThemInTheWindow()
        {
            DownloadTests.Publish(new Catalog().Add("A", "Update A", "MicomTool", 10));
            using (var window = Background())
            {
                NotifyIcon icon = Icon(window);
                // The title check comes first, because the icon is checked for visibility only
                // once it reports found updates.
                Window.WaitFor(() => window.Get(() => icon.Text).StartsWith(Resources.AutoUpdateFoundUpdatesTitle));
                Assert.True(window.Get(() => icon.Visible));

                // NotifyIcon does not expose OnClick publicly, so it is invoked by reflection
                // inside window.Do to raise the same Click a user would; the window must then list
                // the update.
                window.Do(() => typeof(NotifyIcon).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(icon, new object[] { EventArgs.Empty }));
                window.WaitForText("Update A");
            }
        }

        [Fact]
        public void AnActionChosenInTheOptionsIsWhatTheNextBackgroundCheckDoes()
        {
            // Put returns the bytes it serves, here 4096 zero bytes, and Catalog.Package is given
            // exactly those so the catalog entry matches what is downloaded.
            byte[] package = VendorServer.Put("packages/Tool__2.0.exe", new byte[4096]);
            DownloadTests.Publish(new Catalog().Add("TOOL", "Tool 2.0", "MicomTool", 4, Catalog.Package("packages/Tool__2.0.exe", package)));
            using (var window = Window.Foreground())
            {
                window.WaitForText("Tool 2.0");
                // BeginInvoke is used instead of Do because the click opens a modal dialog that
                // would hold the form's thread until closed; Window.Dialog then picks up that
                // dialog.
                window.Form.BeginInvoke((Action)(() => window.Element("aChangeOption", true).RaiseEvent("onclick")));
                Form options = Window.Dialog();
                window.Do(() =>
                {
                    // The first row is the category of the tool.
                    options.Controls[0].Controls.OfType<ComboBox>().First().SelectedIndex = (int)AutoUpdateAction.DownloadAndNotify;
                    // Closing the dialog with OK is what makes the choice saved, and the wait
                    // below polls the saved options until the MicomTool entry carries the new
                    // action.
                    options.DialogResult = DialogResult.OK;
                });
                Window.WaitFor(() => UpdateManagerOption.Load().AutoUpdate["MicomTool"].Action == AutoUpdateAction.DownloadAndNotify);
            }

            // The foreground window is disposed before this one opens, so the background check
            // reads the option only from what was saved.
            using (var window = Background())
            {
                Window.WaitFor(() => window.Get(() => Icon(window).Text).StartsWith(Resources.AutoUpdateFoundUpdatesTitle));
                // DownloadAndNotify means the background run downloads before notifying, so the
                // last results must show a succeeded download and the file must sit under
                // CommonData, TOOL, packages.
                Assert.Equal(ExecutionState.Succeed, LastExecutedUpdateEntityCollection.Load()["TOOL"].DownloadState);
                Assert.True(File.Exists(Path.Combine(TestInstallation.CommonData, "TOOL", "packages", "Tool__2.0.exe")));
            }
        }

        private static Window Background()
        {
            // An empty DeviceFilter is passed, so the check is not narrowed to any device.
            return new Window(controller => controller.CheckForUpdatesBackground(new DeviceFilter()));
        }

        private static NotifyIcon Icon(Window window)
        {
            // Reads the non-public notifyIcon field of the window's FormUpdateManager.
            return (NotifyIcon)typeof(FormUpdateManager).GetField("notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window.Form);
        }
    }
}
