/*
 * Drives the main window through a real check and through the controller's page methods, then
 * reads the rendered page back by element id. Each test starts from a reset test installation and
 * writes the catalog or history files that the check will read. It then opens the window and waits
 * for a known text before acting, so the assertions see the finished page. Page methods and
 * element reads go through window.Do and window.Get rather than being called directly.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using CaltaTor.MicomTool.Update.Controller;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Messaging;
using CaltaTor.MicomTool.Update.Tests.Support;
using Xunit;

namespace CaltaTor.MicomTool.Update.Tests
{
    /// <summary>
    /// The menu and the pages of the main window, as the controller drives them.
    /// </summary>
    [Collection(TestInstallation.COLLECTION)]
    public class MainWindowTests
    {
        /// <summary>
        /// Inline style that the page gives a hidden menu item or row; the tests compare against it
        /// exactly.
        /// </summary>
        private const string HIDDEN = "display:none;";

        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test and no
        /// files carry over. The collection attribute keeps these tests from running alongside
        /// others that share the installation.
        /// </summary>
        public MainWindowTests()
        {
            TestInstallation.Reset();
        }

        [Fact]
        public void TheMenuOffersWhatItIsAskedForAndAnItemOpensItsPage()
        {
            new Catalog().Add("A", "Update A", "MicomTool", 10).WriteLocal();
            using (var window = Window.Foreground())
            {
                window.WaitForText("Update A");
                // With an empty list and these flags, the menu is expected to hide update
                // selection and download-only and to keep download-and-install visible.
                window.Do(() => window.Form.ShowMenuPage(new ReadOnlyCollection<string>(new string[0]), false, true, false, true));
                Assert.Equal(HIDDEN, window.Get(() => window.Element("liUpdateSelection", true).Style));
                Assert.Equal(HIDDEN, window.Get(() => window.Element("liDownloadOnly", true).Style));
                Assert.NotEqual(HIDDEN, window.Get(() => window.Element("liDownloadAndInstall", true).Style));

                // Clicking the visible item must open its page, whose title cell names it.
                window.Click("aDownloadAndInstall", true);
                Assert.Equal("Download and install", window.Text("tdTitleCenter"));
            }
        }

        [Fact]
        public void TheHistoryListsTheResultsNewestFirstWithOnlyTheNewestFileOfAnUpdate()
        {
            string file = Path.Combine(TestInstallation.CommonData, "A", "a.exe");
            UpdateHistoryCollection history = UpdateHistoryCollection.Load();
            // The history holds an older successful run of A with a file and a failed run of B
            // without one. The last-executed collection then adds a newer run of A that points to
            // the same file.
            history.Add(new UpdateEntity { Id = "A", Title = "Update A, first", DownloadState = ExecutionState.Succeed, DownloadedFilePath = file });
            history.Add(new UpdateEntity { Id = "B", Title = "Update B", DownloadState = ExecutionState.Failed, MessageBody = "It failed." });
            history.Save();
            LastExecutedUpdateEntityCollection last = LastExecutedUpdateEntityCollection.Load();
            last.Add(new UpdateEntity { Id = "A", Title = "Update A, again", DownloadState = ExecutionState.Succeed, DownloadedFilePath = file });
            last.Save();
            // A run just before makes the check wait for 20 s; this one is older.
            File.SetLastWriteTime(Path.Combine(TestInstallation.CommonData, "LatestResult.xml"), DateTime.Now.AddHours(-1));
            // An empty catalog lets the check end on the no-updates page before the history is
            // opened.
            new Catalog().WriteLocal();

            using (var window = Window.Foreground())
            {
                window.WaitForText("There are no updates");
                window.Click("aHistory", true);
                window.WaitForText("Update B");
                string text = window.Text("tbodyUpdateResult");
                // Newest first: the last-executed run of A, then B, then the older run of A.
                Assert.True(text.IndexOf("Update A, again") < text.IndexOf("Update B") && text.IndexOf("Update B") < text.IndexOf("Update A, first"));
                // Row 0, the newest run of A, gets a checkbox for its file. Row 2, the older run
                // that names the same file, gets none.
                Assert.NotNull(window.Get(() => window.Element("inputCheckbox0")));
                Assert.Null(window.Get(() => window.Element("inputCheckbox2")));
                Assert.Contains("Failed", text);
            }
        }

        [Fact]
        public void AFailedCheckShowsItsErrorAndRetryChecksAgain()
        {
            // A truncated catalog makes the first check fail with the invalid-XML message. A valid
            // catalog is written only after that, so Retry must read the file again to show Update
            // A.
            File.WriteAllText(Path.Combine(TestInstallation.LocalData, "updateCollection2.xml"), "<broken");
            using (var window = Window.Foreground())
            {
                window.WaitForText(LibraryMessage.GetMessageBody(LibraryMessageNumbers.UpdateCheckInvalidXml));
                new Catalog().Add("A", "Update A", "MicomTool", 10).WriteLocal();
                window.Click("inputRetry");
                window.WaitForText("Update A");
            }
        }

        [Fact]
        public void TheResultGroupsSucceededSuspendedAndFailedUpdates()
        {
            new Catalog().WriteLocal();
            using (var window = Window.Foreground())
            {
                window.WaitForText("There are no updates");
                // Four results: one succeeded, one suspended and two failed. The counts and the
                // inline messages must each land in their own group.
                window.Do(() => window.Form.ShowUpdateResultPage(new ReadOnlyCollection<UpdateResultItem>(new[] {
                    new UpdateResultItem { Title = "Tool", ResultType = ResultType.Succeed, Executed = ExecutionTypes.Download | ExecutionTypes.Install },
                    new UpdateResultItem { Title = "Device data", ResultType = ResultType.Suspended, InlineMessage = "W1:Waits" },
                    new UpdateResultItem { Title = "Library", ResultType = ResultType.Failed, InlineMessage = "E1:Broken" },
                    new UpdateResultItem { Title = "Compiler", ResultType = ResultType.Failed, InlineMessage = "E2:Missing" } })));
                Assert.Equal("1", window.Text("spanSuccess"));
                Assert.Contains("Tool", window.Text("dlSuccess"));
                Assert.Contains("Device data", window.Text("dlSuspended"));
                Assert.Contains("W1:Waits", window.Text("dlSuspended"));
                Assert.Equal("2", window.Text("spanFailed"));
                Assert.Contains("E2:Missing", window.Text("dlFailed"));
            }
        }

        [Fact]
        public void NothingIsResumedWhenNothingWasSuspended()
        {
            LastExecutedUpdateEntityCollection last = LastExecutedUpdateEntityCollection.Load();
            last.Add(new UpdateEntity { Id = "A", InstallState = ExecutionState.Succeed });
            last.Save();
            // The only last-executed entry installed successfully, so nothing is suspended and the
            // call is expected to return false.
            Assert.False(new UpdateController().ResumesSuspendedInstallation("tool", string.Empty));
        }
    }
}
