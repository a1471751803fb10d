/*
 * Sets up one earlier run with a downloaded file, then opens the history page from the foreground
 * window to copy or delete that file. The constructor writes the package under CommonData, A,
 * packages and records it as a succeeded download in the last results. It then sets the last write
 * time of LatestResult.xml to an hour ago and writes an empty local catalog, so the main page
 * shows no updates. OpenHistory is the shared way into the page.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Tests.Support;
using Xunit;

namespace CaltaTor.MicomTool.Update.Tests
{
    /// <summary>
    /// The downloaded files of earlier runs, as the history page offers them.
    /// </summary>
    [Collection(TestInstallation.COLLECTION)]
    public class HistoryTests
    {
        private readonly string file = Path.Combine(TestInstallation.CommonData, "A", "packages", "a.exe");

        public HistoryTests()
        {
            TestInstallation.Reset();
            Directory.CreateDirectory(Path.GetDirectoryName(this.file));
            File.WriteAllText(this.file, "package");
            LastExecutedUpdateEntityCollection last = LastExecutedUpdateEntityCollection.Load();
            last.Add(new UpdateEntity { Id = "A", Title = "Update A", DownloadState = ExecutionState.Succeed, DownloadedFilePath = this.file });
            last.Save();
            // Sets the last write time of LatestResult.xml to one hour before now.
            File.SetLastWriteTime(Path.Combine(TestInstallation.CommonData, "LatestResult.xml"), DateTime.Now.AddHours(-1));
            new Catalog().WriteLocal();
        }

        [Fact]
        public void TheSelectedDownloadedFilesAreCopiedToTheChosenFolder()
        {
            string destination = Path.Combine(TestInstallation.Root, "copies");
            Directory.CreateDirectory(destination);
            using (var window = OpenHistory())
            {
                window.Click("inputCheckbox0");
                // The copy keeps the file's name, a.exe, in the chosen folder.
                window.ClickAndChooseFolder("inputCopy", destination);
                Window.WaitFor(() => File.Exists(Path.Combine(destination, "a.exe")));
                Assert.Equal("package", File.ReadAllText(Path.Combine(destination, "a.exe")));
            }
        }

        [Fact]
        public void DeletingRemovesTheDownloadedFilesAndForgetsThem()
        {
            using (var window = OpenHistory())
            {
                window.Click("inputCheckbox0");
                // Deleting needs a Yes in the confirmation; afterwards the row is gone, the whole
                // packages folder of the update is removed, and the saved entry A keeps no
                // downloaded path.
                window.ClickAndAnswer("inputDelete", DialogResult.Yes);
                Window.WaitFor(() => window.Get(() => window.Element("inputCheckbox0")) == null);
                Assert.False(Directory.Exists(Path.GetDirectoryName(this.file)));
                Assert.Null(LastExecutedUpdateEntityCollection.Load()["A"].DownloadedFilePath);
            }
        }

        private static Window OpenHistory()
        {
            var window = Window.Foreground();
            // Waiting for the empty main page first keeps the history click from landing before
            // the page has loaded.
            window.WaitForText("There are no updates");
            window.Click("aHistory", true);
            window.WaitForText("Update A");
            return window;
        }
    }
}
