namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// The lowest value a channel is expected to take.
    /// </summary>
    public interface IExpectedMinimumCapability : IValueCapability<double>
    {
    }
}
