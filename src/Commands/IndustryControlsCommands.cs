/*
 * Defines the designer ribbon and configuration-pane commands for the fuel gauge, tachometer,
 * speedometer and odometer controls, plus the warning-arc settings shared by vehicle numeric
 * controls. Property bindings are static PropertySymbolCommand fields. Choice-style settings
 * (speedometer units, sweep presets, odometer digit counts, warning-arc visibility) are
 * ShellSelectionRelayCommand items that pair two handlers. A can-execute handler sets the item's
 * checked state from the selection, usually from its first matching model. An execute handler
 * writes the command's parameter onto the matching models as one named change. The sweep and digit
 * item lists are built lazily on first read and cached in static fields, and the Add...Content and
 * CreateIndustryControlCommandContent methods lay the commands out as combo-box groups in a
 * presentation context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using NationalInstruments.Composition;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Commands;
using NationalInstruments.Controls.Converters;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.MocCommon.Design;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Commands
{
    /// <summary>
    /// This class contains shell commands for industry controls
    /// </summary>
    public static class IndustryControlsCommands
    {
        /// <summary>
        /// New command to bind the WarningArcPercentage property of FuelGauge
        /// </summary>
        public static readonly PropertySymbolCommand BindWarningArcPercentage =
            new PropertySymbolCommand(
                FuelGaugeModel.WarningArcPercentageSymbol,
                IntervalPropertySymbolDataModel.GetCreator())
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_BindWarningArcPercentage_LabelTitle,
                UniqueId = "NI.NumericCommands:SetWarningArcPercentageCommand"
            };

        /// <summary>
        /// New command to bind the LowFuelBrush property of FuelGauge
        /// </summary>
        public static readonly PropertySymbolCommand BindLowFuelBrush =
            new PropertySymbolCommand(
                FuelGaugeModel.LowFuelBrushSymbol,
                UIModelPropertySymbolDataModel.GetCreator())
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_BindLowFuelBrush_LabelTitle,
                SupportsEmptySelection = true,
                UniqueId = "NI.IndustryControlsRibbonCommands:SetLowFuelBrushCommand",
                Converter = new BrushToSMBrushConverter() { ConvertToSMBrush = false }
            };
        
        /// <summary>
        /// Command to bind the WarningArcThreshold property of Tachometer
        /// </summary>
        public static readonly PropertySymbolCommand BindWarningArcThreshold =
                        new PropertySymbolCommand(
                            TachometerModel.WarningArcThresholdSymbol,
                            IntervalPropertySymbolDataModel.GetCreator())
        {
            LabelTitle = LocalizedStrings.IndustryControlsCommands_BindWarningArcThreshold_LabelTitle,
            UniqueId = "NI.NumericCommands:SetWarningArcThresholdCommand"
        };

        /// <summary>
        /// Command to bind the Label of Tachometer
        /// </summary>
        public static readonly PropertySymbolCommand BindTachometerLabel =
            new PropertySymbolCommand(
                TachometerModel.TachometerLabelSymbol,
                UIModelPropertySymbolDataModel.GetCreator())
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_BindTachometerLabel_LabelTitle,
                UniqueId = "NI.NumericCommands:SetTachometerLabelCommand",
                UIType = "textBox"
            };

        /// <summary>
        /// Command to bind the SpeedometerWarningArcThreshold of Speedometer
        /// </summary>
        public static readonly PropertySymbolCommand BindSpeedometerWarningArcThreshold =
            new PropertySymbolCommand(
                SpeedometerModel.WarningArcThresholdSymbol,
                IntervalPropertySymbolDataModel.GetCreator())
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_BindSpeedometerWarningArcThreshold_LabelTitle,
                UniqueId = "NI.NumericCommands:SetArcThresholdCommand"
            };

        /// <summary>
        /// Converter for the dependent-scale checkbox below. By its match table only Visible pairs
        /// with true, and any value without a match falls back to the default pair of Collapsed and
        /// false, so Hidden also reads as unchecked.
        /// </summary>
        private static readonly MatchedValueConverter VisibilityConverter = new MatchedValueConverter
        {
            DefaultValue = Visibility.Collapsed,
            DefaultResult = false,
            Matches =
            {
                new MatchPair() { Value = Visibility.Visible, Result = true }
            }
        };

        /// <summary>
        /// Command for indicating that the control requires input from a Scale Label Control to correctly display its label markings.
        /// </summary>
        public static readonly PropertySymbolCommand BindDependentScaleVisibility =
                                new PropertySymbolCommand(
                                    SpeedometerModel.DependentScaleVisibilitySymbol,
                                    UIModelPropertySymbolDataModel.GetCreator(),
                                    VisibilityConverter)
                                {
                                    LabelTitle = LocalizedStrings.IndustryControlsCommands_BindDependentScaleVisibility_LabelTile,
                                    UniqueId = "NI.IndustryControlsRibbonCommands:DependentScaleVisibilityCommand",
                                    UIType = "checkBox"
                                };

        /// <summary>
        /// Command to set the scale of the Speedometer control.
        /// </summary>
        public static readonly ICommandEx SetSpeedometerScaleTypeCommand =
                 new ShellSelectionRelayCommand(null, CanExecuteSetSpeedometerScaleType)
                 {
                     LabelTitle = LocalizedStrings.IndustryControlsCommands_SetSpeedometerScaleTypeCommand_LabelTile,
                     UniqueId = "NI.IndustryControlsRibbonCommands:SetSpeedometerScaleTypeCommand"
                 };

        /// <summary>
        /// Command to display the Miles Per Hour (Mph) scale for the Speedometer control
        /// </summary>
        public static readonly ICommandEx SetSpeedometerMphCommand =
            new ShellSelectionRelayCommand(SetSpeedometerScaleType, CanSetSpeedometerMphHandler)
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_SetSpeedometerMphCommand_LabelTile,
                SmallImageSource = ResourceHelpers.LoadImage(typeof(IndustryControlsCommands), "Resources/SetMph_16x16.png"),
                UniqueId = "NI.IndustryControlsRibbonCommands:SetSpeedometerMph"
            }.SetParameter(SpeedometerScaleType.Mph);

        /// <summary>
        /// Command to Display the Kilometer Per Hour (Kph) scale for the Speedometer control
        /// </summary>
        public static readonly ICommandEx SetSpeedometerKphCommand =
            new ShellSelectionRelayCommand(SetSpeedometerScaleType, CanSetSpeedometerKphHandler)
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_SetSpeedometerKphCommand_LabelTitle,
                SmallImageSource = ResourceHelpers.LoadImage(typeof(IndustryControlsCommands), "Resources/SetKph_16x16.png"),
                UniqueId = "NI.IndustryControlsRibbonCommands:SetSpeedometerKph"
            }.SetParameter(SpeedometerScaleType.Kph);

        /// <summary>
        /// Visibility handler for the speedometer scale-type header, which has no execute action of
        /// its own. It shows the group when at least one selected view model wraps a
        /// SpeedometerModel and hides it otherwise, including for an empty selection.
        /// </summary>
        private static bool CanExecuteSetSpeedometerScaleType(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host,
            DocumentEditSite site)
        {
            // Make command visible only if the control is a Speedometer control
            parameter.Visible = selection.Any(viewModel => viewModel.Model is SpeedometerModel);
            // Returning true keeps the header enabled; whether it appears is decided only by the
            // Visible flag set above.
            return true;
        }

        /// <summary>
        /// Checks the Mph item when the first speedometer in the selection uses the Mph scale. The
        /// cast requires the parameter to be checkable, which the combo items created with
        /// SetParameter are expected to be.
        /// </summary>
        private static bool CanSetSpeedometerMphHandler(
            ICommandParameter parameter,
            IEnumerable<IViewModel> selection,
            ICompositionHost host,
            DocumentEditSite site)
        {
            ((ICheckableCommandParameter)parameter).IsChecked = GetScaleTypeMph(selection);
            return true;
        }

        /// <summary>
        /// Mirror of the Mph handler: Kph is checked whenever the Mph test is false, so one of the
        /// two items is always checked. With no speedometer selected, GetScaleTypeMph returns false
        /// and Kph shows as checked.
        /// </summary>
        private static bool CanSetSpeedometerKphHandler(
            ICommandParameter parameter,
            IEnumerable<IViewModel> selection,
            ICompositionHost host,
            DocumentEditSite site)
        {
            ((ICheckableCommandParameter)parameter).IsChecked = !GetScaleTypeMph(selection);
            return true;
        }

        /// <summary>
        /// Reads the scale type from the first speedometer only, so in a mixed selection of Mph and
        /// Kph speedometers the first one decides what the combo shows.
        /// </summary>
        private static bool GetScaleTypeMph(IEnumerable<IViewModel> selection)
        {
            var speedometerControls = GetSpeedometerControls(selection);
            // Stays false when the selection holds no speedometer.
            var scaleType = false;
            // Reuses the sequence if it is already a list, otherwise materializes it once so Any
            // and ElementAt do not each re-run the LINQ query over the selection.
            var enumerable = speedometerControls as IList<SpeedometerModel> ?? speedometerControls.ToList();
            if (enumerable.Any())
            {
                // Equals compares the two boxed enum values, so this is true only when the first
                // speedometer's ScaleType is Mph.
                scaleType = Equals(enumerable.ElementAt(0).ScaleType,
                    SpeedometerScaleType.Mph);
            }
            return scaleType;
        }

        /// <summary>
        /// Projects each view model to its model and keeps only SpeedometerModel instances; OfType
        /// drops other control types and null models.
        /// </summary>
        private static IEnumerable<SpeedometerModel> GetSpeedometerControls(IEnumerable<IViewModel> selection)
        {
            return selection.Select(viewModel => viewModel.Model)
                .OfType<SpeedometerModel>();
        }


        /// <summary>
        /// Execute handler shared by the Mph and Kph commands. The target scale comes from the
        /// value attached with SetParameter, so the parameter must be a SpeedometerScaleType or the
        /// unboxing cast fails.
        /// </summary>
        private static void SetSpeedometerScaleType(
            ICommandParameter parameter,
            IEnumerable<IViewModel> selection,
            ICompositionHost host,
            DocumentEditSite site)
        {
            // Only speedometer models pass the Where filter, so the cast back to SpeedometerModel
            // inside the setter holds; the string passed to TransactOnElements is the name of the
            // change.
            selection
                .Where(viewmodel => viewmodel.Model is SpeedometerModel)
                .Select(viewmodel => viewmodel.Model)
                .OfType<UIModel>()
                .TransactOnElements("Change Speedometer Scale Type",
                    model =>
                    {
                       ((SpeedometerModel)model).ScaleType =
                        (SpeedometerScaleType)parameter.Parameter;
                    });
        }

        /// <summary>
        /// This method intializes the presentation content for the sweep type ribbon commands.
        /// </summary>
        public static void AddSweepTypeContent(ICommandPresentationContext context)
        {
            // Builds a combo box headed by SetSweepTypeCommand whose items are the preset sweep
            // commands; the items are added inside the using scope so they belong to this group.
            using (context.AddGroup(SetSweepTypeCommand, ComboBoxLayoutFactory.ForConfigurationPane))
            {
                // Reading SweepRibbonCommands here builds the preset list on first use.
                foreach (var command in SweepRibbonCommands)
                {
                    context.Add(command, ComboBoxItemFactory.ForConfigurationPane);
                }
            }
        }

        /// <summary>
        /// This command sets the start angle and sweep angle for the selected Tachometer or Speedometer control
        /// </summary>
        public static readonly ISelectionCommand SetSweepTypeCommand =
            new ShellSelectionRelayCommand(null)
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_SetSweepTypeCommand_LabelTitle,
                LargeImageSource = ResourceHelpers.LoadImage(typeof(IndustryControlsCommands), "Resources/SetSweep_32x32.png"),
                SmallImageSource = ResourceHelpers.LoadImage(typeof(IndustryControlsCommands), "Resources/SetSweep_16x16.png"),
                UniqueId = "NI.NumericCommands:SweepCommands"
            };

        /// <summary>
        /// Preset arcs given as start angle and sweep angle; each entry becomes one combo item in
        /// InitializeSweepRibbonCommands. The image file names and unique IDs are formed from these
        /// numbers, so changing a pair also needs matching image resources. Example: (240, -300)
        /// ends at 240 + -300 = -60.
        /// </summary>
        private static readonly ArcSweep[] SweepAngles = {
            new ArcSweep(240, -300),
            new ArcSweep(215, -250),
            new ArcSweep(180, -180),
            new ArcSweep(225, -180),
            new ArcSweep(145, -180),
        };

        /// <summary>
        /// Cached preset commands; null until SweepRibbonCommands is first read.
        /// </summary>
        private static IEnumerable<ICommandEx> _sweepRibbonCommands;

        /// <summary>
        /// Gets a collection of commands to set scale sweep.
        /// </summary>
        public static IEnumerable<ICommandEx> SweepRibbonCommands
        {
            get
            {
                // First read builds the list; later reads return the same list and the same
                // command objects.
                if (_sweepRibbonCommands == null)
                {
                    InitializeSweepRibbonCommands();
                }
                return _sweepRibbonCommands;
            }
        }

        /// <summary>
        /// Creates one checkable command per SweepAngles entry, each carrying its ArcSweep as the
        /// parameter that HandleSetSweep and HandleCanSetSweep unbox.
        /// </summary>
        private static void InitializeSweepRibbonCommands()
        {
            // The relay command is cast to ShellCommandInstance before SetParameter is chained.
            // The closing ToList runs the Select once; left as a deferred query, each enumeration
            // would build new command objects.
            _sweepRibbonCommands = SweepAngles.Select(sweep =>
            (ShellCommandInstance)new ShellSelectionRelayCommand(HandleSetSweep, HandleCanSetSweep)
            {
                // For (240, -300) the images resolve to Resources/SetSweep240_-300_32x32.png and
                // Resources/SetSweep240_-300_16x16.png, the ID is
                // NI.NumericCommands:SweepAngle240_-300Command, and the label is 240, then the
                // localized text, then the end angle -60.
                LargeImageSource = ResourceHelpers.LoadImage(typeof(IndustryControlsCommands),
                            $"Resources/SetSweep{sweep.StartAngle}_{sweep.SweepAngle}_32x32.png"),
                SmallImageSource = ResourceHelpers.LoadImage(typeof(IndustryControlsCommands),
                    $"Resources/SetSweep{sweep.StartAngle}" + "_" + $"{sweep.SweepAngle}_16x16.png"),
                UniqueId = $"NI.NumericCommands:SweepAngle{sweep.StartAngle}" + "_" + $"{sweep.SweepAngle}" + "Command",
                LabelTitle = $"{sweep.StartAngle}" + LocalizedStrings.IndustryControlsCommands_InitializeSweepRibbonCommands_LabelTitle +
                             $@"{sweep.StartAngle + sweep.SweepAngle}"
            }.SetParameter(sweep))
                .Cast<ICommandEx>().ToList();
        }

        /// <summary>
        /// Applies the chosen preset by assigning ScaleArc on every selected speedometer or
        /// tachometer; other controls in the selection are left unchanged.
        /// </summary>
        private static void HandleSetSweep(
            ICommandParameter parameter,
            IEnumerable<IViewModel> selection,
            ICompositionHost host,
            DocumentEditSite site)
        {
            // The ArcSweep attached by SetParameter in InitializeSweepRibbonCommands.
            ArcSweep sweepAngle = (ArcSweep)parameter.Parameter;
            // The filter admits only speedometer and tachometer models, which the setter then
            // treats as VehicleNumericControlModel to reach ScaleArc.
            selection
                .Where(viewModel => viewModel.Model is SpeedometerModel || viewModel.Model is TachometerModel)
                .Select(viewModel => viewModel.Model)
                .OfType<UIModel>()
                .TransactOnElements("Change Sweep", (model) =>
                {
                    ((VehicleNumericControlModel)model).ScaleArc = sweepAngle;
                });
        }
        /// <summary>
        /// Checks the combo item whose preset matches the scale arc of the first speedometer or
        /// tachometer in the selection.
        /// </summary>
        private static bool HandleCanSetSweep(
            ICommandParameter parameter,
            IEnumerable<IViewModel> selection,
            ICompositionHost host,
            DocumentEditSite site)
        {
            ArcSweep sweepAngle = (ArcSweep)parameter.Parameter;
            ((ICheckableCommandParameter)parameter).IsChecked = GetSweepAngle(selection, sweepAngle);
            return true;
        }

        /// <summary>
        /// Compares the ScaleArc of the first selected speedometer or tachometer with the given
        /// preset. When none is selected, a default-constructed ArcSweep is compared instead.
        /// </summary>
        private static bool GetSweepAngle(IEnumerable<IViewModel> selection, ArcSweep sweepAngle)
        {
            IEnumerable<VehicleNumericControlModel> vehicleControls = GetSweepVehicleControls(selection);
            // Fallback compared against when the selection holds no speedometer or tachometer.
            ArcSweep checkScaleArc = new ArcSweep();
            // Materializes the query once so Any and ElementAt do not evaluate it twice.
            IEnumerable<VehicleNumericControlModel> enumerable = vehicleControls as IList<VehicleNumericControlModel> ?? vehicleControls.ToList();
            if (enumerable.Any())
            {
                checkScaleArc = enumerable.ElementAt(0).ScaleArc;
            }
            // Both angles must agree to within 0.000001. Example: a control whose ScaleArc is
            // (180, -180) checks only the 180/-180 item; the 225/-180 item matches on sweep but
            // fails on start angle.
            return (Math.Abs(checkScaleArc.StartAngle - sweepAngle.StartAngle) < 0.000001) && (Math.Abs(checkScaleArc.SweepAngle - sweepAngle.SweepAngle) < 0.000001);
        }

        /// <summary>
        /// Keeps the models that are speedometers or tachometers and casts them to
        /// VehicleNumericControlModel so ScaleArc can be read.
        /// </summary>
        private static IEnumerable<VehicleNumericControlModel> GetSweepVehicleControls(IEnumerable<IViewModel> selection)
        {
            return selection.Select(viewModel => viewModel.Model).Where(model => model is SpeedometerModel || model is TachometerModel).Cast<VehicleNumericControlModel>();
        }

        /// <summary>
        /// Cached fractional-digit items; null until OdometerFractionalDigitsCommands is first
        /// read.
        /// </summary>
        private static IEnumerable<ICommandEx> _odometerFractionalDigitsCommands;
        /// <summary>
        /// Cached integer-digit items; null until OdometerIntegerDigitsCommands is first read.
        /// </summary>
        private static IEnumerable<ICommandEx> _odometerIntegerDigitsCommands;
        /// <summary>
        /// Builds twelve fractional-digit items, for counts 1 through 12. Each carries its count as
        /// an int parameter that the change and can-change handlers unbox.
        /// </summary>
        private static void InitializeOdometerFractionalDigitsCommands()
        {
            var commands = new List<ICommandEx>();
            // These loop bounds set the range offered in the combo box; a count outside 1 to 12
            // has no item, so none shows checked.
            for (var digitCount = 1; digitCount <= 12; digitCount++)
            {
                // The UniqueId embeds the count, for example
                // NI.NumericCommands:FractionalDigits3Command for 3.
                var command = new ShellSelectionRelayCommand(ChangeOdometerFractionalDigitCount, CanChangeOdometerFractionalDigitCount)
                {
                    LabelTitle = digitCount.ToString(CultureInfo.CurrentCulture), // Intentionally not localized, we want the number.
                    UniqueId = "NI.NumericCommands:FractionalDigits" + $"{digitCount}" + "Command"
                }.SetParameter(digitCount);
                commands.Add(command);
            }
            // The field is assigned only after the list is complete, so the cache never holds a
            // partly built list.
            _odometerFractionalDigitsCommands = commands;
        }
        /// <summary>
        /// Same shape as the fractional builder, but for the integer part: counts 1 through 12
        /// wired to the integer-count handlers.
        /// </summary>
        private static void InitializeOdometerIntegerDigitsCommands()
        {
            var commands = new List<ICommandEx>();
            for (var digitCount = 1; digitCount <= 12; digitCount++)
            {
                // Example ID for a count of 5: NI.NumericCommands:IntegerDigits5Command.
                var command = new ShellSelectionRelayCommand(ChangeOdometerIntegerDigitCount, CanChangeOdometerIntegerDigitCount)
                {
                    LabelTitle = digitCount.ToString(CultureInfo.CurrentCulture), // Intentionally not localized, we want the number.
                    UniqueId = "NI.NumericCommands:IntegerDigits" + $"{digitCount}" + "Command"
                }.SetParameter(digitCount);

                // now add it to list of commands
                commands.Add(command);
            }
            _odometerIntegerDigitsCommands = commands;
        }

        /// <summary>
        /// Gets a collection of commands to change the number of fractional digits.
        /// </summary>
        public static IEnumerable<ICommandEx> OdometerFractionalDigitsCommands
        {
            get
            {
                // First read builds the twelve items; later reads return the cached list.
                if (_odometerFractionalDigitsCommands == null)
                {
                    InitializeOdometerFractionalDigitsCommands();
                }
                return _odometerFractionalDigitsCommands;
            }
        }
        /// <summary>
        /// Gets a collection of commands to change the number of integer digits.
        /// </summary>
        public static IEnumerable<ICommandEx> OdometerIntegerDigitsCommands
        {
            get
            {
                // First read builds the twelve items; later reads return the cached list.
                if (_odometerIntegerDigitsCommands == null)
                {
                    InitializeOdometerIntegerDigitsCommands();
                }
                return _odometerIntegerDigitsCommands;
            }
        }

        /// <summary>
        /// This method adds the presentation content for the odometer digit commands.
        /// </summary>
        public static void AddOdometerDigitContent(ICommandPresentationContext context)
        {
            // Adds two combo boxes, fractional digits first and then integer digits, each header
            // command paired with its twelve items inside its own group scope.
            using (context.AddGroup(SetOdometerFractionDigitsCommand, ComboBoxLayoutFactory.ForConfigurationPane))
            {
                // Reading the property builds the list on first use.
                foreach (var command in OdometerFractionalDigitsCommands)
                {
                    context.Add(command, ComboBoxItemFactory.ForConfigurationPane);
                }
            }
            // The integer group is opened only after the fractional group's scope has closed, so
            // the two item sets stay in separate combo boxes.
            using (context.AddGroup(SetOdometerIntegerDigitsCommand, ComboBoxLayoutFactory.ForConfigurationPane))
            {
                foreach (var command in OdometerIntegerDigitsCommands)
                {
                    context.Add(command, ComboBoxItemFactory.ForConfigurationPane);
                }
            }
        }

        /// <summary>
        /// This command sets the number of integer digits displayed by the selected odometer control(s)
        /// </summary>
        public static readonly ISelectionCommand SetOdometerIntegerDigitsCommand =
            new ShellSelectionRelayCommand(null)
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_SetOdometerIntegerDigitsCommand_LabelTitle,
                LargeImageSource = ResourceHelpers.LoadImage(typeof(NumericDesignerCommands), "Resources/IntegerDigits_32x32.png"),
                SmallImageSource = ResourceHelpers.LoadImage(typeof(NumericDesignerCommands), "Resources/IntegerDigits_16x16.png"),
                UniqueId = "NI.NumericCommands:SetOdometerIntegerDigitsCommand"
            };

        /// <summary>
        /// This command sets the number digits displayed to the right of the decimal by the selected odometer control(s)
        /// </summary>
        public static readonly ISelectionCommand SetOdometerFractionDigitsCommand =
            new ShellSelectionRelayCommand(null)
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_SetOdometerFractionDigitsCommand_LabelTitle,
                LargeImageSource = ResourceHelpers.LoadImage(typeof(NumericDesignerCommands), "Resources/FractionalDigits_32x32.png"),
                SmallImageSource = ResourceHelpers.LoadImage(typeof(NumericDesignerCommands), "Resources/FractionalDigits_16x16.png"),
                UniqueId = "NI.NumericCommands:SetOdometerFractionDigitsCommand"
            };

        /// <summary>
        /// This command is used to set the background brush setting on the selected odometer control
        /// </summary>
        public static readonly PropertySymbolCommand BindFractionBackground =
            new PropertySymbolCommand(OdometerModel.FractionBackgroundSymbol,
                UIModelPropertySymbolDataModel.GetCreator())
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_BindFractionBackground_LabelTilte,
                UniqueId = "NI.IndustryControlsRibbonCommands:FractionBackgroundCommand",
                Converter = new BrushToSMBrushConverter { ConvertToSMBrush = false }
            };

        /// <summary>
        /// This command is used to set the foreground brush setting on the selected odometer control
        /// </summary>
        public static readonly PropertySymbolCommand BindFractionForeground =
            new PropertySymbolCommand(OdometerModel.FractionForegroundSymbol,
                UIModelPropertySymbolDataModel.GetCreator())
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_BindFractionForeground_LabelTilte,
                UniqueId = "NI.IndustryControlsRibbonCommands:FractionForegroundCommand",
                Converter = new BrushToSMBrushConverter { ConvertToSMBrush = false }
            };

        /// <summary>
        /// This command is used to toggle the use animation on the selected odometer control
        /// </summary>
        public static readonly PropertySymbolCommand BindUseAnimation =
            new PropertySymbolCommand(OdometerModel.UseAnimationSymbol,
                UIModelPropertySymbolDataModel.GetCreator())
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_BindUseAnimation_LabelTitle,
                UniqueId = "NI.IndustryControlsRibbonCommands:UseAnimationCommand",
                UIType = "checkBox"
            };

        /// <summary>
        /// This command is used to set the pointer brush setting on the selected tacho control, indicator control, speedometer control, and numeric pointer control
        /// </summary>
        public static readonly PropertySymbolCommand BindPointerBrush =
            new PropertySymbolCommand(VehicleNumericControlModel.PointerBrushSymbol,
                UIModelPropertySymbolDataModel.GetCreator())
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_BindPointerBrush_LabelTitle,
                LargeImageSource = ResourceHelpers.LoadImage(typeof(ShapeViewModel), "SourceModel/Design/Resources/ShapeStrokeBrush_32x32.png"),
                UniqueId = "NI.IndustryControlsRibbonCommands:PointerBrushCommand",
                Converter = new BrushToSMBrushConverter { ConvertToSMBrush = false }
            };

        /// <summary>
        /// This command is used to set the warning arc setting on the selected tacho control, indicator control, fuel gauge control, speedometer control, and numeric pointer control
        /// </summary>
        public static readonly PropertySymbolCommand BindWarningArcBrush =
            new PropertySymbolCommand(VehicleNumericControlModel.WarningArcBrushSymbol,
                UIModelPropertySymbolDataModel.GetCreator())
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_BindWarningArcBrush_LabelTitle,
                UniqueId = "NI.IndustryControlsRibbonCommands:WarningArcBrushCommand",
                Converter = new BrushToSMBrushConverter { ConvertToSMBrush = false }
            };

        /// <summary>
        /// This command switches between warning arc visibility states for the <see cref="VehicleNumericControlModel.WarningArcVisibility"/> line.
        /// </summary>
        public static readonly ICommandEx SetWarningArcVisibilityTypeCommand =
            new ShellSelectionRelayCommand(null, CanExecuteSetWarningArcVisibilityType)
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_SetWarningArcVisibilityTypeCommand_LabelTitle,
                UniqueId = "NI.IndustryControlsRibbonCommands:SetWarningArcVisibilityTypeCommand"
            };

        /// <summary>
        /// This command sets the warning arc visibility state to Hidden.
        /// </summary>
        public static readonly ICommandEx SetWarningArcVisibilityHiddenCommand =
            new ShellSelectionRelayCommand(SetWarningArcVisibilityType, CanSetWarningArcVisibilityHandler)
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_SetWarningArcVisibilityHiddenCommand_LabelTitle,
                UniqueId = "NI.IndustryControlsRibbonCommands:SetWarningArcHidden"
            }.SetParameter(Visibility.Hidden);

        /// <summary>
        /// This command sets the warning arc visibility state to Visible.
        /// </summary>
        public static readonly ICommandEx SetWarningArcVisibilityVisibleCommand =
            new ShellSelectionRelayCommand(SetWarningArcVisibilityType, CanSetWarningArcVisibilityHandler)
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_SetWarningArcVisibilityVisibleCommand_LabelTitle,
                UniqueId = "NI.IndustryControlsRibbonCommands:SetWarningArcVisible"
            }.SetParameter(Visibility.Visible);

        /// <summary>
        /// This command sets the warning arc visibility state to Collapsed.
        /// </summary>
        public static readonly ICommandEx SetWarningArcVisibilityCollapsedCommand =
            new ShellSelectionRelayCommand(SetWarningArcVisibilityType, CanSetWarningArcVisibilityHandler)
            {
                LabelTitle = LocalizedStrings.IndustryControlsCommands_SetWarningArcVisibilityCollapsedCommand_LabelTitle,
                UniqueId = "NI.IndustryControlsRibbonCommands:SetWarningArcCollapsed"
            }.SetParameter(Visibility.Collapsed);

        /// <summary>
        /// Checks the integer-digit item whose count equals the IntegerCount value that
        /// ShellCommandHelpers reports for the selected odometers.
        /// </summary>
        private static bool CanChangeOdometerIntegerDigitCount(
            ICommandParameter parameter,
            IEnumerable<IViewModel> selection,
            ICompositionHost host,
            DocumentEditSite site)
        {
            // Unboxes the int attached by SetParameter in InitializeOdometerIntegerDigitsCommands.
            var digitCount = (int)parameter.Parameter;
            // The selector reads IntegerCount from each OdometerModel. The result is compared with
            // this item's count, so at most the one matching item among the twelve shows checked.
            var commonValue = ShellCommandHelpers.GetSelectedValue(
                selection,
                (OdometerModel model) => model.IntegerCount);
            ((ICheckableCommandParameter)parameter).IsChecked = commonValue == digitCount;
            return true;
        }

        /// <summary>
        /// Writes the chosen integer-digit count to the selected odometers as one named change.
        /// </summary>
        private static void ChangeOdometerIntegerDigitCount(
            ICommandParameter parameter,
            IEnumerable<IViewModel> selection,
            ICompositionHost host,
            DocumentEditSite site)
        {
            var digitCount = (int)parameter.Parameter;
            // GetSelectedModels is asked for OdometerModel instances, and the setter assigns the
            // same count to each one it yields.
            ShellCommandHelpers.GetSelectedModels<OdometerModel>(selection)
                .TransactOnElements("Change integer digit count", (model) =>
                    {
                        model.IntegerCount = digitCount;
                    });
        }

        /// <summary>
        /// Checks the fractional-digit item whose count equals the FractionDigitCount value that
        /// ShellCommandHelpers reports for the selected odometers.
        /// </summary>
        private static bool CanChangeOdometerFractionalDigitCount(
            ICommandParameter parameter,
            IEnumerable<IViewModel> selection,
            ICompositionHost host,
            DocumentEditSite site)
        {
            // Unboxes the int attached by SetParameter in
            // InitializeOdometerFractionalDigitsCommands.
            var digitCount = (int)parameter.Parameter;
            var commonValue = ShellCommandHelpers.GetSelectedValue(
                selection,
                (OdometerModel model) => model.FractionDigitCount);
            ((ICheckableCommandParameter)parameter).IsChecked = commonValue == digitCount;
            return true;
        }

        /// <summary>
        /// Writes the chosen fractional-digit count to the selected odometers as one named change.
        /// </summary>
        private static void ChangeOdometerFractionalDigitCount(
            ICommandParameter parameter,
            IEnumerable<IViewModel> selection,
            ICompositionHost host,
            DocumentEditSite site)
        {
            var digitCount = (int)parameter.Parameter;
            // The same count goes to every OdometerModel that GetSelectedModels yields.
            ShellCommandHelpers.GetSelectedModels<OdometerModel>(selection)
                .TransactOnElements("Change fractional digit count", (model) =>
                    {
                        model.FractionDigitCount = digitCount;
                    });
        }

        /// <summary>
        /// Visibility handler for the warning-arc combo header, which has no execute action: the
        /// header is shown when any selected model is a VehicleNumericControlModel and hidden
        /// otherwise.
        /// </summary>
        private static bool CanExecuteSetWarningArcVisibilityType(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            // Make command visible only if the control is a vehicle numeric control
            parameter.Visible = selection.Any(viewModel => viewModel.Model is VehicleNumericControlModel);
            return true;
        }

        /// <summary>
        /// Shared by the Hidden, Visible and Collapsed items. Each one compares its own Visibility
        /// parameter with the first vehicle control's WarningArcVisibility.
        /// </summary>
        private static bool CanSetWarningArcVisibilityHandler(
            ICommandParameter parameter,
            IEnumerable<IViewModel> selection,
            ICompositionHost host,
            DocumentEditSite site)
        {
            // Unboxes the Visibility value attached by SetParameter on the item.
            var visibilityParameter = (Visibility)parameter.Parameter;
            ((ICheckableCommandParameter)parameter).IsChecked = GetWarningArcVisibilityTypeHidden(selection, visibilityParameter);
            return true;
        }

        /// <summary>
        /// Used for all three visibility items. Returns true only when at least one vehicle numeric
        /// control is selected and the first one's WarningArcVisibility equals the parameter, so
        /// with no such control every item is unchecked.
        /// </summary>
        private static bool GetWarningArcVisibilityTypeHidden(IEnumerable<IViewModel> selection, Visibility visibilityParameter)
        {
            IEnumerable<VehicleNumericControlModel> warningArcVehicleControls = GetWarningArcVisibilityControls(selection);
            // Materializes the query once so Any and ElementAt do not evaluate it twice.
            var enumerable = warningArcVehicleControls as IList<VehicleNumericControlModel> ?? warningArcVehicleControls.ToList();
            // The && short-circuits, so ElementAt(0) is only reached on a non-empty list.
            return enumerable.Any() && visibilityParameter == enumerable.ElementAt(0).WarningArcVisibility;
        }

        /// <summary>
        /// Projects each view model to its model and keeps the VehicleNumericControlModel
        /// instances, dropping nulls and other control types.
        /// </summary>
        private static IEnumerable<VehicleNumericControlModel> GetWarningArcVisibilityControls(IEnumerable<IViewModel> selection)
        {
            return selection.Select(viewModel => viewModel.Model)
                .OfType<VehicleNumericControlModel>();
        }

        /// <summary>
        /// Execute handler for the three visibility items. It assigns the parameter's Visibility to
        /// WarningArcVisibility on each selected vehicle numeric control as one named change.
        /// </summary>
        private static void SetWarningArcVisibilityType(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            // The Where filter ensures the cast to VehicleNumericControlModel inside the setter
            // succeeds.
            selection
                .Where(viewmodel => viewmodel.Model is VehicleNumericControlModel)
                .Select(viewmodel => viewmodel.Model)
                .OfType<UIModel>()
                .TransactOnElements("Change Speedometer Scale Type", model =>
                {
                    ((VehicleNumericControlModel)model).WarningArcVisibility = (Visibility)parameter.Parameter;
                });
        }

        /// <summary>
        /// Creates the commands content to be associated with the IndustryControlModel
        /// </summary>
        public static void CreateIndustryControlCommandContent(ICommandPresentationContext context, NumericControlModel model)
        {
            // Builds the configuration pane for a vehicle numeric control. It first removes the
            // listed commands that do not apply, then adds a settings group and a visual-style
            // group.
            using (context.AddConfigurationPaneContent())
            {
                // Remove commands not relevant to this model
                context.Remove(ConfigurationBasedSoftwareControlIndicatorCommands.ControlIndicatorCommand);
                // This entry is removed by its unique ID string rather than by a command object.
                context.Remove("NI.NumericCommands:SetNumericIntervalCommand");
                context.Remove(ConfigurationPaneCommands.FormatGroupCommand);

                // Add IndustryControlsCommands required shell commands
                using (context.AddGroup(MocCommonCommands.ControlSettingsCommand))
                {
                    // The text box factory is created from this model's ValueType, which is why
                    // the method takes the model as well as the context.
                    context.Add(SetMaximumValueCommand, new NumericTextBoxFactory(model.ValueType));
                    // Nested inside the control-settings group: a combo box headed by the
                    // warning-arc visibility command, whose visibility handler hides it unless a
                    // vehicle numeric control is selected.
                    using (context.AddGroup(SetWarningArcVisibilityTypeCommand, ComboBoxLayoutFactory.ForConfigurationPane))
                    {
                        // Items are added in Hidden, Visible, Collapsed order; each shares the
                        // same execute and can-execute handlers and differs only in its Visibility
                        // parameter.
                        context.Add(SetWarningArcVisibilityHiddenCommand, ComboBoxItemFactory.ForConfigurationPane);
                        context.Add(SetWarningArcVisibilityVisibleCommand, ComboBoxItemFactory.ForConfigurationPane);
                        context.Add(SetWarningArcVisibilityCollapsedCommand, ComboBoxItemFactory.ForConfigurationPane);
                    }
                }
                // The pointer and warning-arc brush bindings go in the visual-style group, each
                // with a ColorBoxFactory that has ColorOnly set.
                using (context.AddGroup(ConfigurationPaneCommands.VisualStyleGroupCommand))
                {
                    context.Add(BindPointerBrush, new ColorBoxFactory() { ColorOnly = true });
                    context.Add(BindWarningArcBrush, new ColorBoxFactory() { ColorOnly = true });
                }
            }
        }

        /// <summary>
        /// Command to set the maximum value of the selected vehicle numeric control(s)
        /// </summary>
        public static readonly PropertySymbolCommand SetMaximumValueCommand =
            new TypedNumericPropertySymbolCommand(
                VehicleNumericControlModel.MaximumValueSymbol,
                MinMaxPropertySymbolDataModel.GetCreator())
            {
                LabelTitle = NumericHeaders.NumericMaximumLabel,
                UniqueId = "NI.VehicleNumericCommands:SetNumericMaximumValueCommand",
            };
    }
}
