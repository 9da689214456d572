/*
 * When a transaction changes Channel on a graph plot, this rule notifies the plot at once and also
 * enlists an editor change whose callback notifies again once the transaction manager is idle. The
 * factory registers the rule for BaseScreenModel.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using NationalInstruments.Core;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    [ExportBatchRuleFactory(typeof(NationalInstruments.Hmi.Core.Screen.BaseScreenModel))]
    sealed internal class PlotNotificationBatchRuleBatchRuleFactory : BatchRuleFactory<PlotNotificationBatchRule>
    {
    }

    public class PlotNotificationBatchRule : BatchRule
    {
        protected override void Execute(TransactionItem item, IRuleExecuteContext context)
        {
            var plotModel = item.TargetElement as HmiGraphPlotModel;
            // Items for any other element type are ignored.
            if (plotModel == null) return;

            if (item.PropertyName == "Channel")
            {
                plotModel.NotificationService.PlotChannelChanged();

                // Force an update when the channel is set. A queued editor change with Semantic importance
                // forces the update once at the end of the transaction.
                plotModel.TransactionRecruiter.EnlistNonPersistedEditorChange("SystemReflectorChannel", string.Empty, plotModel.Channel, 
                    (string value, TransactionItemCallbackReason reason) =>
                    {
                        // The callback does not await; the second notification is deferred until
                        // the manager is idle.
                        AsyncHelpers.IgnoreAwait(UpdateOnceCompleteAsync(plotModel));
                    },
                    TransactionHints.Semantic);
            }
        }

        private async Task UpdateOnceCompleteAsync(HmiGraphPlotModel plotModel)
        {
            // The cast throws if the plot's manager is a different ITransactionManager
            // implementation.
            await ((TransactionManager)plotModel.TransactionManager).ExecuteWhenIdleAsync(() => plotModel.NotificationService.PlotChannelChanged());
        }
    }
}
