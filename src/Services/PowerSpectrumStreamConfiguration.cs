using System;
using System.Collections.Generic;
using NationalInstruments.DataValues;
using NationalInstruments.Hmi.Core.Controls;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.SystemReflection;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Defines the configuration of an window analysis internal processing stream.
    /// </summary>
    public class PowerSpectrumStreamConfiguration
    {
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="streamItems">Defines the input requirements.</param>
        /// <param name="dataCallback">The callback to stream data to</param>
        /// <param name="messageCallback">The callback to return error messages.</param>
        /// <param name="dataResolution">Gets or sets the interval (in seconds) at which to resample tag streams if the server supports resampling.</param>
        /// <param name="dataBuffer">Defines where the data will be stored.</param>
        /// <param name="windowType">Defines what windowing function to use.</param>
        /// <param name="dbOn">Defines if changes are in DB.</param>
        /// <param name="averagingMode">Defines if averaging is currently turned on.</param>
        /// <param name="averagingWeight">Defines the weighting for averaging.</param>
        /// <param name="averagingNumber">Defines what the averaging will be done over.</param>
        /// <param name="frequencyResolution">The frequency resolution.</param>
        public PowerSpectrumStreamConfiguration(IList<IStreamItemSpecification> streamItems, Action<IStreamPacket> dataCallback,
                                        Action<ISystemNodeMessage, bool> messageCallback, double dataResolution,
                                        IDecimatedDataSource dataBuffer, WindowType windowType = WindowType.Hanning, 
                                        bool dbOn = true, AveragingMode averagingMode = AveragingMode.None,
                                        WeightingType averagingWeight = WeightingType.Exponential, uint averagingNumber = 11, double frequencyResolution = 10.0)
        {
            // The assignment order has no effect. Every value is stored exactly as passed and
            // nothing is validated, so null callbacks or a null buffer are accepted.
            StreamItems = streamItems;
            DataCallback = dataCallback;
            // The defaults are Hanning window, dB on, no averaging, exponential weighting over 11
            // buffers, and a frequency resolution of 10.0.
            WindowTypeParameter = windowType;
            DbOnParameter = dbOn;
            AveragingModeParameter = averagingMode;
            AveragingWeightParameter = averagingWeight;
            AveragingNumberParameter = averagingNumber;
            // DataResolution is in seconds and FrequencyResolutionParameter in frequency units, so
            // the two must not be swapped.
            DataResolution = dataResolution;
            MessageCallback = messageCallback;
            FrequencyResolutionParameter = frequencyResolution;
            DataBuffer = dataBuffer;
        }

        /// <summary>
        /// Gets or sets a list of stream items that contain the stream registration data.
        /// </summary>
        public IList<IStreamItemSpecification> StreamItems { get; set; }

        /// <summary>
        /// Gets the callback for receiving raw or "final" analysed data.
        /// </summary>
        public Action<IStreamPacket> DataCallback { get; }

        /// <summary>
        /// Gets the callback back used to buffer pass/fail messages.
        /// </summary>
        public Action<ISystemNodeMessage, bool> MessageCallback { get; }

        /// <summary>
        /// Gets the data source for the probe point measurement.
        /// </summary>
        public IDecimatedDataSource DataBuffer { get; }

        /// <summary>
        /// Gets or sets the window type to use for analysis.
        /// </summary>
        public WindowType WindowTypeParameter { get; set; }

        /// <summary>
        /// Gets or sets whether an effort to convert data to Db scale should be made.
        /// </summary>
        public bool DbOnParameter { get; set; }

        /// <summary>
        /// Gets or sets whether averaging should be done.
        /// </summary>
        public AveragingMode AveragingModeParameter { get; set; }

        /// <summary>
        /// Gets or sets the weighting type.
        /// </summary>
        public WeightingType AveragingWeightParameter { get; set; }

        /// <summary>
        /// Gets or sets the number of analysed buffers to average.
        /// </summary>
        public uint AveragingNumberParameter { get; set; }

        /// <summary>
        /// Gets or sets the frequency resolution.
        /// </summary>
        public double FrequencyResolutionParameter { get; set; }

        /// <summary>
        /// Gets or sets the interval (in seconds) at which to resample tag streams if the server supports resampling.
        /// </summary>
        /// <remarks>
        /// The chart will emit one min/max value pair at this rate if data has changed.  If no raw values
        /// come in during an interval, then no min/max or raw values are emitted.
        /// </remarks>
        public double DataResolution { get; set; }
    }
}
