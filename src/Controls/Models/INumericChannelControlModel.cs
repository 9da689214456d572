namespace NationalInstruments.Hmi.Core.Controls.Models
{
    using System;
    using NationalInstruments.DataTypes;
    using NationalInstruments.Hmi.Core.Services;
    using NationalInstruments.SourceModel;

    /// <exclude />
    public interface INumericChannelControlModel : IChannelControlModel
    {
        /// <summary>
        /// Gets the type that will be used in calculation manipulations.
        /// </summary>
        NIType ValueType
        {
            get;
        }
        
        /// <summary>
        /// Gets or sets the factor that will be used to multiply values moved to and from the channels.
        /// </summary>
        double ChannelScaleFactor
        {
            // Applies to values moving in both directions, to the channel and from it. Stored
            // under "ChannelScaleFactor".
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the offset that will be used to add offset values to the channel value.
        /// </summary>
        double ChannelOffset
        {
            // Added to the channel value. Stored under "ChannelOffset".
            get;
            set;
        }
    }
}
