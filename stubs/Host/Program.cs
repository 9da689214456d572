// Stand-in for the editor program: starts the plug-in as the editor does and prints what happens.
using System;
using System.IO;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using NationalInstruments.DataTypes;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.Composition;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Envoys;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                RunAsync(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.screen")).GetAwaiter().GetResult();
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return 1;
            }
        }

        private static async Task RunAsync(string screenPath)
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
            // The callback only prints each value it gets; it is unregistered below, once the
            // written value has been read back.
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

            await RunScreenAsync(host, provider, screenPath);

            await provider.DisconnectAsync();
            await provider.ShutdownAsync();
            Console.WriteLine($"Status: {provider.Status}");
        }

        /// <summary>
        /// Opens a screen file as the editor opens a document: loads its model, attaches the envoy services, initializes the
        /// screen. Then it lets the screen's collators run a few update cycles while connected, prints what each control
        /// shows, and writes a value through a control.
        /// </summary>
        private static async Task RunScreenAsync(CompositionHost host, IRunTimeServiceProvider provider, string screenPath)
        {
            // Disconnected while the screen opens and its rings are refilled, then connected again
            // so that rendering runs with live values.
            await provider.DisconnectAsync();
            var document = await ScreenDocument.OpenAsync(screenPath, host);
            var screen = document.Screen;
            var surface = screen.ScreenSurface;
            Console.WriteLine($"Screen {Path.GetFileName(screenPath)} opened as a document: {surface.Components.Count()} controls, surface {surface.Width} x {surface.Height}, background {surface.BackgroundColor}, image '{surface.ImagePath}'");

            // Picking each ring's channel again, as the user does in the editor, fills the ring from the channel.
            foreach (var ringChannel in screen.ScreenSurface.Components.OfType<ChannelRingSelectorModel>().Select(r => r.QueryService<IChannelBoundModel>().First()))
            {
                ringChannel.Channel = ringChannel.Channel;
            }

            await provider.ConnectAsync();
            await document.RenderAsync(3);
            foreach (var control in screen.ScreenSurface.Components.OfType<UIModel>())
            {
                var channelControl = control.QueryService<IChannelControlModel>().FirstOrDefault();
                var shown = channelControl?.ChannelValue is Array array ? "[" + string.Join(", ", array.Cast<object>().Select(v => $"{v:F1}")) + "]" : $"{channelControl?.ChannelValue}";
                var extra = control is ChannelRingSelectorModel ring ? " items: " + string.Join("/", ring.SelectorInfos.Select(i => i.DisplayValue)) : string.Empty;
                var range = control is NumericControlModel numeric ? $" range {numeric.Minimum}..{numeric.Maximum}" : string.Empty;
                Console.WriteLine($"  {control.XmlElementName.LocalName} '{control.ToPanelControl().Label?.Text}' on {channelControl?.Channel}: {shown}{range}{extra}");
            }

            // The editor asks the view-model providers it composes for each control's view model; the plug-in's view models
            // name WPF types, so here their types do not load.
            var designer = new DesignerEditControlViewModel { Host = host };
            foreach (var control in screen.ScreenSurface.Components.OfType<UIModel>())
            {
                string viewModel;
                try
                {
                    viewModel = designer.FindOrCreateViewModelForModel(null, control)?.GetType().Name ?? "none";
                }
                catch (TypeLoadException e)
                {
                    viewModel = $"{e.TypeName} (needs WPF)";
                }
                Console.WriteLine($"  view model of {control.XmlElementName.LocalName}: {viewModel}");
            }

            var sliderModel = screen.ScreenSurface.Components.OfType<ChannelSliderModel>().FirstOrDefault();
            if (sliderModel != null)
            {
                var slider = sliderModel.QueryService<IChannelControlModel>().First();
                var written = (Convert.ToDouble(sliderModel.Minimum) + Convert.ToDouble(sliderModel.Maximum)) / 2;
                slider.SetChannelValue(written);
                await document.RenderAsync(2);
                Console.WriteLine($"Slider wrote {written} to {slider.Channel}; the channel holds {(await host.GetRunTimeService<ITagService>().GetTagValueAsync(slider.Channel)).TagToDouble()}");
            }

            foreach (var message in screen.MessageScope.AllMessages)
            {
                Console.WriteLine($"  message: {message.Message.Severity} {message.Message.Category}: {message.Message.FormattedText}");
            }

            SwitchEditOperate(host, document);
            await document.CloseAsync();
        }

        /// <summary>
        /// Locks and unlocks the screens as the editor's lock toggle does (its command holds WPF images, so it does not load
        /// here): flips the shared edit mode and tells the active document of the new mode.
        /// </summary>
        private static void SwitchEditOperate(CompositionHost host, ScreenDocument document)
        {
            var modes = host.GetSharedExportedValue<EditOperateHelper>();
            // A new edit site that holds only this document, where the editor passes its own site
            // with its active document.
            var site = new DocumentEditSite { ActiveDocument = document };
            modes.PropertyChanged += (sender, e) => Console.Write($"[{e.PropertyName} changed] ");
            Console.WriteLine($"Edit mode {modes.EditMode}, document operating {document.IsOperating}");
            modes.EditMode = false;
            document.OnOperateMode(site);
            Console.WriteLine($"Locked: edit mode {modes.EditMode}, document operating {document.IsOperating}");
            modes.EditMode = true;
            document.OnEditMode(site);
            Console.WriteLine($"Unlocked: edit mode {modes.EditMode}, document operating {document.IsOperating}");
            modes.AllowEditMode = false;
            Console.WriteLine($"Edit mode not allowed: edit mode {modes.EditMode}");
            modes.AllowEditMode = true;
            Console.WriteLine($"Edit mode allowed again: edit mode {modes.EditMode}");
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
