namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// The connection state of an <see cref="IRunTimeServiceProvider"/>.
    /// </summary>
    public enum RunTimeProviderStatus
    {
        Disconnected,

        Connected
    }
}
