/*
 * Defines a checkbox shell command that toggles whether selected plot legends take their graph's
 * height. The can-execute callback writes the selection's current setting into the parameter's
 * checked state, and the execute callback reads that state back and applies it to each selected
 * legend in its own user transaction.
 */
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Shell;
using System.Collections.Generic;

namespace NationalInstruments.Hmi.Core.Commands
{
    public static class HmiGraphPlotLegendCommands
    {
        /// <summary>
        /// Command for making the height of the selected plot legends follow the height of their graph.
        /// </summary>
        public static readonly ShellSelectionRelayCommand LegendHeightFollowsGraphCommand = new ShellSelectionRelayCommand(SetLegendHeightFollowsGraph,
            CanLegendHeightFollowGraph)
        {
            LabelTitle = LocalizedStrings.HmiGraphPlotLegendCommands_LegendHeightFollowsGraphCommand_LabelTitle,
            UniqueId = "NI.HmiGraphPlotLegendCommands:LegendHeightFollowsGraphCommand",
            UIType = "checkBox",
        };

        private static bool CanLegendHeightFollowGraph(ICommandParameter parameter, IEnumerable<IViewModel> selection,
            Composition.ICompositionHost host, DocumentEditSite site)
        {
            // The nullable result goes straight into IsChecked, so the checkbox mirrors whatever
            // the helper reports for the selection.
            bool? isChecked = ShellCommandHelpers.GetSelectedValue(selection, (HmiGraphPlotLegendModel m) => m.LegendHeightFollowsGraph);
            ((CheckableCommandParameter)parameter).IsChecked = isChecked;
            // Returns true for any selection, so the command is always enabled.
            return true;
        }

        private static void SetLegendHeightFollowsGraph(ICommandParameter parameter, IEnumerable<IViewModel> selection,
            Composition.ICompositionHost host, DocumentEditSite site)
        {
            ICollection<HmiGraphPlotLegendModel> selectedModels =
                ShellCommandHelpers.GetSelectedModels<HmiGraphPlotLegendModel>(selection);
            // A null checked state counts as false, which turns following off.
            bool legendHeightFollowsGraph = ((CheckableCommandParameter)parameter).IsChecked ?? false;
            foreach (HmiGraphPlotLegendModel model in selectedModels)
            {
                // Each legend gets its own transaction instead of one shared across the selection.
                using (var transaction = model.TransactionManager.BeginTransaction(
                    "Set legend height follows graph", SourceModel.TransactionPurpose.User))
                {
                    model.LegendHeightFollowsGraph = legendHeightFollowsGraph;
                    // Height is copied only when turning following on; turning it off keeps the
                    // legend's current height.
                    if (legendHeightFollowsGraph)
                    {
                        var graphHeight = model.Graph.Height;
                        model.Height = graphHeight;
                    }
                    transaction.Commit();
                }
            }
        }
    }
}
