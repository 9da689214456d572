using System;
using System.Collections.Generic;
using System.Diagnostics;
using NationalInstruments.DataValues;
using NationalInstruments.Hmi.Core.Controls.Models;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Defines the configuration of a decimated data stream.
    /// </summary>
    [DebuggerDisplay("{" + nameof(DebuggerDisplayString) + ",nq}")]
    public class DecimatedStreamConfiguration
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public DecimatedStreamConfiguration()
        {
        }

        /// <summary>
        /// Copies a DecimatedStreamConfiguration instance.
        /// </summary>
        /// <param name="configuration">Defines the configuration of a decimated data stream.</param>
        public DecimatedStreamConfiguration(DecimatedStreamConfiguration configuration)
        {
            // The copy is shallow: StreamItems, Callback and DataStore are shared with the source,
            // so changing the list through one configuration shows up in the other.
            DataStore = configuration.DataStore;
            Raw = configuration.Raw;
            IsLongTerm = configuration.IsLongTerm;
            Polled = configuration.Polled;
            StreamItems = configuration.StreamItems;
            Callback = configuration.Callback;
            StartTime = configuration.StartTime;
            HistoryLength = configuration.HistoryLength;
            MinMaxInterval = configuration.MinMaxInterval;
            FixedResamplingRate = configuration.FixedResamplingRate;
            ResampleType = configuration.ResampleType;
        }

        /// <summary>
        /// Gets a debugger display string.
        /// </summary>
        private string DebuggerDisplayString
        {
            get
            {
                string frequencyResamplingString;
                switch (ResampleType)
                {
                    case ResampleType.NoResampling:
                        frequencyResamplingString = null;
                        break;
                    case ResampleType.FixedRate:
                        // The narrow no-break space keeps the number and unit together. Rounding
                        // to 6 places shows a rate of 0.3333333333 as "=0.333333 Hz".
                        frequencyResamplingString = "=" + Math.Round(FixedResamplingRate, 6) + "\u202fHz";
                        break;
                    case ResampleType.MinMax:
                        frequencyResamplingString = "=" + Math.Round(MinMaxInterval, 6) + "\u202fs";
                        break;
                    default:
                        // An unrecognised ResampleType value still yields a string, so the
                        // debugger display never throws here.
                        frequencyResamplingString = "=<UNKNOWN>";
                        break;
                }

                object startString;
                // A StartTime of exactly 0 means the stream is relative to now, not tied to an
                // absolute moment.
                if (StartTime.Equals(0))
                {
                    startString = "relative";
                }
                else
                {
                    // A nonzero StartTime is read as seconds since the LabVIEW epoch in UTC and
                    // shown in local time. For example, 3600 is one hour after that epoch.
                    startString = (PrecisionDateTime.FromLabViewTime(0, 0, DateTimeKind.Utc)
                        + PrecisionTimeSpan.FromSeconds(StartTime)).ToLocalTime();
                }

                string rawString = Raw ? ", Raw" : null;
                string longTermString = IsLongTerm ? ", Long-Term" : null;
                string polledString = Polled ? ", Polled" : null;

                // This throws when StreamItems is null, so the debugger shows an evaluation error
                // instead of the summary.
                return $"{GetType().Name}: Streams={StreamItems.Count}, {ResampleType}{frequencyResamplingString}, History={HistoryLength}\u202fs, Start={startString}{rawString}{longTermString}{polledString}";
            }
        }

        /// <summary>
        /// Gets or sets the data source for the decimated stream.
        /// </summary>
        public IDecimatedDataSource DataStore { get; set; }

        /// <summary>
        /// Gets or sets whether non-decimated data should be returned from the data source.
        /// </summary>
        public bool Raw { get; set; }

        /// <summary>
        /// Gets or sets whether to return long-term trending data.
        /// </summary>
        public bool IsLongTerm { get; set; }

        /// <summary>
        /// Gets or sets whether to use polled resampling rather than push from the server.
        /// </summary>
        public bool Polled { get; set; }

        /// <summary>
        /// Gets or sets a list of stream items that contain the stream registration data.
        /// </summary>
        public IList<IStreamItemSpecification> StreamItems { get; set; }

        /// <summary>
        /// Gets or sets a callback for receiving batched data.
        /// </summary>
        public Action<IStreamPacket> Callback { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        public double StartTime { get; set; }

        /// <summary>
        /// Gets or sets the length of the history to get from the history buffer.
        /// </summary>
        public double HistoryLength { get; set; }

        /// <summary>
        /// Gets or sets the interval (in seconds) at which to return min/max changed values.
        /// </summary>
        /// <remarks>
        /// The chart will emit one min/max value pair at this rate if data has changed.  If no raw values
        /// come in during an interval, then no min/max or raw values are emitted.
        /// </remarks>
        public double MinMaxInterval { get; set; }

        /// <summary>
        /// Gets or sets the fixed rate (in Hz) at which to periodically return values, even if no values
        /// have changed.
        /// </summary>
        /// <remarks>
        /// The chart will emit values at this rate regardless of whether the data is actually changing.
        /// </remarks>
        public double FixedResamplingRate { get; set; }
        
        /// <summary>
        /// Gets or sets the type of resampling to perform.
        /// </summary>
        public ResampleType ResampleType { get; set; }

        /// <summary>
        /// Determines if the other configuration is effectively equal.
        /// </summary>
        /// <remarks>This doesn't check equality of all properties, in particular
        /// stream items, callback and data store.</remarks>
        /// <param name="other">Instance of another DecimatedStreamConfiguration</param>
        /// <returns>True if the configurations will return roughly the same values</returns>
        public bool ConfigurationEquals(DecimatedStreamConfiguration other)
        {
            // StreamItems, Callback and DataStore are not compared. The comparison uses
            // double.Equals, so two NaN values compare equal.
            return HistoryLength.Equals(other.HistoryLength)
                && ResampleType == other.ResampleType
                && StartTime.Equals(other.StartTime)
                && MinMaxInterval.Equals(other.MinMaxInterval)
                && FixedResamplingRate.Equals(other.FixedResamplingRate)
                && Raw.Equals(other.Raw)
                && IsLongTerm.Equals(other.IsLongTerm)
                && Polled.Equals(other.Polled);
        }
    }
}
