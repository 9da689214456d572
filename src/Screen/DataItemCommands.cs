/*
 * Builds one shared shell command that flashes the configuration pane for the current selection.
 * The command is enabled only while the host's shared EditOperateHelper reports EditMode. The
 * static constructor runs once, so every consumer of PropertiesCommand gets the same instance. Its
 * two private handlers receive the parameter, selection, host and edit site, but each reads only
 * the host or the site.
 */
using System.Collections.Generic;
using System.Windows;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.SourceModel;
using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core.Screen
{
    /// <summary>
    /// DataItemCommands defines shell-level data socket commands used in hmi controls.
    /// </summary>
    public static class DataItemCommands
    {
        /// <summary>
        /// PropertiesCommand defines the command to show the configuration pane for a single selected screen item.
        /// </summary>
        public static readonly ICommandEx PropertiesCommand;

        static DataItemCommands()
        {
            // The execute handler comes first and the can-execute check second. The UniqueId
            // string is the command's fixed identity.
            PropertiesCommand = new ShellSelectionRelayCommand(ShowConfigurationPaneWindow, CanShowConfigurationPane)
            {
                LabelTitle = LocalizedStrings.DataItemCommands_PropertiesCommand_LabelTitle,
                UniqueId = "NI.ControlCommands:ShowProperties",
                Weight = 0.9,
            };
        }

        private static bool CanShowConfigurationPane(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            // Availability ignores the parameter and the selection. The command stays disabled
            // whenever EditMode is false, whatever is selected.
            return host.GetSharedExportedValue<EditOperateHelper>().EditMode;
        }

        private static void ShowConfigurationPaneWindow(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            DocumentCommands.FlashSelectionConfigurationPaneWindow(site);
        }
    }
}
