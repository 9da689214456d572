// Stand-in for the editor program: opens a screen file as a document and plays the part of the WPF render loop for it.
using System;
using System.IO;
using System.Threading.Tasks;
using NationalInstruments.Composition;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Envoys;

namespace Host
{
    /// <summary>An open screen: its model, loaded from a file, and the envoy that serves its envoy services.</summary>
    public sealed class ScreenDocument
    {
        private ScreenDocument(BaseScreenModel screen, Envoy envoy)
        {
            Screen = screen;
            Envoy = envoy;
        }

        public BaseScreenModel Screen { get; }

        public Envoy Envoy { get; }

        /// <summary>
        /// Loads the screen, attaches the envoy services and initializes the screen. Initializing starts the screen's
        /// collators, which ask WPF for the application and for render notices; Mono has no WPF, so there the collators
        /// stay made but not started, and the host registers the screen with the active provider as the rest of the
        /// initialization does. <see cref="RenderAsync"/> then runs the collators as WPF's render loop and timers would.
        /// </summary>
        public static async Task<ScreenDocument> OpenAsync(string path, ICompositionHost host)
        {
            var screen = (BaseScreenModel)ScreenLoader.Load(path, host, typeof(ScreenModel).Assembly, typeof(BaseScreenModel).Assembly, typeof(Element).Assembly);
            var envoy = new Envoy(host);
            envoy.AttachServices();
            envoy.Load(screen);
            host.GetSharedExportedValue<IDocumentManager>().ActiveProject.ActiveTargetEnvoy.Envoys.Add(envoy);
            try
            {
                await screen.InitializeScreenAsync();
            }
            catch (FileNotFoundException e) when (e.FileName.StartsWith("Presentation", StringComparison.Ordinal))
            {
                var provider = host.ActiveRunTimeServiceProvider();
                if (provider.Status == RunTimeProviderStatus.Connected)
                {
                    await screen.OnConnectingAsync();
                    await screen.OnConnectedAsync();
                }

                provider.RegisterStatusListener(screen);
            }

            return new ScreenDocument(screen, envoy);
        }

        /// <summary>Lets time pass in steps of 300 ms; at each step the screen's collators run their pending changes.</summary>
        public async Task RenderAsync(int cycles)
        {
            for (int i = 0; i < cycles; i++)
            {
                await Task.Delay(300);
                Screen.ToGatewayActionCollator.ProcessPendingDataChanges(false);
                Screen.FromGatewayActionCollator.ProcessPendingDataChanges(true);
                Screen.FromGatewayBackgroundPriorityActionCollator.ProcessPendingDataChanges(true);
            }
        }

        public async Task CloseAsync()
        {
            var provider = Screen.Host.ActiveRunTimeServiceProvider();
            if (provider.Status == RunTimeProviderStatus.Connected)
            {
                await Screen.DisconnectingControlsFromProviderAsync(Screen.ProviderObserverModels);
                await Screen.DisconnectControlsFromProviderAsync(Screen.ProviderObserverModels);
            }

            provider.UnregisterStatusListener(Screen);
            Screen.Host.GetSharedExportedValue<IDocumentManager>().ActiveProject.ActiveTargetEnvoy.Envoys.Remove(Envoy);
            Envoy.Close();
        }
    }
}
