using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using CaltaTor.MicomTool.Update.Configurations;
using Mono.Unix.Native;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CaltaTor.MicomTool.Update.Tests.Support
{
    /// <summary>
    /// Lays out, once a test run, the installation that the library reads (in a temporary folder
    /// that becomes the working directory, where Mono resolves the suite's Common Program Files
    /// folder; its RootDir is the folder that holds the test output folder CS+) and points the
    /// per-user data folder there too. The machine-wide data folder
    /// (/usr/share under Mono) is removed at the end of the run when the run created it.
    /// Every test class joins the one collection <see cref="COLLECTION"/>, whose fixture cleans up.
    /// </summary>
    internal static class TestInstallation
    {
        public const string COLLECTION = "installation";

        public static readonly string Root = Path.Combine(Path.GetTempPath(), "UpdateLib.Tests." + Guid.NewGuid().ToString("N"));

        public static readonly string InstallInfo;

        /// <summary>
        /// The log of what the stand-in help viewer and web browser were asked to open.
        /// </summary>
        public static readonly string Opened = Path.Combine(Root, "opened.log");

        /// <summary>
        /// The checkout, which holds the stand-ins.
        /// </summary>
        public static readonly string RepositoryRoot = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(TestInstallation).Assembly.Location), "..", "..", ".."));

        public static readonly string LocalData;

        public static readonly string CommonData;

        private static readonly string commonSuite;

        private static readonly bool ownsCommonSuite;

        static TestInstallation()
        {
            // The test host finds assemblies by relative paths: xunit's assertions are loaded
            // before the working directory changes.
            GC.KeepAlive(typeof(Assert));
            Directory.CreateDirectory(Root);
            Environment.CurrentDirectory = Root;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "local"));
            // Mono keeps the user's certificate stores there: the test root is trusted for this run only.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
            // The help viewer and the web browser are the stand-ins, which record what they open.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(RepositoryRoot, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", Path.Combine(RepositoryRoot, "stubs", "bin", "help-viewer"));
            Environment.SetEnvironmentVariable("STAND_IN_OPENED", Opened);
            // The program starts its privileged copy by the installed path, whose backslash Mono
            // keeps when it takes the program's folder: the installed assemblies are on MONO_PATH.
            Environment.SetEnvironmentVariable("MONO_PATH", Path.GetDirectoryName(typeof(TestInstallation).Assembly.Location));
            // The program reaches the stand-in vendor server through the proxy, which Mono reads once.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + VendorServer.Port);

            // Mono gives no Common Program Files folder, so the suite's folder lies in the working
            // directory. Mono maps the backslashes of absolute paths only, so the two files that
            // the library names by a relative path with a backslash are also linked under those
            // literal names (Mono.Unix does not map them).
            string suite = Path.Combine(Root, "CaltaTor CubeSuite+");
            InstallInfo = Path.Combine(suite, "InstallInfo");
            Directory.CreateDirectory(InstallInfo);
            File.WriteAllText(Path.Combine(InstallInfo, "(CS+ Update Manager).xml"), "<Install/>");
            File.WriteAllText(Path.Combine(InstallInfo, "QSsetup.ini"),
                "[SETTING]\nRootDir=" + Path.GetDirectoryName(Path.GetDirectoryName(typeof(TestInstallation).Assembly.Location)) + "\n");
            foreach (string name in new[] { "(CS+ Update Manager).xml", "QSsetup.ini" })
            {
                Syscall.symlink(Path.Combine(InstallInfo, name), suite + "/InstallInfo\\" + name);
            }

            commonSuite = basePath(BasePath.MicomToolCommonApplicationData);
            ownsCommonSuite = !Directory.Exists(commonSuite);
            LocalData = basePath(BasePath.UpdateManagerLocalApplicationData);
            CommonData = basePath(BasePath.UpdateManagerCommonApplicationData);
        }

        /// <summary>
        /// Mono may initialise a type when it compiles a method that uses it; the library reads the
        /// installation when it is initialised, so it is first used here, once the files exist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string basePath(BasePath path)
        {
            return UpdateManagerEnvironment.GetBasePath(path);
        }

        /// <summary>
        /// Removes what the run wrote.
        /// </summary>
        public static void Clean()
        {
            VendorServer.Stop();
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(Root, true);
            if (ownsCommonSuite && Directory.Exists(commonSuite))
            {
                Directory.Delete(commonSuite, true);
            }
        }

        /// <summary>
        /// Empties the data folders and removes the installed products, so that a test starts from no
        /// saved state, but for the override file UpdateBaseUri that points the program at the
        /// stand-in vendor server.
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
            File.WriteAllText(Path.Combine(LocalData, "UpdateBaseUri"), "http://updates.vendor.example/");
            foreach (string product in Directory.GetFiles(InstallInfo, "*.xml").Where(p => !p.EndsWith("(CS+ Update Manager).xml")))
            {
                File.Delete(product);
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
    public class TestInstallationCollection : ICollectionFixture<TestInstallationCollection.Fixture>
    {
        /// <summary>
        /// Lays out the installation before any test class of the collection is compiled, since
        /// Mono may read the library's installation as soon as it compiles code that uses it.
        /// </summary>
        public class Fixture : IDisposable
        {
            public Fixture()
            {
                TestInstallation.Reset();
            }

            public void Dispose()
            {
                TestInstallation.Clean();
            }
        }
    }
}
