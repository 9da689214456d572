/*
 * Switches configuration-based controls between control (InOut) and indicator (Out)
 * directionality. The choice command's CanSetDirection first writes the selection's common
 * directionality into the shared parameter, and SetDirection later reads that value back. The two
 * one-way commands are offered from the context menu. Every change goes through SetDirectionality,
 * which keeps only models implementing IDirectionalControl and applies the new value inside a
 * named transaction.
 */
using NationalInstruments.Composition;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.PanelCommon.Design;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Hmi.Core.Resources;

namespace NationalInstruments.Hmi.Core.Commands
{
    /// <summary>
    /// Commands for configuration-based controls and indicators
    /// </summary>
    public static class ConfigurationBasedSoftwareControlIndicatorCommands
    {
        /// <summary>
        /// Parameter for the control/indicator command
        /// </summary>
        public static readonly ICommandParameter ControlIndicatorCommandParameter = new ChoiceCommandParameter
        {
            Choices = new[]
            {
                new ChoiceCommandParameterChoice(Directionality.InOut, null, LocalizedStrings.ConfigurationBasedSoftwareControlIndicatorCommands_ControlIndicatorCommandParameter_Control),
                new ChoiceCommandParameterChoice(Directionality.Out, null, LocalizedStrings.ConfigurationBasedSoftwareControlIndicatorCommands_ControlIndicatorCommandParameter_Indicator)
            }
        };

        /// <summary>
        /// Control/indicator command
        /// </summary>
        public static readonly ICommandEx ControlIndicatorCommand = new ShellCommandInstance(new ShellSelectionRelayCommand(SetDirection, CanSetDirection)
        {
            LabelTitle = LocalizedStrings.ConfigurationBasedSoftwareControlIndicatorCommands_ControlIndicatorCommand_LabelTitle,
            UniqueId = "NI.ControlCommands:ControlIndicator"
        }, ControlIndicatorCommandParameter);

        /// <summary>
        /// Set control to indicator command
        /// </summary>
        public static readonly ICommandEx SetControlToIndicatorCommand = new ShellSelectionRelayCommand(SetControlToIndicator, CanSetControlToIndicator)
        {
            LabelTitle = LocalizedStrings.ConfigurationBasedSoftwareControlIndicatorCommands_SetControlToIndicatorCommand_LabelTitle,
            UniqueId = "NI.ControlCommands:SetControlToIndicator",
            Weight = 0.53
        };

        /// <summary>
        /// Set indicator to control command
        /// </summary>
        public static readonly ICommandEx SetIndicatorToControlCommand = new ShellSelectionRelayCommand(SetIndicatorToControl, CanSetIndicatorToControl)
        {
            LabelTitle = LocalizedStrings.ConfigurationBasedSoftwareControlIndicatorCommands_SetIndicatorToControlCommand_LabelTitle,
            UniqueId = "NI.ControlCommands:SetIndicatorToControl",
            Weight = 0.53
        };

        /// <summary>
        /// Gets the context menu commands for the specified control.
        /// </summary>
        public static IEnumerable<ShellCommandInstance> GetContextMenuCommands(UIModel control)
        {
            // The entry offered is the opposite of the current state, so a control (InOut) gets
            // "set to indicator" and an indicator (Out) gets "set to control". Any other
            // directionality matches no case and yields an empty sequence.
            switch (control.ToBindable().Directionality)
            {
                case Directionality.InOut:
                    yield return new ShellCommandInstance(SetControlToIndicatorCommand);
                    break;
                case Directionality.Out:
                    yield return new ShellCommandInstance(SetIndicatorToControlCommand);
                    break;
            }
        }

        /// <summary>
        /// CanSetDirection
        /// </summary>
		private static bool CanSetDirection(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            ((ChoiceCommandParameter)parameter).Chosen = GetDirectionality(selection);
            // Setting Chosen here keeps the choice parameter in step with the selection on every
            // can-execute check, so a mixed selection shows Invalid. The command is enabled when
            // at least one selected model is directional, even if others are not.
            return selection.Select(viewModel => viewModel.Model)
                .OfType<UIModel>()
                .Any(CanSetDirectionality);
        }

        /// <summary>
        /// SetDirection
        /// </summary>
		private static void SetDirection(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            // The cast works because the choice list is built from InOut and Out values.
            var directionality = (Directionality)((ChoiceCommandParameter)parameter).Chosen;

            // Selected models that are not IDirectionalControl are skipped without error, so a
            // mixed selection changes only its directional members.
            SetDirectionality(selection, directionality);
            // Only the first array viewer or cluster view model in the selection is used, and only
            // if its EditSite is a DocumentEditSite. Deleting the command-instance cache makes the
            // shell rebuild its commands rather than reuse instances created before the change.
            if (selection.OfType<ViewElementViewModel>().FirstOrDefault(vm => vm is ArrayViewerViewModel || vm is ClusterViewModel)?.EditSite is DocumentEditSite editSite)
            {
                editSite.RefreshCommandContent(RefreshCommandOption.DeleteCommandInstanceCache);
            }
        }

        /// <summary>
        /// CanSetControlToIndicator
        /// </summary>
		private static bool CanSetControlToIndicator(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            // The selection is not checked here, and a missing EditControl counts as editable.
            // Execution itself filters out models that are not directional.
            return !(site.EditControl?.IsReadOnly ?? false);
        }

        /// <summary>
        /// CanSetIndicatorToControl
        /// </summary>
		private static bool CanSetIndicatorToControl(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            // Same rule as CanSetControlToIndicator: only a read-only edit control disables it.
            return !(site.EditControl?.IsReadOnly ?? false);
        }

        /// <summary>
        /// SetControlToIndicator
        /// </summary>
		private static void SetControlToIndicator(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            // Sets Out on every directional model in the selection, whatever its current state.
            SetDirectionality(selection, Directionality.Out);
        }

        /// <summary>
        /// SetIndicatorToControl
        /// </summary>
		private static void SetIndicatorToControl(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            // Sets InOut on every directional model in the selection, whatever its current state.
            SetDirectionality(selection, Directionality.InOut);
        }

        /// <summary>
        /// Sets the directionality to InOut or Out.
        /// </summary>
        private static void SetDirectionality(IEnumerable<IViewModel> selection, Directionality directionality)
        {
            // The filter matches CanSetDirection's test, so the models the command is enabled for
            // are the ones changed. All of them are updated under a single transaction named
            // "Change Control/Indicator".
            selection.Select(viewModel => viewModel.Model)
                .OfType<UIModel>()
                .Where(CanSetDirectionality)
                .TransactOnElements("Change Control/Indicator", 
                    model => model.SetDirectionality(directionality));
        }

        /// <summary>
        /// Verifies that the specified control can be set to InOut or Out
        /// </summary>
        private static bool CanSetDirectionality(this UIModel control)
        {
            // This is a plain type test on the model; it does not read the current directionality.
            return control is IDirectionalControl;
        }

        /// <summary>
        /// Gets the directionality parameter for the selection.
        /// </summary>
        private static Directionality GetDirectionality(IEnumerable<IViewModel> selection)
        {
            // Models that are not UIModel become Invalid and are removed, so they cannot make an
            // otherwise uniform selection look mixed.
            var directionalities = selection.Select(viewModel => viewModel.Model as UIModel)
                .Select(uiModel => uiModel?.ToBindable().Directionality ?? Directionality.Invalid)
                .Where(d => d != Directionality.Invalid);
            // The selection yields a value only if every remaining entry agrees. For example,
            // {InOut, InOut} gives InOut, {InOut, Out} gives Invalid, and a selection with no
            // valid entries also gives Invalid.
            return directionalities.Any() && directionalities.All(d => d == directionalities.First()) ?
                directionalities.First() :
                Directionality.Invalid;
        }
    }
}
