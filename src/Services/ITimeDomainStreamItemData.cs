using System;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// The interface for the Data for Time Domain Signal Streaming Service.
    /// </summary>
    public interface ITimeDomainStreamItemData : IXYStreamItemData
    {
        
        /// <summary>
        /// Gets the PrecisionDateTime Type start time for the data set.
        /// </summary>
        PrecisionDateTime T0 { get; }

        /// <summary>
        /// Gets the PrecisionDateTime type end time for the data set.
        /// </summary>
        PrecisionDateTime Tf { get; }
    }
}
