/*
 * Tests how the runtime service provider aggregator picks an active provider and hands out its
 * services. It also tests how status listeners move to a newly chosen provider and are told about
 * connection changes. SecondProvider is added to the catalog so that a second provider exists to
 * switch to, and Listener records each notice it receives.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Host;
using NationalInstruments.Hmi.Core.Services;
using Xunit;

namespace NationalInstruments.Hmi.Core.Tests
{
    public class RunTimeProviderTests
    {
        [Fact]
        public void FirstExportedProviderIsActiveAndServesItsServices()
        {
            var host = HostCatalog.Compose();

            // With only the catalog's own providers, the active one is expected to be
            // SimulatedRunTimeServiceProvider.
            var provider = host.ActiveRunTimeServiceProvider();

            Assert.IsType<SimulatedRunTimeServiceProvider>(provider);
            // GetRunTimeService returns the instance held in the active provider's Services.
            Assert.Same(provider.Services.OfType<ITagService>().Single(), host.GetRunTimeService<ITagService>());
            // One object serves both the stream and power spectrum interfaces.
            Assert.Same(host.GetRunTimeService<IStreamService>(), host.GetRunTimeService<IPowerSpectrumService>());
            // A service type that no provider serves yields null.
            Assert.Null(host.GetRunTimeService<IUnservedService>());
        }

        /// <summary>A service that no provider serves.</summary>
        public interface IUnservedService : IRunTimeService
        {
        }

        [Fact]
        public void ChoosingAnotherProviderMovesTheStatusListeners()
        {
            // Passing the extra type adds SecondProvider to the composed catalog.
            var host = HostCatalog.Compose(typeof(SecondProvider));
            var aggregator = host.GetSharedExportedValue<IRunTimeServiceProviderAggregator>();
            var first = aggregator.ActiveProvider;
            var second = aggregator.ServiceProviders.Single(p => p != first);
            var listener = new Listener();
            first.RegisterStatusListener(listener);

            aggregator.UpdateActiveProvider(second);
            // Choosing the same provider again must not add the listener twice. The listener list
            // holds exactly one entry afterwards, and the first provider's list is empty.
            aggregator.UpdateActiveProvider(second);

            Assert.Same(second, aggregator.ActiveProvider);
            Assert.Equal(new[] { listener }, second.ActiveStatusListeners);
            Assert.Empty(first.ActiveStatusListeners);
        }

        [Fact]
        public async Task ConnectingTellsTheListeners()
        {
            var provider = HostCatalog.Compose().ActiveRunTimeServiceProvider();
            var listener = new Listener();
            provider.RegisterStatusListener(listener);

            await provider.ConnectAsync();
            // The listener is unregistered before the disconnect, so it records only "connecting"
            // and "connected".
            provider.UnregisterStatusListener(listener);
            await provider.DisconnectAsync();

            Assert.Equal(RunTimeProviderStatus.Disconnected, provider.Status);
            Assert.Equal(new[] { "connecting", "connected" }, listener.Notices);
        }

        /// <summary>
        /// The export makes this provider discoverable to the aggregator.
        /// </summary>
        [Export(typeof(IRunTimeServiceProvider))]
        public class SecondProvider : BaseRunTimeServiceProvider
        {
            public override System.Guid UniqueId { get; } = System.Guid.NewGuid();

            public override string Name => "Second";
        }

        /// <summary>
        /// Records the name of every notification, in the order received.
        /// </summary>
        private sealed class Listener : IDataEngineStateChangeObserver
        {
            public List<string> Notices { get; } = new List<string>();

            public Task OnConnectingAsync() => Note("connecting");

            public Task OnConnectedAsync() => Note("connected");

            public Task OnDisconnectingAsync() => Note("disconnecting");

            public Task OnDisconnectedAsync() => Note("disconnected");

            public Task OnStartAsync() => Note("start");

            public Task OnShutdownAsync() => Note("shutdown");

            private Task Note(string notice)
            {
                Notices.Add(notice);
                return Task.CompletedTask;
            }
        }
    }
}
