// Stand-in for the editor program: the concrete screen model that the editor supplies for the plug-in's abstract one.
using System;
using System.IO;
using System.Threading.Tasks;
using NationalInstruments.Hmi.Core;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.SourceModel;

namespace Host
{
    /// <summary>The screen document's model: the plug-in's screen with nothing added.</summary>
    public class ScreenModel : BaseScreenModel
    {
        private const string ElementName = "Screen";

        [XmlParserFactoryMethod(ElementName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static ScreenModel Create(IElementCreateInfo info)
        {
            var screen = new ScreenModel();
            screen.Initialize(info);
            return screen;
        }

        /// <summary>The initialization or close that the document started last without awaiting it; the host awaits it.</summary>
        public Task Pending { get; private set; } = Task.CompletedTask;

        /// <summary>
        /// Initializes the screen as the plug-in does. That starts the screen's collators, which ask WPF for the
        /// application and for render notices; Mono has no WPF, so there the collators stay made but not started, and the
        /// screen connects its controls and listens to the active provider as the rest of the initialization does.
        /// </summary>
        public override Task InitializeScreenAsync() => Pending = InitializeWithoutWpfAsync();

        /// <summary>Closes the screen as the plug-in does; without WPF its collators were not started, so the screen only stops listening.</summary>
        public override Task FinalizeCloseAsync() => Pending = FinalizeCloseWithoutWpfAsync();

        private async Task InitializeWithoutWpfAsync()
        {
            try
            {
                await base.InitializeScreenAsync();
            }
            catch (FileNotFoundException e) when (e.FileName.StartsWith("Presentation", StringComparison.Ordinal))
            {
                var provider = Host.ActiveRunTimeServiceProvider();
                if (provider.Status == RunTimeProviderStatus.Connected)
                {
                    await OnConnectingAsync();
                    await OnConnectedAsync();
                }

                provider.RegisterStatusListener(this);
            }
        }

        private async Task FinalizeCloseWithoutWpfAsync()
        {
            try
            {
                await base.FinalizeCloseAsync();
            }
            catch (FileNotFoundException e) when (e.FileName.StartsWith("Presentation", StringComparison.Ordinal))
            {
                Host.ActiveRunTimeServiceProvider().UnregisterStatusListener(this);
            }
        }
    }
}
