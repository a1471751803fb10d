// Stand-in for an installer of the suite's packages. An installer records the product and the
// version it installs in the suite's install information; this one takes them from its own file
// name, Product__Version[__ExitCode].exe, writes InstallInfo\Product.xml of the suite's folder
// (in the working directory, as the update manager sees it under Mono) and exits with the exit
// code (0 when the name gives none; 3010 asks for a restart, other codes are failures). Like an
// installer, it takes a moment.
using System;
using System.IO;
using System.Reflection;

internal static class Installer
{
    private static int Main()
    {
        string[] parts = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location).Split(new[] { "__" }, StringSplitOptions.None);
        int exitCode = parts.Length > 2 ? int.Parse(parts[2]) : 0;
        System.Threading.Thread.Sleep(1000);
        if (exitCode == 0 || exitCode == 3010)
        {
            File.WriteAllText(Path.Combine("CaltaTor CubeSuite+", "InstallInfo", parts[0] + ".xml"), string.Format(
                "<InstallInfo><ProductName Value=\"({0})\"/><ProductCode Value=\"({{{0}}})\"/><ProductVersion Value=\"({1})\"/></InstallInfo>",
                parts[0], parts[1]));
        }
        return exitCode;
    }
}
