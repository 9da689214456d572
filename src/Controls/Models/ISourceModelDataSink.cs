namespace NationalInstruments.Hmi.Core.Controls.Models
{
    using NationalInstruments.SourceModel;

    /// <summary>
    /// Represents SourceModel data sink for graph controls.
    /// </summary>
    /// <exclude />
    public interface ISourceModelDataSink : IGraphDataSink
    {
        /// <summary>
        /// Gets the source model element for this graph.
        /// </summary>
        Element GraphModelElement { get; }
    }
}
