namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// A graph that shows streamed data over a time axis; a streaming data strategy fills it.
    /// </summary>
    public interface IStreamingGraphDataSink : IGraphDataSink
    {
        /// <summary>
        /// Gets the time axis, whose range the strategy follows.
        /// </summary>
        ITimeAxis TimeAxis { get; }

        /// <summary>
        /// Gets the start of the visible time range.
        /// </summary>
        double TimeAxisStart { get; }

        /// <summary>
        /// Gets the length, in seconds, of the data kept while the graph holds.
        /// </summary>
        double BufferLength { get; }
    }
}
