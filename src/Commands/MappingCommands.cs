/*
 * Declares the data source and label binding commands for selected HMI controls and graphs. The
 * three data source commands have no execute action. Their can-execute callbacks only fill the
 * command's text parameter with the channel mapped to the selection, and they always return true.
 * For XY graphs the first plot is read as the X source and any later plots as Y sources. The two
 * group commands carry only a label and id for dropdowns. The label command is a checkbox whose
 * checked state comes from the first channel-bound model and whose action flips the flag on the
 * selected elements.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using NationalInstruments.Composition;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Rdt;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Controls;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Controls.ViewModels;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using NationalInstruments.SourceModel.SourcePersistence;
using NationalInstruments.Variable.UI.Dialogs;

namespace NationalInstruments.Hmi.Core.Commands
{
    /// <summary>
    /// Defines Commands for data source display and label binding of selected controls.
    /// </summary>
    public static class MappingCommands
    {
        #region Commands

        /// <summary>
        /// Defines SetDataSource command for selected items.
        /// </summary>
        public static readonly ISelectionCommand SetDataSourceCommand = new ShellSelectionRelayCommand(null, CanSetDataSource)
        {
            UniqueId = "NI.ControlCommands:SetDataSourceCommand",
            LabelTitle = LocalizedStrings.DataSource
        };

        /// <summary>
        /// Defines SetXDataSource command for selected XYGraphModels.
        /// </summary>
        public static readonly ISelectionCommand SetXDataSourceCommand = new ShellSelectionRelayCommand(null, CanSetXDataSource)
        {
            UniqueId = "NI.ControlCommands:SetXDataSourceCommand",
            LabelTitle = LocalizedStrings.DataSource
        };

        /// <summary>
        /// Defines SetYDataSource command for selected XYGraphModels.
        /// </summary>
        public static readonly ISelectionCommand SetYDataSourceCommand = new ShellSelectionRelayCommand(null, CanSetYDataSource)
        {
            UniqueId = "NI.ControlCommands:SetYDataSourceCommand",
            LabelTitle = LocalizedStrings.DataSource
        };

        /// <summary>
        /// Command that is used to obtain the content of the Channel group dropdown button
        /// </summary>
        public static readonly ICommandEx ChannelGroupCommand = new ShellSelectionRelayCommand()
        {
            LabelTitle = LocalizedStrings.MappingCommands_ChannelGroupCommand_LabelTitle,
            UniqueId = "NI.ControlCommands:ChannelGroupCommand",
            Weight = 0.101
        };

        /// <summary>
        /// Command that is used to obtain the content of the Data Sources items group dropdown button
        /// </summary>
        public static readonly ICommandEx DataSourcesGroupCommand = new ShellSelectionRelayCommand()
        {
            LabelTitle = LocalizedStrings.MappingCommands_DataSourcesGroupCommand_LabelTitle,
            UniqueId = "NI.ControlCommands:DataSourcesGroupCommand",
            Weight = 0.101
        };

        /// <summary>
        /// Command that toggles label bound to channel property value.
        /// </summary>
        public static readonly ISelectionCommand ChannelLabelCommand = new ShellSelectionRelayCommand(ChangeBindChannelName, CanChangeBindChannelName)
        {
            LabelTitle = LocalizedStrings.MappingCommands_ChannelLabelCommand_Label,
            UniqueId = "NI.ControlCommands:BindLabelCommand",
            UIType = "checkBox",
            Weight = 2
        };

        #endregion Commands

        #region Command logic

        private static bool CanSetDataSource(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            var textParameter = (ITextCommandParameter)parameter;
            // A channel-bound control takes precedence over graphs, so a selection holding both
            // shows the control's channel.
            var channelBoundModel = selection.GetFirstChannelBoundModel();
            if (channelBoundModel != null)
            {
                textParameter.Text = channelBoundModel.Channel;
                return true;
            }
            // Only the first selected graph is examined.
            var plot = ShellCommandHelpers.GetSelectedModels<HmiGraphModel>(selection).FirstOrDefault();
            if (plot != null)
            {
                // Two or more plots show the multiple-sources text and one plot shows its channel.
                // With zero plots the text is left as it was, whereas the X and Y callbacks clear
                // it.
                var count = plot.HmiPlots.Count;
                if (count > 1)
                {
                    textParameter.Text = LocalizedStrings.MultipleSourcesMapped;
                }
                else if (count == 1)
                {
                    textParameter.Text = plot.HmiPlots[0].Channel;
                }
                return true;
            }
            // Returning true even when nothing matched keeps the command enabled for any
            // selection; the text is not touched in that case.
            return true;
        }

        private static bool CanSetXDataSource(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            var textParameter = (ITextCommandParameter)parameter;
            var model = ShellCommandHelpers.GetSelectedModels<XYGraphModel>(selection).FirstOrDefault();
            // Null-conditional access yields null when no XY graph is selected or it has no plots.
            // The text becomes empty unless ChannelUtilities.IsSet accepts the name.
            var channelName = model?.HmiPlots.FirstOrDefault()?.Channel;
            textParameter.Text = ChannelUtilities.IsSet(channelName) ? channelName : string.Empty;

            return true;
        }

        private static bool CanSetYDataSource(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            var textParameter = (ITextCommandParameter)parameter;
            var model = ShellCommandHelpers.GetSelectedModels<XYGraphModel>(selection).FirstOrDefault();
            // Counts the plots after the first, which are the Y sources; it is null when no XY
            // graph is selected. For example, 3 plots give 2 and show the multiple-sources text,
            // while 2 plots give 1 and show HmiPlots[1].Channel.
            var number = model?.HmiPlots.Count - 1;
            if (number > 1)
            {
                textParameter.Text = LocalizedStrings.MultipleSourcesMapped;
            }
            else if (number == 1)
            {
                textParameter.Text = model.HmiPlots[1].Channel;
            }
            else
            {
                // Reached for a null count and for graphs with one or zero plots (count 0 or -1),
                // because lifted comparisons against null are false.
                textParameter.Text = string.Empty;
            }
            return true;
        }

        private static bool CanChangeBindChannelName(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            // Drives both enablement and the checkbox. With no channel-bound model in the
            // selection the command is disabled; otherwise the checkbox shows that model's current
            // flag.
            var channelBoundModel = selection.GetFirstChannelBoundModel();
            if (channelBoundModel != null)
            {
                ((ICheckableCommandParameter)parameter).IsChecked = channelBoundModel.IsLabelBoundToChannel;
                return true;
            }
            return false;
        }

        private static void ChangeBindChannelName(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            // Acts on every selected element, not only the first one used for the checkbox state.
            var models = ShellCommandHelpers.GetSelectedModels<Element>(selection);
            // The flags are flipped inside one TransactOnElements call labelled "Toggle bind label
            // to channel". Each element flips its own flag, so a selection with mixed states stays
            // mixed, just inverted.
            models.TransactOnElements("Toggle bind label to channel", controlModel =>
            {
                var channelBoundModel = controlModel.GetChannelBoundModel();
                // Elements without a channel-bound model are skipped.
                if (channelBoundModel != null)
                {
                    channelBoundModel.IsLabelBoundToChannel = !channelBoundModel.IsLabelBoundToChannel;
                }
            });
        }

        #endregion Command logic
    }
}
