/*
 * Defines the shell commands that the HMI editor offers for graphs, charts and chart plots, plus a
 * helper that lays out the data history section of the configuration pane. Each relay command
 * pairs an execute method with a can-execute check. Both read the selection through
 * ShellCommandHelpers.GetSelectedModels and change models only inside named transactions. Property
 * symbol commands bind a text box or check box directly to a model property. Hold and unhold
 * depend on each other: each one enables itself from the HoldingData flag of the selected graphs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using NationalInstruments.CommonModel;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.Graphs;
using NationalInstruments.Controls.Numerics;
using NationalInstruments.Controls.Numerics.Design;
using NationalInstruments.Controls.Shell;
using NationalInstruments.CBSCommon.Controls.Factories;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Controls.ViewModels;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.PointByPoint.Graphs.Design;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using NationalInstruments.Utility;

namespace NationalInstruments.Hmi.Core.Commands
{
	/// <summary>
	/// Static command class. Defines the commands needed when interacting with a chart in the HMI
	/// </summary>
	public static partial class HmiGraphCommands
	{
        #region NonLocalized Resources
        /// <summary>
        /// Shared critical-severity message keyed "VisibleMaxOutOfRange". It is created once, with
        /// no owner element and an empty descriptor.
        /// </summary>
        private static readonly NationalInstruments.SourceModel.Message _visibleMaxOutOfRangeMessage = new Message(null, null, MessageSeverity.Critical, "VisibleMaxOutOfRange", MessageDescriptor.Empty);
        /// <summary>
        /// Warning that CanEnablePlotHighlighting puts on the highlighting check box when plot
        /// highlighting is on but no selected graph has plot-area highlighting enabled.
        /// </summary>
        private static readonly NationalInstruments.SourceModel.Message _plotAreaHighlightingDisabledMessage = new Message(null, null, MessageSeverity.Warning, "PlotAreaHighlightingDisabled", MessageDescriptor.Empty);
        #endregion
        /// <summary>
        /// The command to set a chart into held mode
        /// </summary>
        public static readonly ShellSelectionRelayCommand HoldGraphDataCommand = new ShellSelectionRelayCommand(HoldGraphData, CanHoldGraphData)
        {
            LabelTitle = LocalizedStrings.HmiGraphCommands_HoldGraphDataCommand_LabelTitle,
            UniqueId = "NI.HmiChartCommands:HoldGraphDataCommand",
            UIType = ShellCommandUITypes.Button
        };

        /// <summary>
        /// The command to release a chart from held mode
        /// </summary>
        public static readonly ShellSelectionRelayCommand UnholdGraphDataCommand = new ShellSelectionRelayCommand(UnholdGraphData, CanUnholdGraphData)
        {
            LabelTitle = LocalizedStrings.HmiGraphCommands_UnholdGraphDataCommand_LabelTitle,
            UniqueId = "NI.HmiChartCommands:UnholdGraphDataCommand",
            UIType = ShellCommandUITypes.Button
        };

		/// <summary>
		/// The command to enable or disable plot hihglighting on a chart
		/// </summary>
		public static readonly ShellSelectionRelayCommand EnablePlotHighlightingCommand = new ShellSelectionRelayCommand(EnablePlotHighlighting, CanEnablePlotHighlighting)
		{
			LabelTitle = LocalizedStrings.HmiGraphCommands_PlotHighlightingCommand_LabelTitle,
			UniqueId = "NI.HmiChartCommands:EnablePlotHighlightingCommand",
			UIType = ShellCommandUITypes.CheckBox
		};

        /// <summary>
        /// The commands to show in the context menu for a chart
        /// </summary>
        public static readonly IEnumerable<ShellCommandInstance> GraphContextMenuCommands = new List<ShellCommandInstance>()
        { 
			new ShellCommandInstance(HoldGraphDataCommand),
            new ShellCommandInstance(UnholdGraphDataCommand)
        };

        /// <summary>
        /// The command to adjust the history length of a chart
        /// </summary>
        public static readonly PropertySymbolCommand ChartHistoryLengthCommand = new PropertySymbolCommand(HmiChartModel.HistoryLengthSymbol, UIModelPropertySymbolDataModel.GetCreator())
        {
            LabelTitle = LocalizedStrings.ChartHistoryLengthLabel,
            UIType = ShellCommandUITypes.TextBox,
            UniqueId = "NI.HmiChartCommands:HistoryLengthCommand"
        };

        /// <summary>
        /// The command to adjust the history length of a XY graph
        /// </summary>
        public static readonly ICommandEx XYGraphHistoryLengthCommand = new ShellSelectionRelayCommand(SetXYGraphVisibleRange, CanSetXYGraphVisibleRange)
		{
            LabelTitle = LocalizedStrings.XYGraphHistoryLengthLabel,
			UniqueId = "NI.XYGraphCommands:HistoryLengthCommand",
		};

		/// <summary>
		/// The command to adjust the visible range of a chart
		/// </summary>
		public static readonly ICommandEx ChartVisibleRangeCommand = new ShellSelectionRelayCommand(SetChartVisibleRange, CanSetChartVisibleRange)
		{
			LabelTitle = LocalizedStrings.ChartVisibleRangeLabel,
			UniqueId = "NI.HmiChartCommands:ChartVisibleRangeCommand",
            Weight = 0.1
		};

		/// <summary>
		/// The command to provide a menu for the data history of a chart
		/// </summary>
		public static readonly ShellSelectionRelayCommand DataHistoryGroupCommand = new ShellSelectionRelayCommand()
		{
			LabelTitle = LocalizedStrings.DataHistory,
			UniqueId = "NI.HmiChartCommands:DataHistoryGroup",
			Weight = 0.102
		};

        /// <summary>
        /// The command to adjust the minimum time between chart updates
        /// </summary>
        public static readonly PropertySymbolCommand ResampleRateCommand = new PropertySymbolCommand(XYGraphModel.ResampleRateSymbol, UIModelPropertySymbolDataModel.GetCreator())
        {
            LabelTitle = LocalizedStrings.ResampleRateLabel,
            UIType = ShellCommandUITypes.TextBox,
            UniqueId = "NI.XYGraphCommands:ResampleRateCommand"
        };

        /// <summary>
        /// The command to provide a menu for styling charts
        /// </summary>
        public static readonly ShellSelectionRelayCommand VisualStyleCommand = new ShellSelectionRelayCommand()
        {
            LabelTitle = LocalizedStrings.VisualStyle,
            UniqueId = "NI.HmiChartCommands:VisualStyleGroup",
            Weight = 0.103
        };

        /// <summary>
        /// The minimum time range of the time axis
        /// </summary>
        public const double MinimumTimeAxisVisibilityRange = 0.001;
        /// <summary>
        /// Seconds in a minute: long-history graphs show their visible range in minutes.
        /// </summary>
        private const double SecondsPerMinute = 60.0;

        /// <summary>
        /// Enables Hold when at least one selected graph is not yet holding data. Example: with one
        /// held chart and one live chart selected, this returns true and CanUnholdGraphData also
        /// returns true, so both context menu entries are active. An empty selection, or one with
        /// no graph models, returns false.
        /// </summary>
        private static bool CanHoldGraphData(NationalInstruments.Core.ICommandParameter parameter, IEnumerable<IViewModel> selection, NationalInstruments.Composition.ICompositionHost host, NationalInstruments.Shell.DocumentEditSite site)
        {
            bool canExecute = false;

            foreach (HmiGraphModel model in ShellCommandHelpers.GetSelectedModels<HmiGraphModel>(selection))
            {
                if (model != null)
                {
                    // One non-holding graph is enough to set the result to true, and once it is
                    // true the OR keeps it true.
                    canExecute |= !model.HoldingData;
                }
            }

            return canExecute;
        }

        /// <summary>
        /// Puts the selected graphs into held mode inside a transaction named "Holding Data".
        /// </summary>
        private static void HoldGraphData(NationalInstruments.Core.ICommandParameter parameter, IEnumerable<IViewModel> selection, NationalInstruments.Composition.ICompositionHost host, NationalInstruments.Shell.DocumentEditSite site)
        {
            // The selection is read once into a collection, and both the loop and
            // TransactOnElements use it.
            ICollection<HmiGraphModel> models = ShellCommandHelpers.GetSelectedModels<HmiGraphModel>(selection);
            foreach (HmiGraphModel model in models)
            {
                if (model != null)
                {
                    // The lambda sets HoldingData on every model in the collection, not only on
                    // the current loop model. After the first non-null model, the whole selection
                    // is therefore held.
                    models.TransactOnElements("Holding Data", (HmiGraphModel m) => m.HoldingData = true);
                }
            }
        }

        /// <summary>
        /// Mirror of CanHoldGraphData: enabled when at least one selected graph is currently
        /// holding data, and false for an empty selection.
        /// </summary>
        private static bool CanUnholdGraphData(NationalInstruments.Core.ICommandParameter parameter, IEnumerable<IViewModel> selection, NationalInstruments.Composition.ICompositionHost host, NationalInstruments.Shell.DocumentEditSite site)
        {
            bool canExecute = false;

            foreach (HmiGraphModel model in ShellCommandHelpers.GetSelectedModels<HmiGraphModel>(selection))
            {
                if (model != null)
                {
                    canExecute |= model.HoldingData;
                }
            }

            return canExecute;
        }

        /// <summary>
        /// Releases the selected graphs from held mode by setting HoldingData to false, using the
        /// same "Holding Data" transaction name as HoldGraphData.
        /// </summary>
        private static void UnholdGraphData(NationalInstruments.Core.ICommandParameter parameter, IEnumerable<IViewModel> selection, NationalInstruments.Composition.ICompositionHost host, NationalInstruments.Shell.DocumentEditSite site)
        {
            ICollection<HmiGraphModel> models = ShellCommandHelpers.GetSelectedModels<HmiGraphModel>(selection);
            foreach (HmiGraphModel model in models)
            {
                if (model != null)
                {
                    // As in HoldGraphData, each run of this transaction covers the whole
                    // collection.
                    models.TransactOnElements("Holding Data", (HmiGraphModel m) => m.HoldingData = false);
                }
            }
        }

        /// <summary>
        /// Serves as the check box's state query. It syncs the check mark with the selection,
        /// updates the warning visual and always returns true, so the box stays enabled. The
        /// parameter must be a CheckableCommandParameter whose AssociatedVisual is a Control, or
        /// the casts throw.
        /// </summary>
        private static bool CanEnablePlotHighlighting(ICommandParameter parameter, IEnumerable<IViewModel> selection, NationalInstruments.Composition.ICompositionHost host, DocumentEditSite site)
        {
            var models = ShellCommandHelpers.GetSelectedModels<HmiGraphModel>(selection);
            // The box shows as checked if any selected graph has plot highlighting on. With an
            // empty selection, Any yields false and the box is unchecked.
            bool plotHighlightingEnabled = models.Any(model => model.PlotHighlightingEnabled);
            ((CheckableCommandParameter)parameter).IsChecked = plotHighlightingEnabled;
            Control control = (Control)parameter.AssociatedVisual;
            // Warns when highlighting is on but no selected graph highlights its plot area.
            // Example: two graphs that both have PlotHighlightingEnabled true and
            // PlotAreaHighlightingEnabled false show the warning. If either graph had plot-area
            // highlighting on, the warning is cleared instead.
            if (plotHighlightingEnabled && !models.Any(model => model.PlotAreaHighlightingEnabled))
            {
                ErrorVisualHelpers.SetErrorMessageAndToolTipOnErrorVisual(control, false, _plotAreaHighlightingDisabledMessage, LocalizedStrings.HmiGraphCommands_PlotAreaHighlightingDisabledWarning);
            }
            else
            {
                // Clearing on every other path removes a warning set by an earlier query once the
                // condition no longer holds.
                ErrorVisualHelpers.ClearErrorMessageAndToolTipOnErrorVisual(control, false);
            }

            return true;
        }

        /// <summary>
        /// Applies the check box state to all selected graphs in one "Toggle plot highlighting"
        /// transaction.
        /// </summary>
        private static void EnablePlotHighlighting(ICommandParameter parameter, IEnumerable<IViewModel> selection, NationalInstruments.Composition.ICompositionHost host, DocumentEditSite site)
        {
			var models = ShellCommandHelpers.GetSelectedModels<HmiGraphModel>(selection);
			// IsChecked is nullable, and a null (indeterminate) state counts as unchecked, which
			// turns highlighting off.
			var highlight = ((CheckableCommandParameter)parameter).IsChecked ?? false;
			models.TransactOnElements("Toggle plot highlighting", (HmiGraphModel m) => m.PlotHighlightingEnabled = highlight);
		}

		/// <summary>
		/// Returns the tooltip that explains why the visible range cannot be adjusted while any
		/// graph is held. Otherwise it returns null, so no tooltip text is given.
		/// </summary>
		private static string GetVisibleRangeTooltip(bool anyGraphsHeld)
		{
            if (anyGraphsHeld)
            {
                return LocalizedStrings.HmiGraphCommands_GraphHeldCannotAdjustVisibleRangeTooltip;
            }
			return null;
		}

        /// <summary>
        /// Adds the UI for the DataHistoryGroup and visible range commands
        /// </summary>
        /// <param name="context">The current context</param>
        /// <param name="maxHistoryLength">The maximum history time for the chart</param>
        /// <param name="units">The units for the maxHistoryLength value</param>
        /// <param name="visibleRangeCommand">The command to use for the visible range UI</param>
        public static void AddDataHistoryCommand(ICommandPresentationContext context, double maxHistoryLength, string units, ICommandEx visibleRangeCommand)
        {
            // The using scope decides which items are added into the data history group.
            using (context.AddGroup(DataHistoryGroupCommand))
            {
                //remove ChartHistoryLength command
                context.Remove(ChartHistoryLengthCommand);

                // Two columns spaced 5 apart. The first has star width and stretches to hold the
                // visible range text box; the second has auto width and sizes to the units label.
                NColumnLayoutFactory chartHistoryColumnLayoutFactory = new NColumnLayoutFactory
                {
                    ColumnSpacing = 5.0,
                    ColumnDefinitions = new[] {
                        new ColumnDefinition() { Width = new GridLength(1.0, GridUnitType.Star) },
                        new ColumnDefinition() { Width = new GridLength(1.0, GridUnitType.Auto) }
                    }
                };

                using (context.AddGroup(ConfigurationPaneCommands.CreateGenericGroupCommand(), chartHistoryColumnLayoutFactory))
                {
                    // Numeric text box for double values, with its label placed horizontally and
                    // no increment buttons. It is bound to whichever command the caller passes in
                    // as visibleRangeCommand.
                    context.Add(visibleRangeCommand, new ErrorNumericTextBoxFactory(NITypes.Double)
                    {
                        IsForConfigurationPane = true,
                        LabelOrientation = Orientation.Horizontal,
                        ShowButtons = false
                    });

                    // Units text placed in the auto-width column. It is top-aligned, uses the
                    // horizontal label margin so it lines up with the text box, and gets no label
                    // of its own.
                    context.Add(ConfigurationPaneCommands.CreateGenericGroupCommand(), new StaticTextFactory()
                    {
                        Text = units,
                        TextVerticalAlignment = VerticalAlignment.Top,
                        Margin = ErrorVisualFactory.HorizontalLabelMargin,
                        CreateLabel = false
                    });
                }

                // Wrapped informational text below the range row, formatted in the current culture
                // from maxHistoryLength, units and a newline. The localized format string decides
                // where each of these appears.
                context.Add(ConfigurationPaneCommands.CreateGenericGroupCommand(), new StaticTextFactory()
                {
                    TextWrapping = TextWrapping.Wrap,
                    Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, 
                                            LocalizedStrings.HmiGraphCommands_ConfigureGraphHistoryLengthInfo, maxHistoryLength, units, Environment.NewLine),
                    CreateLabel = false
                });
            }
        }

    }

    /// <summary>
    /// Static command class. Defines the commands needed when interacting with a chart plot in the HMI
    /// </summary>
    public static class HmiChartPlotCommands
    {
        /// <summary>
        /// Takes the first SelectionCommandParameter the command parameter exposes and turns off
        /// its selection tracking. It then returns the first HmiChartPlotViewModel among the
        /// selected items, skipping other view model types, or null when no plot is selected.
        /// </summary>
        private static HmiChartPlotViewModel GetSelectedPlotViewModel(ICommandParameter parameter)
        {
            SelectionCommandParameter commandParameter = parameter.QueryService<SelectionCommandParameter>().FirstOrDefault();
            commandParameter.TrackSelection = false;

            return commandParameter.SelectedItems.FirstOrDefault(vm => vm is HmiChartPlotViewModel) as HmiChartPlotViewModel;
        }

        /// <summary>
        /// The command to adjust the history length of a chart plot
        /// </summary>
        public static readonly DynamicCanExecutePropertySymbolCommand ChartHistoryLengthCommand = 
            new DynamicCanExecutePropertySymbolCommand(HmiChartPlotModel.HistoryLengthSymbol, UIModelPropertySymbolDataModel.GetCreator(), CanExecuteHistoryLength)
            {
                LabelTitle = LocalizedStrings.ChartHistoryLengthLabel,
                UIType = ShellCommandUITypes.TextBox,
                UniqueId = "NI.HmiChartPlotCommands:HistoryLengthCommand",
            };

        /// <summary>
        /// Allows a plot's own history length to be edited only when a plot is selected and its
        /// HistoryLengthMatchesChart flag is off. While the plot follows the chart's history
        /// length, the text box is disabled.
        /// </summary>
        private static bool CanExecuteHistoryLength(ICommandParameter parameter, IEnumerable<IViewModel> selection, NationalInstruments.Composition.ICompositionHost host, DocumentEditSite site)
        {
            HmiChartPlotViewModel selectedPlotViewModel = GetSelectedPlotViewModel(parameter);

            // The cast requires the selected plot view model's Model to be an HmiChartPlotModel.
            return (selectedPlotViewModel != null) && !((HmiChartPlotModel)selectedPlotViewModel.Model).HistoryLengthMatchesChart;
        }

        /// <summary>
        /// Command for providing the UI
/// </summary>
        public static readonly PropertySymbolCommand ChartHistoryLengthMatchesChartCommand = new PropertySymbolCommand(HmiChartPlotModel.HistoryLengthMatchesChartSymbol,
            UIModelPropertySymbolDataModel.GetCreator())
        {
            LabelTitle = LocalizedStrings.HmiChartPlotCommands_ChartHistoryLengthMatchesChartCommand_LabelTitle,
            UIType = ShellCommandUITypes.CheckBox,
            UniqueId = "NI.HmiChartPlotCommands:ChartHistoryLengthMatchesChartCommand"
        };

    }
}
