// An example of the host of the update manager, the suite's tool, doing the host's part and no
// more: it starts the update manager to check for the updates of its device, in the foreground or
// in the background, opens the update manager's options, and, when it closes, has the
// installations that it kept from running resumed, to be started again afterwards with the
// arguments that follow "close".
//
//   SuiteTool check | check-background | options | close [arguments]
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Controller;

internal static class SuiteTool
{
    private const string MICROCONTROLLER = "MC100";
    private const string NICKNAME = "A13";

    [STAThread]
    private static void Main(string[] args)
    {
        string updateManager = UpdateManagerEnvironment.GetInstalledFilePath(InstalledFilePath.UpdateManager);
        switch (args.FirstOrDefault())
        {
            case "check":
                Process.Start(updateManager, CommandLineArguments.GetForegroundArguments(MICROCONTROLLER, NICKNAME, null));
                break;
            case "check-background":
                Process.Start(updateManager, CommandLineArguments.GetBackgroundArguments(MICROCONTROLLER, NICKNAME, null));
                break;
            case "options":
                new UpdateController().OpenUpdateManagerOption();
                break;
            case "close":
                bool resumes = new UpdateController().ResumesSuspendedInstallation(Assembly.GetEntryAssembly().Location, string.Join(" ", args.Skip(1)));
                Console.WriteLine(resumes ? "The suspended installations resume." : "Nothing resumes.");
                break;
        }
    }
}
