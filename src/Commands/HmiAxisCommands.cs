/*
 * Provides a checkbox command that switches selected graph axes between two horizontal time label
 * presenters, one with the date and one without. The Can method marks the box checked when the
 * selection uses the presenter with the date, and the execute method sets one presenter or the
 * other on each selected axis.
 */
using System.Collections.Generic;
using NationalInstruments.Controls;
using NationalInstruments.Core;
using NationalInstruments.Composition;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Shell;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Commands
{
    /// <summary>
    /// Defines the commands for the <see cref="HmiGraphAxisModel"/> control
    /// </summary>
    public static class HmiAxisCommands
    {
        /// <summary>
        /// This command shows date format on the axis for the selected
        /// </summary>
        public static readonly ShellSelectionRelayCommand ShowDateFormatCommand = new ShellSelectionRelayCommand(
            (parameter, selection, host, site) =>  ShowDateFormat(parameter, selection, host, site),
            (parameter, selection, host, site) => CanShowDateFormat(parameter, selection, host, site))
        {
            LabelTitle = LocalizedStrings.HmiAxisCommands_ShowDateFormatCommand_LabelTitle,
            UniqueId = "NI.HmiAxisCommands:ShowDateFormatCommand",
            UIType = "checkBox",
        };

        /// <summary>
        /// The checkbox is checked when the selection's major-division label presenter compares
        /// equal, with ==, to HorizontalTimeFormatWithDate; the command always stays enabled.
        /// </summary>
        private static bool CanShowDateFormat(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            var showDate = ShellCommandHelpers.GetSelectedValue<HmiGraphAxisModel, bool>(selection, m => m.MajorDivisions.LabelPresenter == HmiGraphAxisModel.HorizontalTimeFormatWithDate);
            ((CheckableCommandParameter)parameter).IsChecked = showDate;            
            return true;
        }

        /// <summary>
        /// Each selected axis is updated in its own committed transaction rather than in one shared
        /// transaction; an empty selection changes nothing.
        /// </summary>
        private static void ShowDateFormat(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            var models = ShellCommandHelpers.GetSelectedModels<HmiGraphAxisModel>(selection);
            // A null IsChecked counts as unchecked and selects the format without the date.
            var isCheckedValue = ((CheckableCommandParameter)parameter).IsChecked ?? false;
            foreach (var model in models)
            {
                using (var transaction = model.TransactionManager.BeginTransaction("Set axis presenter format", TransactionPurpose.User))
                {
                    // Unchecking always sets HorizontalTimeFormat, replacing whatever presenter
                    // the axis had before, not only the date variant.
                    model.MajorDivisions.LabelPresenter = isCheckedValue ? HmiGraphAxisModel.HorizontalTimeFormatWithDate : HmiGraphAxisModel.HorizontalTimeFormat;
                    transaction.Commit();
                }
            }
        }
    }
}
