using System.Collections.Generic;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Represents a service that provides data formatted for display in a graph. Values plotted already have zoom/pan applied and decimated. Channel on a multi-channel axis is reached by its index. Used by MultiChannelPowerSpectrumPlot.
    /// </summary>
    public interface IDecimatedPowerSpectrumDataSource : IDecimatedDataSource
    {
        /// <summary>
        /// Gets the Maximum values of the range on the channels.
        /// </summary>
        /// <remarks>The index of the max corresponds to the channels' indices.</remarks>
        IReadOnlyList<double> DisplayedMaximum { get; }

        /// <summary>
        /// Sets the maximual displayed value of the channel.
        /// </summary>
        /// <param name="channel">The channel which will be set.</param>
        /// <param name="value">The value.</param>
        void SetChannelMaximum(string channel, double value);

        /// <summary>
        /// Gets the frequency of max amplitude for the current power spectrum data.
        /// </summary>
        IReadOnlyList<double> FrequencyOfMaximum { get; }

        /// <summary>
        /// Sets the frequency of the maximum spectrum value.
        /// </summary>
        void SetChannelFrequencyOfMaximum(string channel, double value);
    }
}
