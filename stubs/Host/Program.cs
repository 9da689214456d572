// Stand-in for the editor program: starts the plug-in as the editor does and prints what happens.
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using NationalInstruments.DataTypes;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.Shell;

namespace Host
{
    public static class Program
    {
        public static int Main()
        {
            try
            {
                RunAsync().GetAwaiter().GetResult();
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return 1;
            }
        }

        private static async Task RunAsync()
        {
            var pages = HostCatalog.Types(typeof(IRunTimeServiceProvider).Assembly)
                .Where(t => t.GetCustomAttributes(typeof(ExportAttribute), false).Cast<ExportAttribute>().Any(e => e.ContractType == typeof(UserPreferencesPage)));
            Console.WriteLine("Preference pages (WPF, made by the preferences dialog): " + string.Join(", ", pages.Select(p => p.Name)));
            var host = HostCatalog.Compose();

            var aggregator = host.GetSharedExportedValue<IRunTimeServiceProviderAggregator>();
            Console.WriteLine("Run-time providers: " + string.Join(", ", aggregator.ServiceProviders.Select(p => p.Name)));
            var provider = host.ActiveRunTimeServiceProvider();
            Console.WriteLine($"Active provider: {provider.Name} ({provider.Status})");


            var reflector = host.ActiveSystemReflector();
            foreach (var node in reflector.GetNodesWithType(new[] { NITypes.Double, NITypes.Boolean, NITypes.String }))
            {
                node.TryGetCapability(out IExpectedMinimumCapability minimum);
                node.TryGetCapability(out IExpectedMaximumCapability maximum);
                Console.WriteLine($"Channel {node.Parent.Name}/{node.UserAlias}: {reflector.GetDataType(node.Name)}, units '{reflector.GetUnits(node.Name)}', range {minimum?.Value}..{maximum?.Value}, writable {reflector.IsWritable(node.Name)}");
            }

            provider.RegisterStatusListener(new StatusPrinter());
            await provider.StartAsync();
            await provider.ConnectAsync();
            Console.WriteLine($"Status: {provider.Status}");

            var tags = host.GetRunTimeService<ITagService>();
            Console.WriteLine($"EngineSpeed = {(await tags.GetTagValueAsync("EngineSpeed")).TagToDouble():F1} rpm");
            Action<ITagValue> onThrottle = value => Console.WriteLine($"Throttle changed: {value}");
            await tags.RegisterTagAsync("Throttle", onThrottle);
            await tags.SetTagValueAsync("Throttle", TagFactory.CreateTag(42.5));
            Console.WriteLine($"Throttle read back = {await tags.GetTagValueAsync("Throttle")}");
            await tags.UnregisterTagAsync("Throttle", onThrottle);
            try
            {
                await tags.SetTagValueAsync("EngineSpeed", TagFactory.CreateTag(1.0));
            }
            catch (InvalidOperationException e)
            {
                Console.WriteLine("Write refused: " + e.Message);
            }

            await provider.DisconnectAsync();
            await provider.ShutdownAsync();
            Console.WriteLine($"Status: {provider.Status}");
        }

        /// <summary>Prints the state changes of the data engine, where the editor would update its screens.</summary>
        private sealed class StatusPrinter : IDataEngineStateChangeObserver
        {
            public Task OnStartAsync() => Print("started");

            public Task OnConnectingAsync() => Print("connecting");

            public Task OnConnectedAsync() => Print("connected");

            public Task OnDisconnectingAsync() => Print("disconnecting");

            public Task OnDisconnectedAsync() => Print("disconnected");

            public Task OnShutdownAsync() => Print("shut down");

            private static Task Print(string state)
            {
                Console.WriteLine("  data engine " + state);
                return Task.CompletedTask;
            }
        }
    }
}
