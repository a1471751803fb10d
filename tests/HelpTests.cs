using System.IO;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Tests.Support;
using Xunit;

namespace CaltaTor.MicomTool.Update.Tests
{
    /// <summary>
    /// Help leaves the window for the desktop's help viewer.
    /// </summary>
    [Collection(TestInstallation.COLLECTION)]
    public class HelpTests
    {
        public HelpTests()
        {
            TestInstallation.Reset();
            File.Delete(TestInstallation.Opened);
            new Catalog().Add("A", "Update A", "MicomTool", 10).WriteLocal();
        }

        [Fact]
        public void HelpOpensTheInstalledHelpFile()
        {
            string help = UpdateManagerEnvironment.GetInstalledFilePath(InstalledFilePath.HelpForCc);
            Directory.CreateDirectory(Path.GetDirectoryName(help));
            File.WriteAllText(help, "help");
            try
            {
                using (var window = Window.Foreground())
                {
                    window.WaitForText("Update A");
                    window.Click("aHelp", true);
                    Window.WaitFor(() => File.Exists(TestInstallation.Opened) && File.ReadAllText(TestInstallation.Opened).Contains(Path.GetFullPath(help)));
                }
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(help)), true);
            }
        }
    }
}
