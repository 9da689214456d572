/*
 * Shell commands that let a user choose the Date, Short or Long display format for selected
 * timestamp textboxes. AddFormatCommands puts the three format commands under one combo-box group
 * in the configuration pane, and each format command carries its TimestampDisplayFormat as its
 * parameter. Running one calls HandleSetTimeStampFormat, which writes that format to every
 * selected ChannelTimestampTextBoxModel in one user transaction. HandleCanSetTimeStampFormat sets
 * each entry's check mark from the current format of the first such model.
 */
using NationalInstruments.Composition;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.Hmi.Core.Commands
{
    /// <summary>
    /// A static class that contains shell commands for the timestamp textboxes
    /// </summary>
    public static class TimestampTextBoxCommands
    {
        /// <summary>
        /// The command that opens a menu containing the timestamp formats 
        /// </summary>
        public static readonly ISelectionCommand SetTimestampFormatCommand = new ShellSelectionRelayCommand()
        {
            LabelTitle = LocalizedStrings.TimestampTextBoxCommands_SetTimestampFormatCommand_LabelTitle,
            UniqueId = "NI.TimeStampCommands:SetTimeStampFormatCommand",
        };

        /// <summary>
        /// The command that sets the format to Date
        /// </summary>
        public static readonly ICommandEx SetTimestampFormatDateCommand = new ShellSelectionRelayCommand(HandleSetTimeStampFormat, HandleCanSetTimeStampFormat)
        {
            LabelTitle = TimestampDisplayFormat.Date.ToString(),
            UniqueId = "NI.TimeStampCommands:SetTimeStampDateFormatCommand",
        }
        .SetParameter(TimestampDisplayFormat.Date);

        /// <summary>
        /// The command that sets the format to Short
        /// </summary>
        public static readonly ICommandEx SetTimestampFormatShortCommand = new ShellSelectionRelayCommand(HandleSetTimeStampFormat, HandleCanSetTimeStampFormat)
        {
            LabelTitle = TimestampDisplayFormat.Short.ToString(),
            UniqueId = "NI.TimeStampCommands:SetTimeStampShortFormatCommand",
        }
        .SetParameter(TimestampDisplayFormat.Short);

        /// <summary>
        /// The command that sets the format to Long
        /// </summary>
        public static readonly ICommandEx SetTimestampFormatLongCommand = new ShellSelectionRelayCommand(HandleSetTimeStampFormat, HandleCanSetTimeStampFormat)
        {
            LabelTitle = TimestampDisplayFormat.Long.ToString(),
            UniqueId = "NI.TimeStampCommands:SetTimeStampLongFormatCommand",
        }
        .SetParameter(TimestampDisplayFormat.Long);

        /// <summary>
        /// Helper method that encodes the logic to populate a context menu with SetTimestampFormat commands
        /// </summary>
        /// <param name="context">The context menu to populate</param>
        public static void AddFormatCommands(ICommandPresentationContext context)
        {
            // The group command has no handlers of its own and serves as the combo-box container
            // for the items added inside this block.
            using (context.AddGroup(SetTimestampFormatCommand, ComboBoxLayoutFactory.ForConfigurationPane))
            {
                context.Add(SetTimestampFormatDateCommand, ComboBoxItemFactory.ForConfigurationPane);
                context.Add(SetTimestampFormatShortCommand, ComboBoxItemFactory.ForConfigurationPane);
                context.Add(SetTimestampFormatLongCommand, ComboBoxItemFactory.ForConfigurationPane);
            }
        }

        /// <summary>
        /// Needs a non-empty selection whose first model is a VisualModel, because the transaction
        /// manager is taken from that first model. All changes to the selection are made inside
        /// that one transaction.
        /// </summary>
        private static void HandleSetTimeStampFormat(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            // Turning the selection into a list lets it be read twice, once by First and once by
            // the loop.
            var viewModels = selection as IList<IViewModel> ?? selection.ToList();
            using (var transaction = ((VisualModel)viewModels.First().Model).TransactionManager.BeginTransaction("Set DisplayFormat",
                TransactionPurpose.User))
            {
                // The parameter is the TimestampDisplayFormat attached by SetParameter, for
                // example Long for SetTimestampFormatLongCommand.
                var event_tmf = (TimestampDisplayFormat)parameter.Parameter;
                foreach (var viewModel in viewModels)
                {
                    // Models of other types in a mixed selection are skipped without error.
                    if (viewModel.Model is VisualModel v && v is ChannelTimestampTextBoxModel timestampModel)
                    {
                        timestampModel.DisplayFormat = event_tmf;
                    }
                }

                // Committing once makes the format change across the whole selection a single user
                // step.
                transaction.Commit();
            }
        }

        /// <summary>
        /// Returns true, so the format entries stay enabled, and it also sets the check mark. Only
        /// the first ChannelTimestampTextBoxModel in the selection decides IsChecked. For example,
        /// if that model shows Short, the Short entry is checked and Date and Long are not,
        /// whatever the other selected models show.
        /// </summary>
        private static bool HandleCanSetTimeStampFormat(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            foreach (var viewModel in selection)
            {
                if (viewModel.Model is ChannelTimestampTextBoxModel timestampModel)
                {
                    ((ICheckableCommandParameter)parameter).IsChecked = (timestampModel.DisplayFormat == (TimestampDisplayFormat)parameter.Parameter);
                    return true;
                }
            }
            // With no timestamp model in the selection, IsChecked is left as it was.
            return true;
        }
    }
}
