namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// A capability that carries a value.
    /// </summary>
    public interface IValueCapability<out T> : ICapability
    {
        T Value { get; }
    }
}
