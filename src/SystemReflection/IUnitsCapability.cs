namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// The units of a channel.
    /// </summary>
    public interface IUnitsCapability : IValueCapability<string>
    {
    }
}
