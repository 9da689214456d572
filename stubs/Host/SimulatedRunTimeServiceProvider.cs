// Stand-in for the real-time system that the editor hands in: simulated in memory.
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using NationalInstruments.Hmi.Core.Services;

namespace Host
{
    /// <summary>A simulated real-time system: its connection state, and channel values computed from time or from what was written.</summary>
    [Export(typeof(IRunTimeServiceProvider))]
    public class SimulatedRunTimeServiceProvider : BaseRunTimeServiceProvider
    {
        public SimulatedRunTimeServiceProvider()
        {
            var tags = new SimulatedTagService(this);
            ServicesToModify.Add(tags);
            ServicesToModify.Add(new SimulatedStreamServices(tags));
        }

        public override Guid UniqueId { get; } = new Guid("5f1c9a52-3d0e-4f4b-9a57-0b6f3c2e7d11");

        public override string Name => "Simulated real-time system";

        public override Task StartAsync() => NotifyAsync(Status, o => o.OnStartAsync());

        /// <summary>The status reads connected from the connected notice until the disconnecting notices are handled.</summary>
        public override async Task ConnectAsync()
        {
            await NotifyAsync(Status, o => o.OnConnectingAsync());
            await NotifyAsync(RunTimeProviderStatus.Connected, o => o.OnConnectedAsync());
        }

        public override async Task DisconnectAsync()
        {
            await NotifyAsync(Status, o => o.OnDisconnectingAsync());
            await NotifyAsync(RunTimeProviderStatus.Disconnected, o => o.OnDisconnectedAsync());
        }

        public override Task ShutdownAsync() => NotifyAsync(Status, o => o.OnShutdownAsync());

        private async Task NotifyAsync(RunTimeProviderStatus status, Func<IDataEngineStateChangeObserver, Task> notice)
        {
            Status = status;
            foreach (var listener in RegisteredDataEngineStateChangeObservers)
            {
                await notice(listener);
            }
        }
    }
}
