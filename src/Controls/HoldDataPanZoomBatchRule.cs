namespace NationalInstruments.Hmi.Core.Controls
{
    using System.Linq;
    using Models;
    using NationalInstruments;
    using NationalInstruments.SourceModel;
    using Screen;

    /// <summary>
    /// Batch rule that hides the graph tools and disables pan and zoom when the user is holding data.
    /// </summary>
    [ExportBatchRuleFactory(typeof(BaseScreenModel))]
    public sealed class HoldDataPanZoomBatchRuleFactory : BatchRuleFactory<HoldDataPanZoomBatchRule>
    {
    }

    /// <summary>
    /// Batch rule that enables the graph tools of a graph only while it is holding data,
    /// when the graph's hold data strategy asks for it.
    /// </summary>
    public class HoldDataPanZoomBatchRule : BatchRule
    {
        /// <inheritdoc />
        public override ModelBatchRuleExecuteLevels InitializeForTransaction(IRuleInitializeContext context)
        {
            return ModelBatchRuleExecuteLevels.AfterSchemaChangeHandlers;
        }

        /// <inheritdoc />
        protected override void Execute(TransactionItem item, IRuleExecuteContext context)
        {
            // Only changes to HoldingData are handled; other properties return at once.
            if (item.PropertyName != nameof(HmiGraphModel.HoldingData))
            {
                return;
            }

            var model = item.TargetElement as HmiGraphModel;
            var tools = model?.FollowerControls.OfType<CompositeGraphToolsModelBase>().FirstOrDefault();
            // A graph without a graph tools follower, or a target that is not an HmiGraphModel, is
            // left untouched.
            if (tools == null)
            {
                return;
            }

            // Strategies that do not hide tools leave CanReset and the tools as they were.
            if (model.HoldDataStrategy.HideGraphToolsUnlessHeld)
            {
                var holdingData = model.HoldingData;
                // CanReset is forced off whether data is now held or released.
                model.CanReset = false;
                tools.ResetButtons(holdingData);
                tools.CompositeGraphToolsEnabled = holdingData;
            }
        }
    }
}
