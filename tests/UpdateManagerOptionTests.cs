/*
 * Checks the stored options: a first load gives each category a default action and gives the
 * window a default size. Each of the two save methods must write its own setting without resetting
 * the other.
 */
using System.Drawing;
using System.Linq;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Tests.Support;
using Xunit;

namespace CaltaTor.MicomTool.Update.Tests
{
    [Collection(TestInstallation.COLLECTION)]
    public class UpdateManagerOptionTests
    {
        public UpdateManagerOptionTests()
        {
            TestInstallation.Reset();
        }

        [Fact]
        public void AFirstLoadGivesEveryCategoryTheDefaultAction()
        {
            UpdateManagerOption option = UpdateManagerOption.Load();

            // The categories come back in this fixed order, with Others last. Each has NotifyOnly,
            // and the window is 800 by 600.
            Assert.Equal(new[] { "MicomTool", "DeviceDependentInformation", "FlashProgrammingTool", "UpdateManager", "Others" },
                option.AutoUpdate.Select(o => UpdateEntity.GetCategoryName(o.Category)));
            Assert.All(option.AutoUpdate, o => Assert.Equal(AutoUpdateAction.NotifyOnly, o.Action));
            Assert.Equal(new Size(800, 600), option.UpdateManagerWindowSize);
        }

        [Fact]
        public void EachSaveKeepsTheOtherSetting()
        {
            AutoUpdateOptionCollection actions = UpdateManagerOption.Load().AutoUpdate;
            actions["Others"].Action = AutoUpdateAction.DownloadAndNotify;
            // Saving the window size after the actions must keep the changed action for Others and
            // leave MicomTool at its default.
            UpdateManagerOption.SaveAutoUpdateOption(actions);
            UpdateManagerOption.SaveUpdateManagerWindowSize(new Size(640, 480));

            UpdateManagerOption option = UpdateManagerOption.Load();
            Assert.Equal(AutoUpdateAction.DownloadAndNotify, option.AutoUpdate["Others"].Action);
            Assert.Equal(AutoUpdateAction.NotifyOnly, option.AutoUpdate["MicomTool"].Action);
            Assert.Equal(new Size(640, 480), option.UpdateManagerWindowSize);
        }
    }
}
