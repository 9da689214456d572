namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// A service that an <see cref="IRunTimeServiceProvider"/> offers to the screens, such as tags or streams.
    /// </summary>
    public interface IRunTimeService
    {
    }
}
