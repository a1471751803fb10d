using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace CaltaTor.MicomTool.Update.Tests.Support
{
    /// <summary>
    /// Runs the stand-in vendor server (stubs/vendor-server.py) on the proxy port of the test
    /// installation, serving <see cref="Folder"/>.
    /// </summary>
    internal static class VendorServer
    {
        public static readonly int Port = freePort();

        public static string Folder
        {
            get { return Path.Combine(TestInstallation.Root, "vendor"); }
        }

        private static Process server;

        /// <summary>
        /// (Re)starts the server; with a user and a password it demands Basic proxy authentication.
        /// </summary>
        public static void Start(string auth = null)
        {
            Stop();
            Directory.CreateDirectory(Folder);
            string script = Path.Combine(TestInstallation.RepositoryRoot, "stubs", "vendor-server.py");
            server = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" --root \"" + Folder + "\" --port " + Port
                + (auth == null ? string.Empty : " --auth " + auth)) { UseShellExecute = false, RedirectStandardOutput = true });
            server.StandardOutput.ReadLine();
        }

        public static void Stop()
        {
            if (server != null && !server.HasExited)
            {
                server.Kill();
                server.WaitForExit();
            }
        }

        /// <summary>
        /// Places a file on the server and returns its content.
        /// </summary>
        public static byte[] Put(string path, byte[] content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Folder, path)));
            File.WriteAllBytes(Path.Combine(Folder, path), content);
            return content;
        }

        private static int freePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
