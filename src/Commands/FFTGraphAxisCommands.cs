/*
 * Provides a checkbox command that switches the selected FFT graph axes between exact-fit
 * autoscaling and no range adjustment. The can-execute handler mirrors the axes' current adjuster
 * in the checkbox and always enables the command. The execute handler writes the checkbox state to
 * every selected axis inside one user transaction.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Composition;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Commands
{
    /// <summary>
    /// Commands for interacting with FFTGraph Axis models.
    /// </summary>
    public static class FFTGraphAxisCommands
    {
        static FFTGraphAxisCommands()
        {
            var cmd = new ShellSelectionRelayCommand(SetAxisAutoScale, CanSetAxisAutoScale);
            cmd.LabelTitle = LocalizedStrings.FFTCommands_SetAxisAutoScaleLabel;
            cmd.UniqueId = "NI.FFTGraphAxisCommands:SetAxisAutoScaleCommand";
            cmd.UIType = "checkBox";
            SetAxisAutoScaleCommand = cmd;
        }

        private static bool CanSetAxisAutoScale(ICommandParameter parameter, IEnumerable<IViewModel> selection,
            ICompositionHost host, DocumentEditSite site)
        {
            // An axis counts as autoscaled only when its adjuster is FitExactly; any other
            // adjuster counts as off.
            var autoscale = selection.GetSelectedValue<FFTGraphAxisModel, bool>(m => m.Adjuster == RangeAdjuster.FitExactly);
            ((CheckableCommandParameter)parameter).IsChecked = autoscale;
            return true;
        }

        private static void SetAxisAutoScale(ICommandParameter parameter,
            IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            var models = selection.GetSelectedModels<FFTGraphAxisModel>();
            // An indeterminate (null) check state becomes false, so clicking from a mixed
            // selection turns autoscale off.
            bool autoscale = ((CheckableCommandParameter)parameter).IsChecked.GetValueOrDefault();

            var model = models.FirstOrDefault();
            // With no axis selected there is no transaction manager to use, so the method returns
            // before opening a transaction.
            if (model == null)
                return;
            
            using (var transaction = model.TransactionManager.BeginTransaction("Set axis auto scale", TransactionPurpose.User))
            {
                foreach(FFTGraphAxisModel item in models)
                {
                    // Turning autoscale off always sets None; any earlier adjuster is not
                    // restored.
                    item.Adjuster = autoscale ?
                        RangeAdjuster.FitExactly :
                        RangeAdjuster.None;
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Command for toggling autoscale on a selection of FFTGraphAxisModels.
        /// Gives an indeterminate state if some, but not all, models are set to autoscale.
        /// </summary>
        public static readonly ShellSelectionRelayCommand SetAxisAutoScaleCommand;
    }
}
