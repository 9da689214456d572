namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// The interface storage wrapper for Waveform DataType.
    /// </summary>
    public interface IWaveformStreamData : ITimeDomainStreamItemData
    {
        /// <summary>
        /// Gets the time step for the data set, in seconds.
        /// </summary>
        double Dt { get; }
    }
}
