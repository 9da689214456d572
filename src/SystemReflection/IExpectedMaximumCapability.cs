namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// The highest value a channel is expected to take.
    /// </summary>
    public interface IExpectedMaximumCapability : IValueCapability<double>
    {
    }
}
