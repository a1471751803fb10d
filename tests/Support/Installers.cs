using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace CaltaTor.MicomTool.Update.Tests.Support
{
    /// <summary>
    /// Packages of the stand-in installer (stubs/installer), signed for the trust check: a test
    /// root, trusted in the test run's own certificate store, certifies a publisher of the
    /// organisation that TrustedInstaller.xml trusts.
    /// </summary>
    internal static class Installers
    {
        private static readonly string folder = Path.Combine(TestInstallation.Root, "signing");

        private static readonly string signed = sign();

        /// <summary>
        /// Returns the signed installer; its name (Product__Version[__ExitCode]) says what it installs.
        /// </summary>
        public static byte[] Signed()
        {
            return File.ReadAllBytes(signed);
        }

        /// <summary>
        /// Returns the installer without a signature.
        /// </summary>
        public static byte[] Unsigned()
        {
            return File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(typeof(Installers).Assembly.Location), "installer.exe"));
        }

        private static string sign()
        {
            Directory.CreateDirectory(folder);
            run("openssl", "req -x509 -newkey rsa:2048 -nodes -keyout root.key -out root.crt -days 30 -subj \"/CN=Test Root\""
                + " -addext basicConstraints=critical,CA:TRUE -addext keyUsage=critical,keyCertSign");
            run("openssl", "req -newkey rsa:2048 -nodes -keyout leaf.key -out leaf.csr -subj \"/O=CaltaTor/CN=Test Publisher\"");
            File.WriteAllText(Path.Combine(folder, "leaf.ext"), "extendedKeyUsage=codeSigning\n");
            run("openssl", "x509 -req -in leaf.csr -CA root.crt -CAkey root.key -CAcreateserial -out leaf.crt -days 30 -extfile leaf.ext");
            run("osslsigncode", "sign -certs leaf.crt -key leaf.key -in \"" + Path.Combine(Path.GetDirectoryName(typeof(Installers).Assembly.Location), "installer.exe") + "\" -out installer.exe");
            var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(new X509Certificate2(Path.Combine(folder, "root.crt")));
            store.Close();
            return Path.Combine(folder, "installer.exe");
        }

        private static void run(string program, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(program, arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true }))
            {
                process.StandardError.ReadToEnd();
                process.WaitForExit();
            }
        }
    }
}
