namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// The rate, in samples per second, at which a channel is acquired.
    /// </summary>
    public interface ISampleRateCapability : IValueCapability<double>
    {
    }
}
