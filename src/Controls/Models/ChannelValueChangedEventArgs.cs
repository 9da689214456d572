using System;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Arguments for channel value changed.
    /// </summary>
    public class ChannelValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the value of the channel.
        /// </summary>
        public object ChannelValue { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelValueChangedEventArgs"/> class.
        /// </summary>
        /// <param name="channelValue">The value of the channel.</param>
        public ChannelValueChangedEventArgs(object channelValue)
        {
            // The value is stored once and stays fixed for the life of these arguments.
            ChannelValue = channelValue;
        }
    }
}
