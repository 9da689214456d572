/*
 * Exported to MEF as a user preferences page, it builds one RunTimeProviderControl and fills it
 * from the shared aggregator while it is being constructed. Provider choices are offered only
 * while the active provider reports Disconnected; otherwise the menu is collapsed and a message is
 * shown instead.
 */
using NationalInstruments.Composition;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Core;
using NationalInstruments.Shell;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace NationalInstruments.Hmi.Core
{
    [Export(typeof(UserPreferencesPage))]
    public class RunTimeProviderPreferencesPage : UserPreferencesPage
    {
        readonly RunTimeProviderControl _visual;

        /// <summary>
        /// Always returns the single control created in the constructor.
        /// </summary>
        public override PlatformVisual Visual
        {
            get
            {
                return _visual;
            }
        }
        
        [ImportingConstructor]
        public RunTimeProviderPreferencesPage(ICompositionHost host)
        {
            // initialize the visual
            _visual = new RunTimeProviderControl(host);
            
            // the provider can only be changed while the active provider is disconnected
            if (host.GetSharedExportedValue<IRunTimeServiceProviderAggregator>().ActiveProvider.Status == RunTimeProviderStatus.Disconnected)
            {

                _visual.ProviderMenuComboBox.Text = host.GetSharedExportedValue<IRunTimeServiceProviderAggregator>().ActiveProvider.Name;
                // Names are added in ServiceProviders enumeration order, which the control's
                // selection handler relies on to map a selected index back to a provider.
                foreach (var provider in host.GetSharedExportedValue<IRunTimeServiceProviderAggregator>().ServiceProviders)
                {
                    _visual.ProviderMenuComboBox.Items.Add(provider.Name);
                }
            }
            else
            {
                // With the menu collapsed no selection change can reach UpdateActiveProvider while
                // a provider is connected.
                _visual.ProviderMenuComboBox.Visibility = Visibility.Collapsed;
                _visual.StatusTextBlock.Text = "A provider is currently connected, disconnect before changing provider!";
                
            }
        }
    }
}
