namespace NationalInstruments.Hmi.Core.Controls.Models
{
    using System.Linq;
    using NationalInstruments.DynamicProperties;
    using NationalInstruments.SourceModel;

    /// <summary>
    /// Represents a strategy pattern for connecting behavior between graphs.
    /// </summary>
    /// <exclude />
    public interface IHoldDataStrategy
    {
        /// <summary>
        /// Initialize the data binding with hmi graph properties.
        /// </summary>
        /// <param name="info">The SourceModel context of the graph.</param>
        /// <param name="hmiGraphModel">The graph needing data from the provided binding.</param>
        void Initialize(IElementCreateInfo info, HmiGraphModel hmiGraphModel);

        /// <summary>
        /// Whether to show the clear/print tool buttons on mouse hover over the chart.
        /// </summary>
        bool HideGraphToolsUnlessHeld
        {
            // Read-only, so the strategy decides it, not the graph. The same strategy sets
            // IGraphDataSink.HoldingData.
            get;
        }
    }
}
