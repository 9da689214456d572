/*
 * An exported factory attaches this rule to BaseScreenModel. The rule watches transaction items
 * for plots being added to or removed from a graph and tells each of the graph's notification
 * strategies. It also enlists a non-persisted editor change whose callback sends the opposite
 * notification on undo and repeats the original one on redo.
 */
using System;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.SourceModel;


namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// The generic base does all the work; the constructor adds nothing.
    /// </summary>
    [ExportBatchRuleFactory(typeof(BaseScreenModel))]
    internal sealed class PGraphPlotNotificationStrategyBatchRuleFactory : BatchRuleFactory<GraphPlotNotificationStrategyBatchRule>
    {
        public PGraphPlotNotificationStrategyBatchRuleFactory() 
        {
        }
    }

    public class GraphPlotNotificationStrategyBatchRule : BatchRule
    {
        protected override void Execute(TransactionItem item, IRuleExecuteContext context)
        {
            // Items that are not owner changes, or whose target is not a plot, are ignored.
            var changeItem = item as OwnerComponentTransactionItem;
            var plotModel = changeItem?.TargetElement as HmiGraphPlotModel;
            if (plotModel == null)
                return;

            if (changeItem.ChangeType == OwnerComponentChangeType.Add)
            {
                // A direct cast, so a new owner that is not an HmiGraphModel throws
                // InvalidCastException.
                var graph = (HmiGraphModel)changeItem.NewOwner;
                NotifyPlotAdded(graph, plotModel);
                // The graph and plot are captured here so the undo and redo callbacks notify the
                // same pair. The Channel value passed in is not used by the callback.
                plotModel.TransactionRecruiter.EnlistNonPersistedEditorChange("PlotChange", String.Empty, plotModel.Channel, (value, reason) =>
                {
                    if (reason == TransactionItemCallbackReason.Undone)
                    {
                        NotifyPlotRemoved(graph, plotModel);
                    }
                    else if (reason == TransactionItemCallbackReason.Redone)
                    {
                        NotifyPlotAdded(graph, plotModel);
                    }
                }, TransactionHints.Semantic);
            }
            else if (changeItem.ChangeType == OwnerComponentChangeType.Remove)
            {
                // On removal the old owner is the graph whose strategies must forget the plot.
                var graph = (HmiGraphModel)changeItem.OldOwner;
                NotifyPlotRemoved(graph, plotModel);
                plotModel.TransactionRecruiter.EnlistNonPersistedEditorChange("PlotChange", String.Empty, plotModel.Channel, (value, reason) =>
                {
                    if (reason == TransactionItemCallbackReason.Undone)
                    {
                        NotifyPlotAdded(graph, plotModel);
                    }
                    else if (reason == TransactionItemCallbackReason.Redone)
                    {
                        NotifyPlotRemoved(graph, plotModel);
                    }
                }, TransactionHints.Semantic);
            }
        }

        private void NotifyPlotAdded(HmiGraphModel graph, HmiGraphPlotModel plotModel)
        {
            // A plot without a notification service is skipped entirely; no strategy hears of it.
            if (plotModel.NotificationService == null)
                return;
            // The channel change is signalled before the strategies run, and only on add, never on
            // removal.
            plotModel.NotificationService.PlotChannelChanged();
            foreach (var item in graph.NotificationStrategies)
            {
                item.PlotAdded(plotModel);
            }
        }

        private void NotifyPlotRemoved(HmiGraphModel graph, HmiGraphPlotModel plotModel)
        {
            if (plotModel.NotificationService == null)
                return;
            foreach (var item in graph.NotificationStrategies)
            {
                item.PlotRemoved(plotModel);
            }
        }
    }
}
