/*
 * Builds one choice-style command that picks how the selected numeric controls display their
 * values, and keeps the command bar's list and selected entry in step with the selection. The
 * can-execute handler reads the element types of the selection to decide which choices to offer
 * and which one shows as chosen. It hides the command when any selected item has no numeric model.
 * The execute handler sends the chosen entry down one of two paths: a radix path that forces an
 * Int64 representation, or a floating/SI path that forces a floating type and sets the formatter's
 * display format. GetNumericModel is how every step turns a view model into its numeric model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NationalInstruments.Composition;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Converters;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.Restricted;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Commands
{
    /// <summary>
    /// Commands for setting the display format in NumericTextBoxes.
    /// </summary>
    public static class DisplayFormatCommands
    {
        /// <summary>
        /// Runs once before the class is first used, so SetDisplayFormatCommand is assigned before
        /// any caller can read it. The "choice" UI type matches the ChoiceCommandParameter casts
        /// made in both handlers.
        /// </summary>
        static DisplayFormatCommands()
        {
            // Create a custom group command to act as the UI in the command bar
            ShellSelectionCommand setDisplayFormatCommand = new ShellSelectionRelayCommand(HandleSetDisplayFormat,
                HandleCanSetDisplayFormat);
            setDisplayFormatCommand.LabelTitle = LocalizedStrings.NumericCommands_SetDisplayTypeCommandName;
            setDisplayFormatCommand.UniqueId = "NI.VeriStand.NumericCommands:SetDisplayFormatCommand";
            setDisplayFormatCommand.UIType = "choice";
            setDisplayFormatCommand.Weight = 0.1;

            SetDisplayFormatCommand = setDisplayFormatCommand;
        }

        /// <summary>
        /// These are the six entries offered when the selection is all floating, all complex or all
        /// integer/fixed point, listed in display order. Each entry's Value is a
        /// NumericTextBoxDisplayFormat, which both handlers cast back to that enum.
        /// </summary>
        private static readonly IEnumerable<ChoiceCommandParameterChoice> _integerAndFixedPointChoices =
            new[]
            {
                new ChoiceCommandParameterChoice(NumericTextBoxDisplayFormat.FloatingPointDecimal,
                    PlatformImage.NullImage,
                    LocalizedStrings.NumericCommands_SetDisplayTypeFloatingPointDecimalCommandName),
                new ChoiceCommandParameterChoice(NumericTextBoxDisplayFormat.SystemInternational, PlatformImage.NullImage,
                    LocalizedStrings.NumericCommands_SetDisplayTypeSINotationCommandName),
                new ChoiceCommandParameterChoice(NumericTextBoxDisplayFormat.IntegerDecimal, PlatformImage.NullImage,
                    LocalizedStrings.NumericCommands_SetDisplayTypeIntegerDecimalCommandName),
                new ChoiceCommandParameterChoice(NumericTextBoxDisplayFormat.Hexadecimal, PlatformImage.NullImage,
                    LocalizedStrings.NumericCommands_SetDisplayTypeHexadecimalCommandName),
                new ChoiceCommandParameterChoice(NumericTextBoxDisplayFormat.Octal, PlatformImage.NullImage,
                    LocalizedStrings.NumericCommands_SetDisplayTypeOctalCommandName),
                new ChoiceCommandParameterChoice(NumericTextBoxDisplayFormat.Binary, PlatformImage.NullImage,
                    LocalizedStrings.NumericCommands_SetDisplayTypeBinaryCommandName)
            };

        /// <summary>
        /// Used as the choice list when the selection mixes type families, so there is nothing to
        /// pick.
        /// </summary>
        private static readonly IEnumerable<ChoiceCommandParameterChoice> _noFormatChoices =
            Enumerable.Empty<ChoiceCommandParameterChoice>();

        /// <summary>
        /// Command for choosing the display format of the selected numerics.
        /// </summary>
        public static readonly ICommandEx SetDisplayFormatCommand;

        /// <summary>
        /// First tries the view model's model directly, then falls back to the ModelBehavior of a
        /// Literal. It returns null when neither is an INumericModel, and every caller treats null
        /// as "not numeric".
        /// </summary>
        private static INumericModel GetNumericModel(IViewModel model)
        {
            var result = model.Model as INumericModel;
            if (result == null)
            {
                // Check if this is a source in an element container (e.g. channel)
                Literal literalPropertySource = model.Model as Literal;
                if (literalPropertySource != null)
                {
                    result = literalPropertySource.ModelBehavior as INumericModel;
                }
            }

            return result;
        }

        /// <summary>
        /// Core logic for setting the fixed point / integer display type commands.
        /// </summary>
        /// <param name="selection">The object whose argument should be set.</param>
        /// <param name="radix">The radix to set.</param>
        private static bool SetDisplayTypeCore(IEnumerable<IViewModel> selection, RadixBase radix)
        {
            // Stays false unless at least one item is changed. The caller uses it to decide
            // between commit and cancel.
            bool result = false;
            foreach (var viewModel in selection)
            {
                INumericModel model = GetNumericModel(viewModel);
                IAdaptToType convertable = viewModel.Model as IAdaptToType;
                // An item is skipped with no change if it lacks a numeric model, lacks
                // IAdaptToType, or cannot show a radix.
                if (model != null && model.CanShowRadix && convertable != null)
                {
                    // Radix formats are applied to integer data, so the representation is set to
                    // Int64 before the radix, whatever the previous type was; for example, a
                    // Double becomes Int64.
                    convertable.RepresentationType = NITypes.Int64;

                    model.Radix = radix;

                    // The formatter's display format is derived from the radix just assigned, so
                    // this call must follow the Radix assignment. The batch rule is then told
                    // about the new format.
                    model.ApplyNumericValueFormatterChange(formatterModel =>
                    {
                        formatterModel.DisplayFormat = model.GetDisplayFormatFromRadix();
                        NumericValueFormatterBatchRule.OnNumericDisplayFormatChanged(model, formatterModel,
                            formatterModel.DisplayFormat);
                    });

                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the fixed point / integer display type.
        /// </summary>
        /// <param name="selection">The selected objects.</param>
        /// <param name="radix">The radix to use.</param>
        private static void SetDisplayType(IEnumerable<IViewModel> selection, RadixBase radix)
        {
            // The transaction comes from the first selected item's model, so the selection must be
            // non-empty because First throws on an empty sequence. A pass that changed nothing
            // cancels instead of committing.
            using (var transaction = selection.First().Model.TransactionManager.BeginTransaction(
                "Set property", TransactionPurpose.User))
            {
                if (SetDisplayTypeCore(selection, radix))
                    transaction.Commit();
                else
                    transaction.Cancel();
            }
        }

        /// <summary>
        /// Sets the floating point / SI display type.
        /// </summary>
        /// <param name="selection">The selected objects.</param>
        /// <param name="displayFormat">The new display format.</param>
        /// <param name="prefix">The prefix for the numeric formatter.</param>
        private static void SetDisplayType(IEnumerable<IViewModel> selection, NumericDisplayFormat displayFormat, string prefix)
        {
            // This overload shares the radix overload's transaction setup, but it always commits,
            // whether or not any item qualified.
            using (
                var transaction =
                    selection.First()
                        .Model.TransactionManager.BeginTransaction(
                            "Set property",
                            TransactionPurpose.User))
            {
                foreach (var viewModel in selection)
                {
                    INumericModel model = GetNumericModel(viewModel);
                    IAdaptToType convertable = viewModel.Model as IAdaptToType;
                    if (model != null && convertable != null)
                    {
                        // Floating and SI formats need a floating type, so a representation that is
                        // not already floating point or complex becomes Double.
                        NIType elementType = model.ModelType.GetElementTypeIfArrayUsingEphemeral();
                        // Element types are checked, so arrays are judged by their elements. For
                        // example, an Int32 element becomes Double, while Single or complex types
                        // keep their representation.
                        if (!elementType.IsFloatingPoint() && !elementType.IsComplex())
                            convertable.RepresentationType = NITypes.Double;

                        if (model.CanShowRadix)
                        {
                            // Collapses the radix and resets it to the default, which clears radix
                            // state left by an earlier integer format.
                            model.RadixVisibility = SMVisibility.Collapsed;
                            model.Radix = INumericModelExtensions.DefaultRadixBase;
                        }

                        model.ApplyNumericValueFormatterChange(
                            formatterModel =>
                            {
                                formatterModel.DisplayFormat = displayFormat;
                                NumericValueFormatterBatchRule.OnNumericDisplayFormatChanged(model, formatterModel,
                                    displayFormat);
                            });
                    }
                }
                transaction.Commit();
            }
        }

        private static void HandleSetDisplayFormat(ICommandParameter parameter,
            IEnumerable<IViewModel> selection, ICompositionHost host,
            DocumentEditSite site)
        {
            // The parameter is cast directly, so it must be a ChoiceCommandParameter. Chosen is
            // expected to hold one of the enum values from _integerAndFixedPointChoices; any other
            // value, such as Empty or DoesNotMatch, matches no case and changes nothing.
            var chosen = ((ChoiceCommandParameter)parameter).Chosen;
            switch ((NumericTextBoxDisplayFormat)chosen)
            {
                case NumericTextBoxDisplayFormat.Hexadecimal:
                    SetDisplayType(selection, RadixBase.Hexadecimal);
                    break;
                case NumericTextBoxDisplayFormat.Octal:
                    SetDisplayType(selection, RadixBase.Octal);
                    break;
                case NumericTextBoxDisplayFormat.Binary:
                    SetDisplayType(selection, RadixBase.Binary);
                    break;
                case NumericTextBoxDisplayFormat.IntegerDecimal:
                    SetDisplayType(selection, RadixBase.Decimal);
                    break;
                // The two floating formats take the overload that sets a display format, while the
                // four cases above go through the radix overload.
                case NumericTextBoxDisplayFormat.FloatingPointDecimal:
                    SetDisplayType(selection, NumericDisplayFormat.Floating, ValueFormatterConverter.LVFormatterPrefix);
                    break;
                case NumericTextBoxDisplayFormat.SystemInternational:
                    SetDisplayType(selection, NumericDisplayFormat.SI, ValueFormatterConverter.LVSystemInternationalFormatterPrefix);
                    break;
            }
        }

        /// <summary>
        /// Classifies a formatter string by its prefix, ignoring case. The SI prefix is tested
        /// first, any of the three other prefixes maps to FloatingPointDecimal, and an unmatched
        /// string gives Empty.
        /// </summary>
        private static NumericTextBoxDisplayFormat ConvertValueFormatterToDisplayFormat(string formatter)
        {
            var result = NumericTextBoxDisplayFormat.Empty;
            if (formatter.OrdinalStartsWith(ValueFormatterConverter.LVSystemInternationalFormatterPrefix, true))
            {
                result = NumericTextBoxDisplayFormat.SystemInternational;
            }
            else if (formatter.OrdinalStartsWith(ValueFormatterConverter.LVFormatterPrefix, true) ||
                formatter.OrdinalStartsWith(ValueFormatterConverter.LVFixedPointFormatterPrefix, true) ||
                formatter.OrdinalStartsWith(ValueFormatterConverter.LVFloatingPointFormatterPrefix, true))
            {
                result = NumericTextBoxDisplayFormat.FloatingPointDecimal;
            }

            return result;
        }

        /// <summary>
        /// Binary, hexadecimal and octal map to their own formats. Decimal, and any other radix,
        /// falls through to IntegerDecimal.
        /// </summary>
        private static NumericTextBoxDisplayFormat GetDisplayFormatFromRadix(RadixBase radixBase)
        {
            if (radixBase == RadixBase.Binary)
                return NumericTextBoxDisplayFormat.Binary;
            if (radixBase == RadixBase.Hexadecimal)
                return NumericTextBoxDisplayFormat.Hexadecimal;
            if (radixBase == RadixBase.Octal)
                return NumericTextBoxDisplayFormat.Octal;
            return NumericTextBoxDisplayFormat.IntegerDecimal;
        }

        private static bool HandleCanSetDisplayFormat(ICommandParameter parameter,
            IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            // This collection always holds all six formats and is never empty, so the filter below
            // keeps every entry of _integerAndFixedPointChoices.
            var availableFormats = new Collection<NumericTextBoxDisplayFormat>
            {
                NumericTextBoxDisplayFormat.Binary,
                NumericTextBoxDisplayFormat.FloatingPointDecimal,
                NumericTextBoxDisplayFormat.Hexadecimal,
                NumericTextBoxDisplayFormat.IntegerDecimal,
                NumericTextBoxDisplayFormat.Octal,
                NumericTextBoxDisplayFormat.SystemInternational
            };

            var choiceCommandParameter = parameter as ChoiceCommandParameter;

            // Each flag starts true and is cleared by the first item that breaks it. For example,
            // a selection of one Double and one Int32 clears both allFloatingPoint and
            // allIntegerOrFixedPoint, and leaves no choices.
            bool allComplex = true;
            bool allFloatingPoint = true;
            bool allIntegerOrFixedPoint = true;
            bool result = true;
            foreach (var viewModel in selection)
            {
                INumericModel model = GetNumericModel(viewModel);
                if (model != null)
                {
                    NIType elementType = model.ModelType.GetElementTypeIfArrayUsingEphemeral();
                    if (!elementType.IsComplex()) allComplex = false;
                    // Complex types never count as floating point here; they are tracked only by
                    // allComplex.
                    if (!elementType.IsFloatingPoint() || elementType.IsComplex()) allFloatingPoint = false;
                    if (!elementType.IsInteger() && !elementType.IsAnyFixedPoint()) allIntegerOrFixedPoint = false;
                }
                else
                {
                    // A single non-numeric item hides the control and disables the command for the
                    // whole selection, without inspecting the remaining items.
                    if (choiceCommandParameter != null)
                        choiceCommandParameter.Visible = false;
                    return false;
                }
            }

            // Figure out whether we have a common display format, and if so, show that as selected.
            if (choiceCommandParameter == null)
            {
                // With no choice parameter there is nothing to fill in, so the command reports
                // itself disabled.
                result = false;
            }
            else
            {
                if (allFloatingPoint || allComplex || allIntegerOrFixedPoint)
                {
                    var filteredIntegerAndFixedPointChoices = new List<ChoiceCommandParameterChoice>();
                    foreach (var choice in _integerAndFixedPointChoices)
                    {
                        if (availableFormats != null && availableFormats.Count > 0)
                        {
                            if (availableFormats.Contains((NumericTextBoxDisplayFormat)choice.Value))
                            {
                                filteredIntegerAndFixedPointChoices.Add(choice);
                            }
                        }
                        else
                        {
                            filteredIntegerAndFixedPointChoices.Add(choice);
                        }
                    }

                    // The list is reassigned only when its contents differ, by element equality,
                    // so repeated can-execute queries don't replace an equal list.
                    if (choiceCommandParameter.Choices == null ||
                        !choiceCommandParameter.Choices.SequenceEqual(filteredIntegerAndFixedPointChoices))
                        choiceCommandParameter.Choices = filteredIntegerAndFixedPointChoices;

                    // Floating and complex selections get their chosen entry from the formatter
                    // prefix, and integer/fixed-point selections get it from the radix. In both
                    // cases, any disagreement shows DoesNotMatch.
                    if (allFloatingPoint || allComplex)
                    {
                        // For example, two Doubles whose formatters both carry the SI prefix show
                        // SystemInternational. If one of them carries the floating prefix instead,
                        // the result is DoesNotMatch.
                        NumericTextBoxDisplayFormat firstPrefix = ConvertValueFormatterToDisplayFormat(GetNumericModel(selection.First())
                            .GetViewNumericValueFormatter());
                        bool allCompare = selection.All(
                            model =>
                                ConvertValueFormatterToDisplayFormat(GetNumericModel(model).GetViewNumericValueFormatter()) ==
                                firstPrefix);
                        choiceCommandParameter.Chosen = allCompare
                            ? firstPrefix
                            : NumericTextBoxDisplayFormat.DoesNotMatch;
                    }
                    else
                    {
                        NumericTextBoxDisplayFormat firstFormat = GetDisplayFormatFromRadix(GetNumericModel(
                            selection.First()).Radix);
                        bool allCompare = selection.All(
                            model => GetDisplayFormatFromRadix(GetNumericModel(model).Radix) ==
                                firstFormat);
                        choiceCommandParameter.Chosen = allCompare
                            ? firstFormat
                            : NumericTextBoxDisplayFormat.DoesNotMatch;
                    }
                }
                else
                {
                    // A mixed selection leaves the control visible but empty and disabled.
                    choiceCommandParameter.Choices = _noFormatChoices;
                    result = false;
                }

                choiceCommandParameter.Visible = true;
            }

            return result;
        }

        /// <summary>
        /// Adds display format content for the numeric property set command.
        /// </summary>
        public static void AddDisplayFormatContent(this ICommandPresentationContext context)
        {
            // Registers the command with a combo-box factory that creates no label of its own.
            context.Add(SetDisplayFormatCommand,
                new ChoiceComboBoxFactory {CreateLabel = false});
        }
    }
}
