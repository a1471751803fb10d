using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Mono.Unix.Native;

namespace CaltaTor.MicomTool.Update.Tests.Support
{
    /// <summary>
    /// A running tool of the suite: a program in the suite's installed folder (a copy of sleep,
    /// since Mono runs every managed program as mono itself).
    /// </summary>
    internal sealed class SuiteTool : IDisposable
    {
        public static readonly string Folder = System.IO.Path.Combine(TestInstallation.RepositoryRoot, "tests", "bin", "Tools");

        public static readonly string Program = System.IO.Path.Combine(Folder, "tool");

        private readonly Process process;

        public SuiteTool()
        {
            Directory.CreateDirectory(Folder);
            File.Copy("/bin/sleep", Program, true);
            Syscall.chmod(Program, FilePermissions.ACCESSPERMS);
            this.process = Process.Start(new ProcessStartInfo(Program, "600") { UseShellExecute = false });
        }

        /// <summary>
        /// Ends the processes of the program that the test started by its path, with the arguments.
        /// </summary>
        public static void EndStarted(string program, string arguments)
        {
            foreach (Process started in Process.GetProcesses().Where(p => commandLine(p).Contains(program) && commandLine(p).Contains(arguments)))
            {
                started.Kill();
            }
        }

        /// <summary>
        /// Returns whether a process runs the program with the arguments.
        /// </summary>
        public static bool IsRunning(string program, string arguments)
        {
            return Process.GetProcesses().Any(p => commandLine(p).Contains(program) && commandLine(p).Contains(arguments));
        }

        public void Dispose()
        {
            if (!this.process.HasExited)
            {
                this.process.Kill();
            }
            this.process.WaitForExit();
            Directory.Delete(Folder, true);
        }

        private static string commandLine(Process process)
        {
            try
            {
                return File.ReadAllText("/proc/" + process.Id + "/cmdline").Replace('\0', ' ');
            }
            catch (IOException)
            {
                return string.Empty;
            }
        }
    }
}
