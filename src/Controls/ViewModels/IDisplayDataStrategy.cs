using NationalInstruments.Controls;
using NationalInstruments.Hmi.Core.Controls.Models;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Decides whether a graph shows the data its data strategy gives it.
    /// </summary>
    public interface IDisplayDataStrategy
    {
        /// <summary>
        /// Tells whether the graph shows its data.
        /// </summary>
        /// <param name="model">The model of the graph.</param>
        /// <param name="view">The view of the graph, or null while there is none.</param>
        bool ShouldDisplayData(HmiGraphModel model, Graph view);
    }
}
