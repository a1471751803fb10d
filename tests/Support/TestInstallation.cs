using System;
using System.IO;
using CaltaTor.MicomTool.Update.Configurations;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CaltaTor.MicomTool.Update.Tests.Support
{
    /// <summary>
    /// Lays out, once a test run, the installation that the library reads (in a temporary folder
    /// that becomes the working directory, where Mono resolves the suite's Common Program Files
    /// folder) and points the per-user data folder there too. The machine-wide data folder
    /// (/usr/share under Mono) is removed at the end of the run when the run created it.
    /// Every test class joins the one collection <see cref="COLLECTION"/>, whose fixture cleans up.
    /// </summary>
    internal static class TestInstallation
    {
        public const string COLLECTION = "installation";

        public static readonly string Root = Path.Combine(Path.GetTempPath(), "UpdateLib.Tests." + Guid.NewGuid().ToString("N"));

        public static readonly string InstallInfo;

        public static readonly string LocalData;

        public static readonly string CommonData;

        private static readonly string commonSuite;

        private static readonly bool ownsCommonSuite;

        static TestInstallation()
        {
            Directory.CreateDirectory(Root);
            Environment.CurrentDirectory = Root;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "local"));

            string suite = UpdateManagerEnvironment.GetBasePath(BasePath.MicomToolCommonProgramFiles);
            InstallInfo = Path.Combine(suite, "InstallInfo");
            Directory.CreateDirectory(InstallInfo);
            File.WriteAllText(Path.Combine(InstallInfo, "(CS+ Update Manager).xml"), "<Install/>");
            File.WriteAllText(Path.Combine(InstallInfo, "QSsetup.ini"), "[SETTING]\nRootDir=" + Path.Combine(Root, "root") + "\n");
            Directory.CreateDirectory(Path.Combine(Root, "root", "CS+", "UpdateManager"));

            commonSuite = UpdateManagerEnvironment.GetBasePath(BasePath.MicomToolCommonApplicationData);
            ownsCommonSuite = !Directory.Exists(commonSuite);
            LocalData = UpdateManagerEnvironment.GetBasePath(BasePath.UpdateManagerLocalApplicationData);
            CommonData = UpdateManagerEnvironment.GetBasePath(BasePath.UpdateManagerCommonApplicationData);
        }

        /// <summary>
        /// Removes what the run wrote.
        /// </summary>
        public static void Clean()
        {
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(Root, true);
            if (ownsCommonSuite && Directory.Exists(commonSuite))
            {
                Directory.Delete(commonSuite, true);
            }
        }

        /// <summary>
        /// Empties the data folders, so that a test starts from no saved state.
        /// </summary>
        public static void Reset()
        {
            foreach (string folder in new[] { LocalData, CommonData })
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
                Directory.CreateDirectory(folder);
            }
        }

        /// <summary>
        /// Records an installed product as the suite's installer does.
        /// </summary>
        public static void WriteProduct(string name, string version)
        {
            File.WriteAllText(Path.Combine(InstallInfo, name + ".xml"),
                "<InstallInfo><ProductName Value=\"(" + name + ")\"/><ProductCode Value=\"({" + name + "})\"/><ProductVersion Value=\"(" + version + ")\"/></InstallInfo>");
        }
    }
}

namespace CaltaTor.MicomTool.Update.Tests.Support
{
    [CollectionDefinition(TestInstallation.COLLECTION)]
    public class TestInstallationCollection : ICollectionFixture<TestInstallationCollection.Cleaner>
    {
        public class Cleaner : IDisposable
        {
            public void Dispose()
            {
                TestInstallation.Clean();
            }
        }
    }
}
