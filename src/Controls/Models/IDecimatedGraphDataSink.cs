namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Represents plot area dependent data sink.
    /// </summary>
    /// <exclude />
    public interface IDecimatedGraphDataSink : IStreamingGraphDataSink
    {
        /// <summary>
        /// Gets viewport width.
        /// </summary>
        double PlotAreaWidth
        {
            // The sink's data depends on this width, so resizing the plot area affects it.
            get;
        }
    }
}
