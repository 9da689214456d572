namespace NationalInstruments.Hmi.Core.Controls.Models
{
    using NationalInstruments.Core;
    using System.Linq;

    /// <summary>
    /// Provides methods for an object to handle NI Plot plots getting added or removed from a graph.
    /// </summary>
    public interface IGraphPlotNotificationStrategy
    {
        /// <summary>
        /// Method to handle a given plot being added to an NI Graph.
        /// </summary>
        /// <param name="plot">The plot being added.</param>
        void PlotAdded(HmiGraphPlotModel plot);

        /// <summary>
        /// Method to handle a given plot being removed from an NI Graph.
        /// </summary>
        /// <param name="plot">The plot being removed.</param>
        void PlotRemoved(HmiGraphPlotModel plot);
    }
}
