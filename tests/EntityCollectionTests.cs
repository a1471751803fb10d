/*
 * Checks the collections the program saves between runs: device filter history, hidden updates,
 * last results and update history. It also checks Serializer under a concurrent writer and the
 * rules that decide which update may be installed next. Most tests Save and then read back with a
 * fresh Load, so what they assert is what survived the file. The constructor resets the
 * installation so that every Load starts empty.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Messaging;
using CaltaTor.MicomTool.Update.Tests.Support;
using Xunit;

namespace CaltaTor.MicomTool.Update.Tests
{
    /// <summary>
    /// The collections that the program keeps between runs.
    /// </summary>
    [Collection(TestInstallation.COLLECTION)]
    public class EntityCollectionTests
    {
        public EntityCollectionTests()
        {
            TestInstallation.Reset();
        }

        [Fact]
        public void TheDeviceFilterHistoryKeepsTheFiveNewestFilters()
        {
            AvailableDeviceFilterCollection filters = AvailableDeviceFilterCollection.Load();
            // Six named filters are added, MC1 with A1 through MC6 with A6, followed by one empty
            // filter.
            for (int i = 1; i <= 6; i++)
            {
                filters.Add(new DeviceFilter { MicrocontrollerName = "MC" + i, Nickname = "A" + i });
            }
            filters.Add(new DeviceFilter());
            filters.Save();

            AvailableDeviceFilterCollection loaded = AvailableDeviceFilterCollection.Load();
            // Only the five newest survive, newest first and named "MCn, An": MC1 drops out, and
            // the empty filter added last is not among them.
            Assert.Equal(new[] { "MC6, A6", "MC5, A5", "MC4, A4", "MC3, A3", "MC2, A2" }, loaded.Names);
            // A new instance is looked up, so this holds only because DeviceFilter equality
            // compares fields.
            Assert.Contains(new DeviceFilter { MicrocontrollerName = "MC4", Nickname = "A4" }, loaded);
            Assert.Equal("A3", loaded["MC3, A3"].Nickname);
        }

        [Fact]
        public void ADeviceFilterRelatesToDevicesThatShareItsFields()
        {
            var device = new DeviceFilter { MicrocontrollerName = "MC100", Nickname = "A13" };
            // A field set on both filters must match; the nickname A13 matches, and fields unset
            // on the other side do not count against it.
            Assert.True(device.HasRelation(new DeviceFilter { Nickname = "A13" }));
            // A different nickname breaks the relation, even though the product name is not set on
            // the device at all.
            Assert.False(device.HasRelation(new DeviceFilter { Nickname = "A14", ProductName = "Board" }));
            // An empty filter relates to any device.
            Assert.True(new DeviceFilter().HasRelation(new DeviceFilter { Nickname = "A14" }));

            var update = new UpdateEntity();
            update.RelatedDevices.Add(new DeviceFilter { Nickname = "A14" });
            update.RelatedDevices.Add(new DeviceFilter { MicrocontrollerName = "MC100" });
            // An update relates to a device when any one of its related devices does; the MC100
            // entry matches here, while MC104 matches neither entry.
            Assert.True(update.HasRelation(device));
            Assert.False(update.HasRelation(new DeviceFilter { MicrocontrollerName = "MC104" }));
        }

        [Fact]
        public void HiddenUpdatesAndTheLastResultAreKept()
        {
            HiddenUpdateEntityCollection hidden = HiddenUpdateEntityCollection.Load();
            hidden.Add(new UpdateEntity { Id = "A", Title = "Update A" });
            hidden.Save();
            Assert.Equal("Update A", HiddenUpdateEntityCollection.Load()["A"].Title);

            LastExecutedUpdateEntityCollection last = LastExecutedUpdateEntityCollection.Load();
            last.Add(new UpdateEntity { Id = "TOOL", InstallState = ExecutionState.Succeed });
            last.Add(new UpdateEntity { Id = "DEVICE", InstallState = ExecutionState.Suspended });
            last.Save();
            // Only the entry saved as Suspended is reported as a suspended installation.
            Assert.Equal(new[] { "DEVICE" }, LastExecutedUpdateEntityCollection.Load().SuspendedInstallation.Select(e => e.Id));

            UpdateHistoryCollection history = UpdateHistoryCollection.Load();
            // The same entry is added twice and both records are saved, so the history does not
            // merge entries by id.
            history.Add(last["TOOL"]);
            history.Add(last["TOOL"]);
            history.Save();
            Assert.Equal(2, UpdateHistoryCollection.Load().Count);
        }

        [Fact]
        public void ALoadWhileASaveWritesTheFileReadsItWhole()
        {
            string path = Path.Combine(TestInstallation.CommonData, "Ids.xml");
            // 20000 ids make the file big enough for a save to take a while.
            var ids = new Collection<string>(Enumerable.Range(0, 20000).Select(i => "ID-" + i).ToList());
            Serializer.Save(path, ids);
            // The writer saves the same content 30 times while the loop keeps loading, and every
            // load must return all 20000 ids, so a save must never leave a partly written file for
            // a reader.
            Task writer = Task.Run(() => { for (int i = 0; i < 30; i++) Serializer.Save(path, ids); });
            while (!writer.IsCompleted)
            {
                Assert.Equal(ids.Count, ((Collection<string>)Serializer.Load(path, typeof(Collection<string>))).Count);
            }
            // Wait rethrows any exception from the writer.
            writer.Wait();
        }

        [Fact]
        public void AnUpdateIsNotInstalledWhenOneThatGoesWithItFailedToDownload()
        {
            var executing = new ExecutingUpdateEntityCollection();
            var app = new UpdateEntity { Id = "APP", DownloadState = ExecutionState.Succeed, InstallState = ExecutionState.Waiting };
            // APP can be installed only together with LIB; here the entry LIB-1 is the one that
            // satisfies that condition.
            app.ConcurrentConditions.Add("LIB");
            executing.Add(app);
            executing.Add(new UpdateEntity { Id = "LIB-1", DownloadState = ExecutionState.Failed, InstallState = ExecutionState.Waiting });
            // Reading NextInstall changes state: it returns nothing and also marks APP Aborted
            // with the related-download message, because LIB-1 failed to download.
            Assert.Null(executing.NextInstall);
            Assert.Equal(ExecutionState.Aborted, app.InstallState);
            Assert.Equal(LibraryMessage.GetInlineMessage(LibraryMessageNumbers.InstallFailedToDownloadRelatedUpdates), app.InlineMessage);
        }

        [Fact]
        public void TheUpdateManagersOwnUpdateWaitsForItsPreconditions()
        {
            var last = new LastExecutedUpdateEntityCollection();
            var manager = new UpdateEntity { Id = "UM", ToolName = "UpdateManager", InstallState = ExecutionState.Suspended };
            // The manager's own update needs LIB first; both LIB-1 and LIB-2 count toward it.
            manager.Preconditions.Add("LIB");
            last.Add(manager);
            last.Add(new UpdateEntity { Id = "LIB-1", InstallState = ExecutionState.Succeed });
            last.Add(new UpdateEntity { Id = "LIB-2", InstallState = ExecutionState.Suspended });
            // LIB-2 is still suspended, so the manager's update is not offered even though LIB-1
            // succeeded.
            Assert.Null(last.SuspendedUpdateManagerInstallation);

            last["LIB-2"].InstallState = ExecutionState.Succeed;
            // Once every LIB entry has succeeded, the suspended manager update is returned as the
            // same instance.
            Assert.Same(manager, last.SuspendedUpdateManagerInstallation);
        }
    }
}
