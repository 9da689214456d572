using NationalInstruments.Composition;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.Hmi.Core.Commands
{
    /// <summary>
    /// Ring commands for ShellRing controls.
    /// </summary>
    public static class RingCommands
    {
        /// <summary>
        /// Edit Ring Values command - Available to Ring controls
        /// </summary>
        public static readonly ICommandEx EditRingValuesCommand = new ShellSelectionRelayCommand(null, CanExecuteRing)
        {
            UniqueId = "NI.RingCommands.EditRingValuesCommand"
        };

        /// <summary>
        /// Populate Ring with channel data - Available to ChannelBasedRing controls
        /// </summary>
        public static readonly ISelectionCommand PopulateRingWithChannelDataCommand = new ShellSelectionRelayCommand(ChangeBindEnumToChannel, CanChangeBindEnumToChannel)
        {
            LabelTitle = LocalizedStrings.RingCommands_PopulateRingWithChannelDataCommand_LabelTitle,
            UniqueId = "NI.RingCommands:BindLabelCommand",
            UIType = "checkBox",
            Weight = 2.0
        };

        #region Methods

        #region Can Executes

        /// <summary>
        /// Test if the Edit Ring Values Command should be enabled.
        /// Only enabled when the PopulateEnumWithChannelInfo property on the first selected ring is false.
        /// </summary>
        private static bool CanExecuteRing(ICommandParameter parameter, IEnumerable<IViewModel> selection,
            ICompositionHost host, DocumentEditSite site)
        {
            // Only the first selected ring is checked, so a mixed selection enables or disables
            // the command based on whichever ring comes first.
            var selectedControlModel = ShellCommandHelpers.GetSelectedModels<ChannelRingSelectorModel>(selection).FirstOrDefault();
            // Values are edited by hand only while the ring is not populated from channel data;
            // once population is on, the entries come from the channel.
            return selectedControlModel != null && !selectedControlModel.PopulateEnumWithChannelInfo;
        }

        /// <summary>
        /// Tests if the Change BindEnumToChannel should be available.
        /// </summary>
        private static bool CanChangeBindEnumToChannel(
            ICommandParameter parameter,
            IEnumerable<IViewModel> selection,
            ICompositionHost host,
            DocumentEditSite site)
        {
            // The check box state mirrors the first selected ring only, even though executing
            // toggles every selected ring.
            var selectedControlModel = ShellCommandHelpers.GetSelectedModels<ChannelRingSelectorModel>(selection).FirstOrDefault();
            if (selectedControlModel != null)
            {
                ((ICheckableCommandParameter)parameter).IsChecked = selectedControlModel.PopulateEnumWithChannelInfo;
                // The parameter is cast without a check, so this handler must only be paired with
                // a checkable parameter, as the "checkBox" UI type supplies.
                return true;
            }
            return false;
        }
        #endregion

        #region Executes
        /// <summary>
        /// Performs the Change BindEnumToChannel action.
        /// </summary>
        private static void ChangeBindEnumToChannel(ICommandParameter parameter, IEnumerable<IViewModel> selection,
            ICompositionHost host, DocumentEditSite site)
        {
            // Each ring is toggled on its own value rather than set to one shared value, so a
            // mixed selection stays mixed with every state inverted. All changes run in one
            // transaction and undo together.
            ShellCommandHelpers.GetSelectedModels<ChannelRingSelectorModel>(selection).Cast<Element>()
                .TransactOnElements("Toggle enum bound to channel", controlModel =>
                {
                    ((ChannelRingSelectorModel)controlModel).PopulateEnumWithChannelInfo = !((ChannelRingSelectorModel)controlModel).PopulateEnumWithChannelInfo;
                });
        }
        #endregion
        #endregion Methods
    }
}
