using NationalInstruments.Controls;
using NationalInstruments.Core;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// An axis view model of a waveform graph whose range can be reset while the graph holds its data.
    /// </summary>
    public interface IWaveformGraphAxisViewModel
    {
        /// <summary>
        /// Gets whether the range can be reset, which is while the graph holds its data.
        /// </summary>
        bool CanResetRange { get; }

        /// <summary>
        /// Gets the orientation of the axis.
        /// </summary>
        SMOrientation Orientation { get; }

        /// <summary>
        /// Gets the lowest value the held data reaches.
        /// </summary>
        double LowerBound { get; }

        /// <summary>
        /// Gets the highest value the held data reaches.
        /// </summary>
        double UpperBound { get; }

        /// <summary>
        /// Gets the range the axis showed when the graph began to hold its data.
        /// </summary>
        Range<double> RangeWhenHeld { get; }

        /// <summary>
        /// Gets or sets the range the axis shows.
        /// </summary>
        Range<double> CurrentRange { get; set; }
    }
}
