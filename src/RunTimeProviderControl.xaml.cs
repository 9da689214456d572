/*
 * Hosts a provider picker whose selection switches the active run-time service provider through
 * the shared IRunTimeServiceProviderAggregator taken from the composition host; the combo box and
 * status text are exposed so a preferences page can fill or hide them.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using NationalInstruments.Composition;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Hmi.Core.Services;

namespace NationalInstruments.Hmi.Core
{
    /// <summary>
    /// Interaction logic for RunTimeProviderControl.xaml
    /// </summary>
    public partial class RunTimeProviderControl
    {
        readonly ICompositionHost _host;

        public RunTimeProviderControl(ICompositionHost host)
        {
            _host = host;
            InitializeComponent();
        }

        public ComboBox ProviderMenuComboBox => ProviderMenu;

        public TextBlock StatusTextBlock => StatusText;
        
        private void ProviderMenu_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            StatusText.Text = ProviderMenu.SelectedValue.ToString();
            // The provider is chosen by SelectedIndex into ServiceProviders, so the combo items
            // must be added in the same order that collection enumerates.
            _host.GetSharedExportedValue<IRunTimeServiceProviderAggregator>().UpdateActiveProvider(_host.GetSharedExportedValue<IRunTimeServiceProviderAggregator>().ServiceProviders.ElementAt(ProviderMenu.SelectedIndex));
            
            // prevent parent preferences page from toggling isdirty
            e.Handled = true;
        }
    }
}
