/*
 * Drives the selection page after a check of a local catalog: sizes and totals, device filters
 * from the menu, hiding and restoring updates, and offering updates that the selected ones need.
 * Each test resets the installation, writes the catalog, and opens the window. It waits for an
 * update's title before clicking, then checks both the page text and the controller's selection.
 */
using System.Linq;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Tests.Support;
using Xunit;

namespace CaltaTor.MicomTool.Update.Tests
{
    /// <summary>
    /// Choosing, hiding and restoring updates in the main window after a check.
    /// </summary>
    [Collection(TestInstallation.COLLECTION)]
    public class UpdateSelectionTests
    {
        public UpdateSelectionTests()
        {
            TestInstallation.Reset();
        }

        [Fact]
        public void TheSelectionListsTheUpdatesWithTheirSizesAndTicksAddUpToTheTotal()
        {
            // Two updates of 300 and 20 KB. Nothing starts ticked, so the total reads 0 until TOOL
            // is ticked, and then 1 update, 300 KB.
            new Catalog().Add("TOOL", "Tool 2.0", "MicomTool", 300).Add("DEV", "Device data", "Others", 20).WriteLocal();
            using (var window = Window.Foreground())
            {
                window.WaitForText("Tool 2.0");
                Assert.Contains("Device data", window.Text("divMain"));
                Assert.Contains("Download size: 300 KB", window.Text("divMain"));
                Assert.Equal("Selected: 0 updates, 0 KB", window.Text("pTotal"));

                window.Click("inputCheckBoxCell.TOOL");
                Assert.Equal("Selected: 1 updates, 300 KB", window.Text("pTotal"));
                // The tick also changes the controller's selection, not only the page.
                Assert.Equal(new[] { "TOOL" }, window.Controller.ReceivedEntities.Selected.Select(e => e.Id));
            }
        }

        [Fact]
        public void ADeviceFilterOfTheMenuListsTheUpdatesForThatDevice()
        {
            // A stored device filter for A13 becomes the first link of the selection submenu. With
            // it, only the update for A13 and the one with no device remain, and All lists B
            // again.
            AvailableDeviceFilterCollection filters = AvailableDeviceFilterCollection.Load();
            filters.Add(new DeviceFilter { Nickname = "A13" });
            filters.Save();
            new Catalog().Add("A", "For A13", "MicomTool", 10, Catalog.Device("A13"))
                .Add("B", "For A14", "MicomTool", 10, Catalog.Device("A14"))
                .Add("C", "For all", "MicomTool", 10).WriteLocal();
            using (var window = Window.Foreground())
            {
                window.WaitForText("For A14");
                window.Do(() => window.Element("ulUpdateSelectionSubmenu", true).GetElementsByTagName("a")[0].RaiseEvent("onclick"));
                Window.WaitFor(() => window.Text("h1FilterName") == "A13");
                Assert.Contains("For A13", window.Text("divMain"));
                Assert.Contains("For all", window.Text("divMain"));
                Assert.DoesNotContain("For A14", window.Text("divMain"));

                window.Click("aUpdateSelection.All", true);
                window.WaitForText("For A14");
            }
        }

        [Fact]
        public void AHiddenUpdateLeavesTheSelectionUntilItIsRestored()
        {
            new Catalog().Add("A", "Update A", "MicomTool", 10).Add("B", "Update B", "MicomTool", 10).WriteLocal();
            using (var window = Window.Foreground())
            {
                window.WaitForText("Update A");
                // The first input of A's body row hides A: its head row gets the hidden style, and
                // the id is stored at once in the hidden collection.
                window.Do(() => window.Element("trItemBodyRow.A").GetElementsByTagName("input")[0].RaiseEvent("onclick"));
                Assert.Equal("display:none;", window.Get(() => window.Element("trItemHeadRow.A").Style));
                Assert.True(HiddenUpdateEntityCollection.Load().Contains("A"));
                // Select all skips the hidden update, leaving only B.
                window.Click("aSelectAll");
                Assert.Equal(new[] { "B" }, window.Controller.ReceivedEntities.Selected.Select(e => e.Id));

                window.Click("aHidden", true);
                window.WaitForText("Select the updates to show again.");
                Assert.Contains("Update A", window.Text("divMain"));
                window.Click("inputCheckBoxCell.A");
                // Restoring removes A from the stored hidden list, and the full list shows A
                // again.
                window.Click("inputRestore");
                Assert.False(HiddenUpdateEntityCollection.Load().Contains("A"));

                window.Click("aUpdateSelection.All", true);
                window.WaitForText("Update B");
                Assert.Contains("Update A", window.Text("divMain"));
            }
        }

        [Fact]
        public void UpdatesThatTheSelectedOnesNeedAreOfferedBeforeInstalling()
        {
            // APP needs LIB. Asking to install APP alone prompts for Library only, not Other, and
            // Yes adds it, giving 2 updates of 10 + 20 = 30 KB.
            new Catalog().Add("APP", "Application", "MicomTool", 10, Catalog.Preconditions("LIB"))
                .Add("LIB-1", "Library", "MicomTool", 20).Add("OTHER", "Other", "MicomTool", 30).WriteLocal();
            using (var window = Window.Foreground())
            {
                window.WaitForText("Application");
                window.Click("inputCheckBoxCell.APP");
                string prompt = window.ClickAndAnswer("aDownloadAndInstall", DialogResult.Yes);
                Assert.Contains("\"Library\"", prompt);
                Assert.DoesNotContain("Other", prompt);

                window.WaitForText("Selected: 2 updates, 30 KB");
                Assert.Contains("Library", window.Text("divMain"));
            }
        }
    }
}
