/*
 * Checks channel capabilities served by the active system reflector, and the rename helper that
 * passes alias renames to its subscribers. A subscriber receives a rename only when its watched
 * aliases include the old name or it watches all aliases. Renames are dropped while the project is
 * not rooted. It also checks the node names kept by NodesChangedBatchedEventArgs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Host;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.Shell;
using Xunit;

namespace NationalInstruments.Hmi.Core.Tests
{
    public class SystemReflectionTests
    {
        [Fact]
        public void ActiveReflectorServesChannelCapabilities()
        {
            var reflector = HostCatalog.Compose().ActiveSystemReflector();

            // EngineSpeed has a units capability with the value "rpm".
            Assert.True(reflector.GetNode("EngineSpeed").TryGetCapability(out IUnitsCapability units));
            Assert.Equal("rpm", units.Value);
            Assert.True(reflector.GetNode("Throttle").TryGetCapability<IValueCapability<double>>(out var firstValue));
            Assert.Equal(0.0, firstValue.Value);
            // DoorOpen has no sample-rate capability.
            Assert.False(reflector.GetNode("DoorOpen").TryGetCapability(out ISampleRateCapability _));
            // An unknown channel yields false and leaves the out value null.
            Assert.False(reflector.GetNode("NoSuchChannel").TryGetCapability(out IUnitsCapability none));
            Assert.Null(none);
        }

        [Fact]
        public async Task RenameReachesTheSubscribersThatWatchTheAlias()
        {
            var host = HostCatalog.Compose();
            var renames = host.GetSharedExportedValue<IRenameHelper>();
            var watchesOld = new Subscriber("Speed");
            var watchesOther = new Subscriber("Torque");
            // A null watched list means the subscriber watches all aliases.
            var watchesAll = new Subscriber(null);
            var unsubscribed = new Subscriber("Speed");
            foreach (var subscriber in new[] { watchesOld, watchesOther, watchesAll, unsubscribed })
            {
                renames.SubscribeToRenames(subscriber);
            }

            // Unsubscribed before the rename, so this subscriber receives nothing.
            renames.UnsubscribeFromRenames(unsubscribed);
            await renames.UserAliasRenamedAsync(host, "Speed", "EngineSpeed");

            Assert.Equal(new[] { "Speed>EngineSpeed" }, watchesOld.Renames);
            Assert.Empty(watchesOther.Renames);
            Assert.Equal(new[] { "Speed>EngineSpeed" }, watchesAll.Renames);
            Assert.Empty(unsubscribed.Renames);
        }

        [Fact]
        public async Task RenameIsIgnoredWhileTheProjectIsNotRooted()
        {
            var host = HostCatalog.Compose();
            ((DocumentManager)host.GetSharedExportedValue<IDocumentManager>()).ActiveProject.IsRooted = false;
            // With the project unrooted, the rename reaches no subscriber, not even one that
            // watches all aliases.
            var renames = host.GetSharedExportedValue<IRenameHelper>();
            var subscriber = new Subscriber(null);
            renames.SubscribeToRenames(subscriber);

            await renames.UserAliasRenamedAsync(host, "Speed", "EngineSpeed");

            Assert.Empty(subscriber.Renames);
        }

        [Fact]
        public void ChangedNodeNamesLeaveOutUnscaledChannels()
        {
            // Names ending in "_Unscaled" are left out of NodeNames.
            var args = new NodesChangedBatchedEventArgs(new[] { "Speed", "Speed_Unscaled" }, NodeChangedAction.Add);

            Assert.Equal(new[] { "Speed" }, args.NodeNames);
            // The two-name constructor produces a Rename action.
            Assert.Equal(NodeChangedAction.Rename, new NodesChangedBatchedEventArgs("Old", "New").Action);
        }

        private sealed class Subscriber : IRenameSubscriber
        {
            private readonly IList<string> _watched;

            public Subscriber(string watched)
            {
                // Null is kept as null rather than wrapped in a list, so GetWatchedAliasesAsync
                // reports that the subscriber watches all aliases.
                _watched = watched == null ? null : new List<string> { watched };
            }

            public List<string> Renames { get; } = new List<string>();

            public Task<IList<string>> GetWatchedAliasesAsync() => Task.FromResult(_watched);

            public Task AliasRenamedAsync(string oldAlias, string newAlias)
            {
                Renames.Add(oldAlias + ">" + newAlias);
                return Task.CompletedTask;
            }
        }
    }
}
