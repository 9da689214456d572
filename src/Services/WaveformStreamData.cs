using NationalInstruments.CBSCommon;
using NationalInstruments.DataInfrastructure;
using System;
using System.Linq;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// The provider data storage wrapper for Waveform DataType.
    /// </summary>
    public class WaveformStreamData : IWaveformStreamData
    {
        private readonly Tuple<double[], double[]> _xyData;

        /// <summary>
        /// Initializes a new instance of the <see cref="WaveformStreamData"/> class.
        /// </summary>
        /// <param name="channelName">The string value for the channel name.</param>
        /// <param name="data">The array of sample data.</param>
        /// <param name="timestamp">The start time of the signal (in labview time, seconds since 1904).</param>
        /// <param name="interval">The amount of time between samples in seconds.</param>
        public WaveformStreamData(string channelName, double[] data, double timestamp, double interval)
        {
            Name = channelName;
            Samples = data.Length;
            Dt = interval;
            T0 = timestamp.FromLabVIEWTime();
            // The end time is the time of the last sample, not one interval past it, so 5 samples
            // at 0.1 s span 0.4 s; an empty array gives a span of minus one interval.
            Tf = this.T0 + PrecisionTimeSpan.FromSeconds((Samples - 1) * interval);
            // The x axis is built from the raw LabVIEW timestamp rather than T0, so x values stay
            // in seconds since 1904 and line up with the interval spacing.
            var xData = SequenceBufferPool.CreateIntervalBuffer(Samples, Unit.None, timestamp, interval);
            // The y array is stored as passed, so later changes by the caller show through
            // ToXYData.
            _xyData = new Tuple<double[], double[]>(xData.ToArray(), data);
        }

        /// <summary>
        /// Gets the string value for the channel name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the PrecisionDateTime Type start time for the data set.
        /// </summary>
        public PrecisionDateTime T0 { get; }

        /// <summary>
        /// Gets the PrecisionDateTime type end time for the data set.
        /// </summary>
        public PrecisionDateTime Tf { get; }

        /// <summary>
        /// Gets the array length for the SubTableData.
        /// </summary>
        public int Samples { get; }

        /// <summary>
        /// Gets the time step for the data set, in seconds.
        /// </summary>
        public double Dt { get; }

        /// <summary>
        /// A method that takes the stored data and transforms it back into the type it holds.
        /// </summary>
        /// <returns>A tuple containing the X and Y dimensions of the stored data.</returns>
        public Tuple<double[], double[]> ToXYData()
        {
            // Returns the same tuple on every call, so callers share the stored arrays.
            return this._xyData;
        }
    }
}
