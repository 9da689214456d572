using NationalInstruments.Hmi.Core.Services;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Represents the stream name and stream specification
    /// </summary>
    public class StreamInfo
    {
        /// <summary>
        /// The stream name. Follows the string-based stream naming convention
        /// </summary>
        public string Stream { get; set; }
        /// <summary>
        /// The stream specification calculated from the stream name/template
        /// </summary>
        public IStreamItemSpecification StreamSpecification { get; set; }
        /// <summary>
        /// The timestamp of the latest sample
        /// </summary>
        public PrecisionDateTime LastSampleTime { get; set; }
        /// <summary>
        /// The total samples received
        /// </summary>
        public long SamplesReceived { get; set; }
        /// <summary>
        /// The delta time between the previous and last sample on from that stream.
        /// </summary>
        public double DT { get; set; }
    }
}
