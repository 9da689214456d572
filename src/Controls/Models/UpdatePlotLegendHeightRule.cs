using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using System.Linq;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// exports a batch rule factory for <see cref="UpdatePlotLegendHeightRule"/>.
    /// </summary>
    [ExportBatchRuleFactory(typeof (BaseScreenModel))]
    public sealed class UpdatePlotLegendHeightRuleFactory : BatchRuleFactory<UpdatePlotLegendHeightRule>
    {
    }

    /// <summary>
    /// Rule that sets the height of a <see cref="HmiGraphPlotLegendModel"/> whose <see cref="HmiGraphPlotLegendModel.LegendHeightFollowsGraph"/> is set to the height of the <see cref="HmiGraphModel"/> it's inside of.
    /// </summary>
    public class UpdatePlotLegendHeightRule : BatchRule
    {
        /// <summary>Called when the transaction is initialized.  Check and see which forms of execution this rule needs to run.  <see cref="ModelBatchRuleExecuteLevels.None" /> can be returned here to skip execution for this transaction.</summary>
        /// <param name="context">An object providing access to useful context information.</param>
        /// <returns>One of the elements of the <see cref="T:NationalInstruments.SourceModel.ModelBatchRuleExecuteLevels" /> enumeration indicating the execution level for which this rule should execute.</returns>
        public override ModelBatchRuleExecuteLevels InitializeForTransaction(
            IRuleInitializeContext context)
            => context.IsRootElementUnsetOrMatches<IRootPanel>()
                ? ModelBatchRuleExecuteLevels.Inner | ModelBatchRuleExecuteLevels.Outer
                : ModelBatchRuleExecuteLevels.None;

        /// <summary>
        /// executes the rule, setting the height of the <see cref="HmiGraphPlotLegendModel"/> to the height of the outer graph upon graph resize
        /// </summary>
        /// <param name="transactions">a collection of relevant transactions</param>
        /// <param name="context">the context of the executing transaction</param>
        protected override void ExecuteCore(
            TransactionItemCollection transactions,
            IRuleExecuteContext context)
        {
            // A graph height change takes priority; a legend resize is only checked when no graph
            // height changed.
            if (HasGraphHeightChange(transactions, out HmiGraphModel graphModel))
            {
                // Only the first legend that follows the graph is resized.
                var legend = graphModel.FollowerControls.OfType<HmiGraphPlotLegendModel>().FirstOrDefault();
                if (legend != null && legend.LegendHeightFollowsGraph)
                {
                    // The legend height is set to the graph height only while the follow flag is
                    // on.
                    legend.Height = graphModel.Height;
                }
            }
            else if (HasLegendUserResize(transactions, out HmiGraphPlotLegendModel legendModel) &&
                     legendModel.LegendHeightFollowsGraph)
            {                
                //Disable LegendHeightFollowsGraph when the legend is manually resized by the user
                legendModel.TransactionManager.TransactWhenPossibleAndRecommitIfNecessary("Turn off legend following graph height", TransactionPurpose.User, () =>
                {
                    // Turned off in a separate user transaction, so later graph resizes leave the
                    // legend at its new height.
                    legendModel.LegendHeightFollowsGraph = false;
                });
            }
        }

        /// <summary>
        /// Checks to see if any of the touched transaction items were a graph height change
        /// </summary>
        /// <param name="transactions">The transactions.</param>   
        /// <param name="graphModel">The graph whose height was changed</param>
        /// <returns>whether any of the transactions were a graph height change</returns>
        private static bool HasGraphHeightChange(TransactionItemCollection transactions, out HmiGraphModel graphModel)
        {
            // Returns the first graph whose height changed; any other graphs in the same batch are
            // not handled.
            foreach (TransactionItem transactionItem in transactions)
            {
                graphModel = transactionItem.TargetElement as HmiGraphModel;
                if (graphModel != null && (transactionItem.PropertyName == nameof(HmiGraphModel.Height)))
                    return true;
            }
            graphModel = null;
            return false;
        }
        /// <summary>
        /// Checks to see if the user resized the legend
        /// </summary>
        /// <param name="transactions">The transactions.</param>  
        /// <param name="legendModel">The legend model whose height was user-resized</param>
        /// <returns>whether the user manually resized the legend</returns>
        private static bool HasLegendUserResize(TransactionItemCollection transactions, out HmiGraphPlotLegendModel legendModel)
        {
            foreach (TransactionItem transactionItem in transactions)
            {
                // A resize is detected by the tag on the parent transaction; an item whose parent
                // is not a tag owner gives null and is skipped.
                legendModel = ((ITagCollectionOwner)transactionItem.ParentTransaction)?.Tags?.GetFirstTag<UserResizeTransactionTag>()?.ResizedItem 
                              as HmiGraphPlotLegendModel;

                if (legendModel != null)
                    return true;
            }
            legendModel = null;
            return false;
        }

    }
}
