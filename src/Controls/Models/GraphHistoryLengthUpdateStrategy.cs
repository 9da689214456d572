/*
 * Keeps a chart's history length equal to a plot's sample rate. On SampleRate or
 * AllPropertiesChanged from a rooted graph, it sets the length inside a top-level transaction and
 * again as a named post-transaction side effect. Graphs that are not HmiChartModel pass through as
 * no-ops through the null-conditional calls.
 */
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    public class GraphHistoryLengthUpdateStrategy : GraphPlotNotificationStrategy
    {
        public GraphHistoryLengthUpdateStrategy(HmiGraphModel graph) : base(graph)
        {
        }

        protected override void PlotPropertyChanged(object sender, DetailedPropertyChangeEventArgs e)
        {
            var plotNotification = sender as IPlotNotificationService;
            if (plotNotification == null || !GraphModel.Rooted)
                return;

            if (e.PropertyName == "SampleRate" || e.PropertyName == "AllPropertiesChanged")
            {
                GraphModel.TransactionManager.TransactTopLevel("update chart history length", TransactionPurpose.UserChange, ()=>
                {
                    // Rooting is checked again inside the transaction body before touching the
                    // chart.
                    if (GraphModel.Rooted)
                    {
                        var owningChart = GraphModel as HmiChartModel;
                        owningChart?.SetHistoryLength(plotNotification.SampleRate);
                        GraphModel.TransactionManager.AttachNamedPostTransactionSideEffect(this, "update chart history length" + plotNotification.SampleRate, () => owningChart?.SetHistoryLength(plotNotification.SampleRate));
                    }
                });
            }
        }
    }
}
