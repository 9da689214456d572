using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using NationalInstruments.Composition;
using NationalInstruments.Controls;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Controls.ViewModels;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Commands
{
    /// <summary>
    /// The visible-range handlers of the chart and XY graph commands: how much time the graph shows.
    /// </summary>
    public static partial class HmiGraphCommands
    {
        /// <summary>
        /// Shows the visible range of the first selected graph: the maximum of its horizontal (time) axis, in minutes for
        /// long-history graphs, whose data history group is built in minutes. The selection may hold graphs or their
        /// axes. Disabled, with a tooltip saying why, while any selected graph holds its data; the editor shows an
        /// error when the range exceeds the history the graph keeps.
        /// </summary>
        private static bool CanSetChartVisibleRange(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            var valueParameter = (ValueCommandParameter)parameter;
            var graphs = GetSelectedGraphModels(selection);
            var graph = graphs.FirstOrDefault(model => GetHorizontalAxis(model) != null);
            if (graph == null)
            {
                return false;
            }

            double visibleRange = (double)GetHorizontalAxis(graph).Range.GetMaximum();
            valueParameter.Value = graph is LongHistoryGraphModel ? visibleRange / SecondsPerMinute : visibleRange;

            bool anyGraphsHeld = graphs.Any(model => model.HoldingData);
            bool rangeValid = graphs.OfType<DecimatedGraphModel>().All(model => model.IsHistoryRangeValid());
            if (parameter.AssociatedVisual != null)
            {
                ShowVisibleRangeState(parameter.AssociatedVisual, anyGraphsHeld, rangeValid);
            }

            return !anyGraphsHeld;
        }

        /// <summary>
        /// Sets the visible range of every selected graph in one transaction: the horizontal axis then runs from 0 to the
        /// value (minutes are turned into seconds for long-history graphs), never below
        /// <see cref="MinimumTimeAxisVisibilityRange"/>.
        /// </summary>
        private static void SetChartVisibleRange(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            double value = (double)((ValueCommandParameter)parameter).Value;
            GetSelectedGraphModels(selection).TransactOnElements("Set visible range", graph =>
            {
                var axis = GetHorizontalAxis(graph);
                if (axis != null)
                {
                    double seconds = graph is LongHistoryGraphModel ? value * SecondsPerMinute : value;
                    axis.Range = new Range<double>(0, Math.Max(seconds, MinimumTimeAxisVisibilityRange));
                }
            });
            LogVisibleRangeChanged(selection);
        }

        /// <summary>
        /// Shows the history length of the first selected XY graph. Disabled, with a tooltip saying why, while any selected
        /// graph holds its data; the editor shows an error when the length exceeds the history the graph may keep.
        /// </summary>
        private static bool CanSetXYGraphVisibleRange(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            var valueParameter = (ValueCommandParameter)parameter;
            var graphs = GetSelectedGraphModels(selection).OfType<XYGraphModel>().ToList();
            var graph = graphs.FirstOrDefault();
            if (graph == null)
            {
                return false;
            }

            valueParameter.Value = graph.XYHistoryLength;

            bool anyGraphsHeld = graphs.Any(model => model.HoldingData);
            bool rangeValid = graphs.All(model => model.IsHistoryRangeValid());
            if (parameter.AssociatedVisual != null)
            {
                ShowVisibleRangeState(parameter.AssociatedVisual, anyGraphsHeld, rangeValid);
            }

            return !anyGraphsHeld;
        }

        /// <summary>
        /// Sets the history length of every selected XY graph in one transaction, never below
        /// <see cref="MinimumTimeAxisVisibilityRange"/>.
        /// </summary>
        private static void SetXYGraphVisibleRange(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
        {
            double historyLength = Math.Max((double)((ValueCommandParameter)parameter).Value, MinimumTimeAxisVisibilityRange);
            GetSelectedGraphModels(selection).OfType<XYGraphModel>()
                .TransactOnElements("Set XY graph history length", graph => graph.XYHistoryLength = historyLength);
            LogVisibleRangeChanged(selection);
        }

        /// <summary>
        /// Gets the graphs of the selection: the selected graphs and the graphs of the selected axes, each once.
        /// </summary>
        private static IList<HmiGraphModel> GetSelectedGraphModels(IEnumerable<IViewModel> selection)
        {
            return selection.Select(viewModel => viewModel.Model as HmiGraphModel ?? (viewModel.Model as HmiGraphAxisModel)?.Owner as HmiGraphModel)
                .Where(model => model != null)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Gets the horizontal (time) axis of a graph, or null when it has none.
        /// </summary>
        private static HmiGraphAxisModel GetHorizontalAxis(HmiGraphModel graph)
        {
            return graph.Axes.OfType<HmiGraphAxisModel>().FirstOrDefault(axis => axis.Orientation == SMOrientation.Horizontal);
        }

        /// <summary>
        /// Logs the new visible range of the selected graphs (of the graphs of selected axes).
        /// </summary>
        private static void LogVisibleRangeChanged(IEnumerable<IViewModel> selection)
        {
            var graphViewModels = selection
                .Select(viewModel => viewModel as HmiGraphViewModel ?? (viewModel as HmiGraphAxisViewModel)?.ParentViewModel as HmiGraphViewModel)
                .Where(viewModel => viewModel != null)
                .Distinct();
            foreach (var graphViewModel in graphViewModels)
            {
                graphViewModel.CeipLogVisibleRangeChanged();
            }
        }

        /// <summary>
        /// Shows on the editor of the visible range why it is disabled (the graph holds its data) and whether the range
        /// exceeds the history the graph keeps.
        /// </summary>
        private static void ShowVisibleRangeState(object visual, bool anyGraphsHeld, bool rangeValid)
        {
            var control = (Control)visual;
            control.ToolTip = GetVisibleRangeTooltip(anyGraphsHeld);
            if (rangeValid)
            {
                ErrorVisualHelpers.ClearErrorMessageAndToolTipOnErrorVisual(control, false);
            }
            else
            {
                ErrorVisualHelpers.SetErrorMessageAndToolTipOnErrorVisual(control, false, _visibleMaxOutOfRangeMessage, LocalizedStrings.HmiGraphCommands_VisibleLengthExceedsHistoryLengthTooltip);
            }
        }
    }
}
