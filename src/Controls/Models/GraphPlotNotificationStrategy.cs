/*
 * Base for strategies that react to plot notification changes. The constructor subscribes to the
 * PlotPropertiesChanged event of each existing plot through WeakEventManager, so the event source
 * holds no strong reference to the strategy. PlotAdded and PlotRemoved adjust the subscription and
 * then send a synthetic AllPropertiesChanged so subclasses recompute. The base handler does
 * nothing.
 */
using System.Windows;
using NationalInstruments.Controls.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    public class GraphPlotNotificationStrategy : IGraphPlotNotificationStrategy
    {
        protected HmiGraphModel GraphModel { get; }

        public GraphPlotNotificationStrategy(HmiGraphModel graph)
        {
            GraphModel = graph;
            // The foreach casts each plot to HmiGraphPlotModel, so a plot of another type throws
            // here.
            foreach (HmiGraphPlotModel plot in GraphModel.Plots)
            {
                RegisterPlot(plot);
            }
        }

        private void RegisterPlot(HmiGraphPlotModel plot)
        {
            WeakEventManager<IPlotNotificationService, DetailedPropertyChangeEventArgs>.AddHandler(plot.NotificationService, "PlotPropertiesChanged", PlotPropertyChanged);
        }

        private void UnregisterPlot(HmiGraphPlotModel plot)
        {
            WeakEventManager<IPlotNotificationService, DetailedPropertyChangeEventArgs>.RemoveHandler(plot.NotificationService, "PlotPropertiesChanged", PlotPropertyChanged);
        }

        protected virtual void PlotPropertyChanged(object sender, DetailedPropertyChangeEventArgs e) { }

        public virtual void PlotAdded(HmiGraphPlotModel plot)
        {
            RegisterPlot(plot);
            PlotPropertyChanged(plot.NotificationService, new DetailedPropertyChangeEventArgs("AllPropertiesChanged"));
        }

        public virtual void PlotRemoved(HmiGraphPlotModel plot)
        {
            UnregisterPlot(plot);
            // The handler still runs after unsubscribing, with the removed plot's service, so
            // strategies recompute without that plot.
            PlotPropertyChanged(plot.NotificationService, new DetailedPropertyChangeEventArgs("AllPropertiesChanged"));
        }
    }
}
