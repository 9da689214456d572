/*
 * Exposes shell commands that read and edit settings on the selected FFT graph models. Each
 * command pairs a Can method with an execute method. The Can method copies the selection's current
 * value into the command parameter so the UI shows it, and always returns true. The execute method
 * writes the parameter's value back to the selected models inside a transaction. The choice
 * parameters are declared before the commands that call SetParameter with them, because static
 * readonly fields initialize in text order and a later declaration would still be null at that
 * point. The three group commands have null delegates and carry only a label, an id and a weight.
 */
using NationalInstruments.Controls;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Controls;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.Hmi.Core.Commands
{
    /// <summary>
    /// Defines the commands for the FFT Graph control
    /// </summary>
    public static class FFTGraphCommands
    {
        /// <summary>
        /// Command parameter for the window types.
        /// </summary>
        private static readonly ICommandParameter WindowTypeCommandParameter = new ChoiceCommandParameter()
        {
            Choices = GenerateChoices<WindowType>()
        };

        /// <summary>
        /// This command changes the window type of the selected display(s).
        /// </summary>
        public static readonly ICommandEx WindowTypeCommand = new ShellSelectionRelayCommand(
            (parameter, selection, host, site) => ChangeWindowType(parameter, selection, host, site),
            (parameter, selection, host, site) => CanChangeWindowType(parameter, selection, host, site))
        {
            LabelTitle = LocalizedStrings.FFTCommands_WindowTypeLabel,
            UniqueId = "FFTGraphCommands:WindowTypeCommand"
        }.SetParameter(WindowTypeCommandParameter);

        /// <summary>
        /// Command parameter for the averaging modes.
        /// </summary>
        private static readonly ICommandParameter AveragingModeCommandParameter = new ChoiceCommandParameter()
        {
            Choices = GenerateChoices<AveragingMode>()
        };

        /// <summary>
        /// This command changes the averaging mode.
        /// </summary>
        public static readonly ICommandEx AveragingTypeCommand = new ShellSelectionRelayCommand(
            (parameter, selection, host, site) => ChangeAveragingMode(parameter, selection, host, site),
            (parameter, selection, host, site) => CanChangeAveragingMode(parameter, selection, host, site))
        {
            LabelTitle = LocalizedStrings.FFTCommands_AveragingModeLabel,
            UniqueId = "FFTGraphCommands:AveragingModeCommand"
        }.SetParameter(AveragingModeCommandParameter);

        /// <summary>
        /// Command parameter for the weighting types.
        /// </summary>
        private static readonly ICommandParameter WeightingTypeCommandParameter = new ChoiceCommandParameter()
        {
            Choices = GenerateChoices<WeightingType>()
        };

        /// <summary>
        /// This command changes the weighting type.
        /// </summary>
        public static readonly ICommandEx WeightingTypeCommand = new ShellSelectionRelayCommand(
            (parameter, selection, host, site) => ChangeWeightingType(parameter, selection, host, site),
            (parameter, selection, host, site) => CanChangeWeightingType(parameter, selection, host, site))
        {
            LabelTitle = LocalizedStrings.FFTCommands_WeightingTypeLabel,
            UniqueId = "FFTGraphCommands:WeightingTypeCommand"
        }.SetParameter(WeightingTypeCommandParameter);

        /// <summary>
        /// This command toggles the dB output.
        /// </summary>
        public static readonly ShellSelectionRelayCommand DbOnCommand = new ShellSelectionRelayCommand(
            (parameter, selection, host, site) => OutputDb(parameter, selection, host, site),
            (parameter, selection, host, site) => CanOutputDb(parameter, selection, host, site))
        {
            LabelTitle = LocalizedStrings.FFTCommands_DbOnLabel,
            UniqueId = "NI.FFTGraphCommands:DbOutputCommand",
            UIType = "checkBox"
        };

        /// <summary>
        /// This command changes the number of averages.
        /// </summary>
        public static readonly ICommandEx AverageNumberCommand = new ShellSelectionRelayCommand(
            (parameter, selection, host, site) => ChangeAverageNumber(parameter, selection, host, site),
            (parameter, selection, host, site) => CanChangeAverageNumber(parameter, selection, host, site))
        {
            LabelTitle = LocalizedStrings.FFTCommands_AverageNumberLabel,
            UniqueId = "NI.FFTGraphCommands:AverageNumberCommand"
        };

        /// <summary>
        /// This command changes the frequency resolution.
        /// </summary>
        public static readonly ShellSelectionRelayCommand FrequencyResolutionCommand = new ShellSelectionRelayCommand(
            (parameter, selection, host, site) => ChangeFrequencyResolution(parameter, selection, host, site),
            (parameter, selection, host, site) => CanFrequencyResolution(parameter, selection, host, site))
        {
            LabelTitle = LocalizedStrings.FFTCommands_FrequencyResolutionLabel,
            UniqueId = "NI.FFTGraphCommands:FrequencyResolutionCommand"
        };

        /// <summary>
        /// The frequency setting relay command group.
        /// </summary>
        public static readonly ShellSelectionRelayCommand FrequencySettingGroupCommand = new ShellSelectionRelayCommand(null, null)
        {
            LabelTitle = LocalizedStrings.FFTCommands_FrequencySettingGroupName,
            UniqueId = "NI.FFTGraphCommands:FrequencySettingGroup",
            Weight = 0.102
        };

        /// <summary>
        /// The averaging relay command group.
        /// </summary>
        public static readonly ShellSelectionRelayCommand AveragingGroupCommand = new ShellSelectionRelayCommand(null, null)
        {
            LabelTitle = LocalizedStrings.FFTCommands_AveragingGroupName,
            UniqueId = "NI.FFTGraphCommands:AveragingGroup",
            Weight = 0.103
        };

        /// <summary>
        /// The output Y-axis relay command group.
        /// </summary>
        public static readonly ShellSelectionRelayCommand YAxisGroupCommand = new ShellSelectionRelayCommand(null, null)
        {
            LabelTitle = LocalizedStrings.FFTCommands_YAxisGroupName,
            UniqueId = "NI.FFTGraphCommands:YAxisGroup",
            Weight = 0.104
        };

        /// <summary>
        /// Builds one choice per member of the enum T, in the order Enum.GetValues returns them
        /// (ascending underlying value), each with no image and the localized enum name as its
        /// label; an enum with four members yields four choices.
        /// </summary>
        private static ChoiceCommandParameterChoice[] GenerateChoices<T>()
        {
            // T must be an enum type, since Enum.GetValues throws ArgumentException otherwise;
            // nothing in the signature enforces that.
            return Enum.GetValues(typeof(T))
                       .Cast<T>()
                       .Select(choice => new ChoiceCommandParameterChoice(choice, PlatformImage.NullImage, LocalizationHelpers.GetLocalizedEnumString(choice)))
                       .ToArray();
        }

        /// <summary>
        /// Called when the shell asks whether the command is available, it also syncs the dropdown:
        /// the selection's window type becomes the parameter's Chosen value, so the shown choice
        /// follows the selected graph.
        /// </summary>
        private static bool CanChangeWindowType(ICommandParameter parameter, IEnumerable<IViewModel> selection, Composition.ICompositionHost host, DocumentEditSite site)
        {
            var windowType = ShellCommandHelpers.GetSelectedValue<FFTGraphModel, WindowType>(selection, model => model.WindowType);
            ((IChoiceCommandParameter)parameter).Chosen = windowType;
            return true;
        }

        /// <summary>
        /// Applies the chosen window type to every FFT graph model in the selection by handing a
        /// setter and a label to TransactOnElements.
        /// </summary>
        private static void ChangeWindowType(ICommandParameter parameter, IEnumerable<IViewModel> selection, Composition.ICompositionHost host, DocumentEditSite site)
        {
            // This is an unboxing cast, so Chosen must hold a boxed WindowType, as the choices
            // from GenerateChoices do; any other boxed type throws InvalidCastException.
            var windowType = (WindowType)((ChoiceCommandParameter)parameter).Chosen;
            ShellCommandHelpers.GetSelectedModels<FFTGraphModel>(selection).TransactOnElements("Change window type", model =>
            {
                model.WindowType = windowType;
            });
        }

        /// <summary>
        /// Same sync pattern as CanChangeWindowType, reading AveragingMode from the selected FFT
        /// graph models into the choice parameter.
        /// </summary>
        private static bool CanChangeAveragingMode(ICommandParameter parameter, IEnumerable<IViewModel> selection, Composition.ICompositionHost host, DocumentEditSite site)
        {
            var averagingMode = ShellCommandHelpers.GetSelectedValue<FFTGraphModel, AveragingMode>(selection, model => model.AveragingMode);
            ((IChoiceCommandParameter)parameter).Chosen = averagingMode;
            return true;
        }

        /// <summary>
        /// Writes the chosen AveragingMode to each selected FFT graph model; Chosen must hold a
        /// boxed AveragingMode for the cast to succeed.
        /// </summary>
        private static void ChangeAveragingMode(ICommandParameter parameter, IEnumerable<IViewModel> selection, Composition.ICompositionHost host, DocumentEditSite site)
        {
            var averagingMode = (AveragingMode)((ChoiceCommandParameter)parameter).Chosen;
            ShellCommandHelpers.GetSelectedModels<FFTGraphModel>(selection).TransactOnElements("Change averaging mode", model =>
            {
                model.AveragingMode = averagingMode;
            });
        }

        /// <summary>
        /// Same sync pattern for the weighting dropdown. The value comes from the model's Weighting
        /// property, which backs the WeightingType choices.
        /// </summary>
        private static bool CanChangeWeightingType(ICommandParameter parameter, IEnumerable<IViewModel> selection, Composition.ICompositionHost host, DocumentEditSite site)
        {
            var weightingType = ShellCommandHelpers.GetSelectedValue<FFTGraphModel, WeightingType>(selection, model => model.Weighting);
            ((IChoiceCommandParameter)parameter).Chosen = weightingType;
            return true;
        }

        /// <summary>
        /// Writes the chosen WeightingType to each selected model's Weighting property through
        /// TransactOnElements.
        /// </summary>
        private static void ChangeWeightingType(ICommandParameter parameter, IEnumerable<IViewModel> selection, Composition.ICompositionHost host, DocumentEditSite site)
        {
            var weightingType = (WeightingType)((ChoiceCommandParameter)parameter).Chosen;
            ShellCommandHelpers.GetSelectedModels<FFTGraphModel>(selection).TransactOnElements("Change weighting type", model =>
            {
                model.Weighting = weightingType;
            });
        }

        /// <summary>
        /// Drives the dB checkbox: IsChecked is set from the selection's DbOn value before the
        /// command is shown, and the command stays enabled.
        /// </summary>
        private static bool CanOutputDb(ICommandParameter parameter, IEnumerable<IViewModel> selection, Composition.ICompositionHost host, DocumentEditSite site)
        {
            var db = ShellCommandHelpers.GetSelectedValue<FFTGraphModel, bool>(selection, model => model.DbOn);
            ((CheckableCommandParameter)parameter).IsChecked = db;
            return true;
        }

        /// <summary>
        /// Changes DbOn and the vertical axis adjuster for all selected models inside a single
        /// transaction, so one undo reverts both changes together.
        /// </summary>
        private static void OutputDb(ICommandParameter parameter, IEnumerable<IViewModel> selection, Composition.ICompositionHost host, DocumentEditSite site)
        {
            var models = ShellCommandHelpers.GetSelectedModels<FFTGraphModel>(selection);
            // IsChecked is nullable, and a null (indeterminate) state counts as unchecked, which
            // turns dB output off.
            var isCheckedValue = ((CheckableCommandParameter)parameter).IsChecked ?? false;

            // The transaction comes from the first model's TransactionManager, so at least one FFT
            // graph model must be selected; First throws InvalidOperationException on an empty
            // sequence.
            using (var transaction = models.First().TransactionManager.BeginTransaction("Change the weighting type and the graph's y-axis scaling to make the dB output change easier to see", TransactionPurpose.User))
            {
                foreach (var model in models)
                {
                    model.DbOn = isCheckedValue;
                    // Picks the first FFTGraphAxisModel whose orientation is vertical; other axis
                    // model types and horizontal axes are skipped.
                    var xAxis = model.Axes.OfType<FFTGraphAxisModel>().FirstOrDefault(x => x.Orientation == SMOrientation.Vertical);

                    // A graph without such an axis still gets its DbOn value, just with no
                    // adjuster change.
                    if (xAxis != null)
                    {
                        // Turning dB on sets GrowLoosely and turning it off sets FitLoosely, so
                        // the vertical range adjustment follows the output mode.
                        xAxis.Adjuster = isCheckedValue ? RangeAdjuster.GrowLoosely : RangeAdjuster.FitLoosely;
                    }
                }
                // Commit runs only after every model is updated; if an exception escapes the loop,
                // the using block disposes the transaction without committing it.
                transaction.Commit();
            }
        }

        /// <summary>
        /// Syncs the average-number editor from the first selected FFT graph model only, not from
        /// GetSelectedValue as the choice commands do. The parameter must be a
        /// ValueCommandParameter or the cast throws.
        /// </summary>
        private static bool CanChangeAverageNumber(ICommandParameter parameter, IEnumerable<IViewModel> selection, Composition.ICompositionHost host, DocumentEditSite site)
        {
            var isTypeCorrect = (ValueCommandParameter)parameter;
            // The null-conditional makes the result a uint?, which is null when GetSelectedModels
            // returns null; that null is then stored in Value.
            var averageNumber = ShellCommandHelpers.GetSelectedModels<FFTGraphModel>(selection)?.FirstOrDefault().AverageNumber;
            isTypeCorrect.Value = averageNumber;
            return true;
        }

        /// <summary>
        /// Writes the editor's value to AverageNumber on every selected FFT graph model.
        /// </summary>
        private static void ChangeAverageNumber(ICommandParameter parameter, IEnumerable<IViewModel> selection, Composition.ICompositionHost host, DocumentEditSite site)
        {
            var average = (ValueCommandParameter)parameter;
            ShellCommandHelpers.GetSelectedModels<FFTGraphModel>(selection).TransactOnElements("Change average number", model =>
            {
                // This is an unboxing cast, so Value must hold a boxed uint; a boxed int such as 5
                // throws InvalidCastException, and so does a null Value.
                model.AverageNumber = (uint)average.Value;
            });
        }

        /// <summary>
        /// Mirrors CanChangeAverageNumber for FrequencyResolution, taking the value from the first
        /// selected FFT graph model and storing a double? in the parameter.
        /// </summary>
        private static bool CanFrequencyResolution(ICommandParameter parameter, IEnumerable<IViewModel> selection, Composition.ICompositionHost host, DocumentEditSite site)
        {
            var isTypeCorrect = (ValueCommandParameter)parameter;
            var frequencyResolution = ShellCommandHelpers.GetSelectedModels<FFTGraphModel>(selection)?.FirstOrDefault().FrequencyResolution;
            isTypeCorrect.Value = frequencyResolution;
            return true;
        }

        /// <summary>
        /// Writes the editor's value to FrequencyResolution on each selected FFT graph model
        /// through TransactOnElements.
        /// </summary>
        private static void ChangeFrequencyResolution(ICommandParameter parameter, IEnumerable<IViewModel> selection, Composition.ICompositionHost host, DocumentEditSite site)
        {
            var frequencyResolution = (ValueCommandParameter)parameter;
            ShellCommandHelpers.GetSelectedModels<FFTGraphModel>(selection).TransactOnElements("Change frequency resolution", model =>
            {
                // Value must hold a boxed double for this unboxing cast to succeed; a boxed float
                // or int throws InvalidCastException.
                model.FrequencyResolution = (double)frequencyResolution.Value;
            });
        }
    }
}
