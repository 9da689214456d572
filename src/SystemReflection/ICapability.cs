namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// Something a system node supports, such as units or an expected range.
    /// </summary>
    public interface ICapability
    {
    }
}
