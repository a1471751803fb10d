/*
 * Checks how CommandLineArguments turns argument arrays into a launch option, a device filter and
 * flags, and how it builds argument strings in the other direction. Some cases parse arrays
 * written by hand, and others parse the strings the class builds itself, so its builders and
 * parsers have to stay in step.
 */
using CaltaTor.MicomTool.Update.Configurations;
using Xunit;

namespace CaltaTor.MicomTool.Update.Tests
{
    public class CommandLineArgumentsTests
    {
        [Fact]
        public void TheFirstArgumentChoosesTheLaunch()
        {
            // A leading -bg selects Background, and the device options after it fill the device;
            // nickname is not given, so it stays null.
            CommandLineArguments background = CommandLineArguments.ParseUpdateManagerArguments(new[] { "-bg", "-microcontrollers", "MC100", "-product", "Board" });
            Assert.Equal(LaunchOption.Background, background.Launch);
            Assert.Equal("MC100", background.Device.MicrocontrollerName);
            Assert.Null(background.Device.Nickname);
            Assert.Equal("Board", background.Device.ProductName);

            // Device options out of order are not read.
            CommandLineArguments foreground = CommandLineArguments.ParseUpdateManagerArguments(new[] { "-nickname", "A13", "-microcontrollers", "MC100" });
            // Without a launch switch first, the launch is Foreground; the nickname is read, but
            // -microcontrollers after it is not, so MicrocontrollerName stays null.
            Assert.Equal(LaunchOption.Foreground, foreground.Launch);
            Assert.Equal("A13", foreground.Device.Nickname);
            Assert.Null(foreground.Device.MicrocontrollerName);

            // The resume string is split on single spaces, so this works only while it holds no
            // quoted values.
            CommandLineArguments resume = CommandLineArguments.ParseUpdateManagerArguments(CommandLineArguments.ResumeInstallationArguments.Split(' '));
            Assert.Equal(LaunchOption.ResumeInstallation, resume.Launch);
            Assert.True(resume.NeedsRestartPendingTool);

            // -privileged followed by a value gives PrivilegedInstallation and keeps that value as
            // ClientSddl.
            CommandLineArguments privileged = CommandLineArguments.ParseUpdateManagerArguments(new[] { "-privileged", "S-1-5-21" });
            Assert.Equal(LaunchOption.PrivilegedInstallation, privileged.Launch);
            Assert.Equal("S-1-5-21", privileged.ClientSddl);
            // With no value after -privileged the launch falls back to Foreground.
            Assert.Equal(LaunchOption.Foreground, CommandLineArguments.ParseUpdateManagerArguments(new[] { "-privileged" }).Launch);
        }

        [Fact]
        public void TheUpdaterArgumentsSayWhatFollowsTheUpdate()
        {
            // The built updater string is passed as one array element; true gives
            // NeedsResumeAgain, and false gives a restart of the pending tool without resuming.
            Assert.True(CommandLineArguments.ParseUpdateManagerUpdaterArguments(new[] { CommandLineArguments.GetUpdateManagerUpdaterArguments(true) }).NeedsResumeAgain);
            CommandLineArguments restart = CommandLineArguments.ParseUpdateManagerUpdaterArguments(new[] { CommandLineArguments.GetUpdateManagerUpdaterArguments(false) });
            Assert.True(restart.NeedsRestartPendingTool);
            Assert.False(restart.NeedsResumeAgain);
        }

        [Fact]
        public void DeviceArgumentsAreQuotedAndEscaped()
        {
            // Each given value is quoted, inner quotes get a backslash, the empty nickname is left
            // out altogether and the string ends in a space; with all three null the result is
            // empty.
            Assert.Equal("-bg -microcontrollers \"MC 100\" -product \"say \\\"hi\\\"\" ", CommandLineArguments.GetBackgroundArguments("MC 100", "", "say \"hi\""));
            Assert.Equal(string.Empty, CommandLineArguments.GetForegroundArguments(null, null, null));
        }
    }
}
