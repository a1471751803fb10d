/*
 * Runs the catalog check as the program does and reads its outcome from the static Received and
 * FailedToReceive events. Receive subscribes to both events, starts the check, waits up to 30
 * seconds for either one, and unsubscribes in finally, so handlers never pile up on the static
 * events across tests. Each test starts from a reset installation where the product Tool is at
 * 1.5, then writes the catalog file that the check reads.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Messaging;
using CaltaTor.MicomTool.Update.Tests.Support;
using Xunit;

namespace CaltaTor.MicomTool.Update.Tests
{
    [Collection(TestInstallation.COLLECTION)]
    public class ReceivedUpdateEntityCollectionTests
    {
        /// <summary>
        /// Each entry holds when the installed Tool is older than its baseline. With Tool at 1.5,
        /// 1.5 &lt; 2.0 keeps TOOL-2.0 and 1.5 &lt; 1.0 drops TOOL-1.0.
        /// </summary>
        private const string CATALOG = @"<?xml version=""1.0""?>
<ArrayOfUpdateEntity xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">
  <UpdateEntity>
    <Id>TOOL-2.0</Id><Title>Tool 2.0</Title><Category>MicomTool</Category><Size>10</Size>
    <UpdateCondition xsi:type=""InstalledProductVersionCondition"">
      <ArithmeticComparisons>LessThan</ArithmeticComparisons>
      <TargetProductName>Tool</TargetProductName><BaselineVersionString>2.0</BaselineVersionString>
    </UpdateCondition>
  </UpdateEntity>
  <UpdateEntity>
    <Id>TOOL-1.0</Id><Title>Tool 1.0</Title><Category>MicomTool</Category><Size>10</Size>
    <UpdateCondition xsi:type=""InstalledProductVersionCondition"">
      <ArithmeticComparisons>LessThan</ArithmeticComparisons>
      <TargetProductName>Tool</TargetProductName><BaselineVersionString>1.0</BaselineVersionString>
    </UpdateCondition>
  </UpdateEntity>
</ArrayOfUpdateEntity>";

        public ReceivedUpdateEntityCollectionTests()
        {
            TestInstallation.Reset();
            TestInstallation.WriteProduct("Tool", "1.5");
        }

        [Fact]
        public void ReceiveKeepsTheEntriesWhoseConditionHoldsAndFlagsThemNewOnce()
        {
            File.WriteAllText(Path.Combine(TestInstallation.LocalData, "updateCollection2.xml"), CATALOG);

            // The first check marks the kept entry as new. A second check of the same catalog no
            // longer does, so what was received is remembered between checks.
            ReceivedUpdateEntityCollection first = Receive().Entities;
            Assert.Equal(new[] { "TOOL-2.0" }, first.Select(e => e.Id));
            Assert.True(first["TOOL-2.0"].IsNew);

            Assert.False(Receive().Entities["TOOL-2.0"].IsNew);
        }

        [Fact]
        public void ABrokenCatalogIsReportedAsAnError()
        {
            // The catalog stops in the middle of an element, so it cannot be read and the failure
            // carries the invalid-XML inline message.
            File.WriteAllText(Path.Combine(TestInstallation.LocalData, "updateCollection2.xml"), "<ArrayOfUpdateEntity><UpdateEntity>");

            var failure = Receive().Failure;
            Assert.Equal(LibraryMessage.GetInlineMessage(LibraryMessageNumbers.UpdateCheckInvalidXml), failure.InlineMessage);

            // A caller that listens for the catalog only is not ended by the error: the worker's
            // method runs on this thread, where an exception that it lets out fails the test.
            EventHandler<ReceivedUpdateEntityCollectionReceivedEventArgs> received = (s, e) => { };
            ReceivedUpdateEntityCollection.Received += received;
            try
            {
                typeof(ReceivedUpdateEntityCollection).GetMethod("receiveThread", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }
            finally
            {
                ReceivedUpdateEntityCollection.Received -= received;
            }
        }

        [Fact]
        public void AnInvalidInstalledVersionIsReportedAsAnError()
        {
            // A version string that is not a number cannot be compared with the baseline, so the
            // check fails with the invalid-product-version number as its prefix.
            TestInstallation.WriteProduct("Tool", "one");
            File.WriteAllText(Path.Combine(TestInstallation.LocalData, "updateCollection2.xml"), CATALOG);

            Assert.StartsWith(LibraryMessageNumbers.InvalidProductVersion + ":", Receive().Failure.InlineMessage);
        }

        /// <summary>
        /// Receives the catalog as the program does and waits for the outcome.
        /// </summary>
        internal static Outcome Receive()
        {
            // Either event ends the wait. Outcome keeps whichever event arrived, and the other
            // field stays null.
            var outcome = new Outcome();
            var done = new ManualResetEvent(false);
            EventHandler<ReceivedUpdateEntityCollectionReceivedEventArgs> received = (s, e) => { outcome.Entities = e.Entities; done.Set(); };
            EventHandler<ReceivedUpdateEntityCollectionFailedToReceiveEventArgs> failed = (s, e) => { outcome.Failure = e; done.Set(); };
            ReceivedUpdateEntityCollection.Received += received;
            ReceivedUpdateEntityCollection.FailedToReceive += failed;
            try
            {
                ReceivedUpdateEntityCollection.Receive();
                // A check that raises neither event within 30 seconds fails the test instead of
                // hanging it.
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
            }
            finally
            {
                ReceivedUpdateEntityCollection.Received -= received;
                ReceivedUpdateEntityCollection.FailedToReceive -= failed;
            }
            return outcome;
        }

        /// <summary>
        /// Entities is set when the check succeeds and Failure when it fails.
        /// </summary>
        internal class Outcome
        {
            public ReceivedUpdateEntityCollection Entities;
            public ReceivedUpdateEntityCollectionFailedToReceiveEventArgs Failure;
        }
    }
}
