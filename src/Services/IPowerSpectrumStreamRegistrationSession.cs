namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// A registration of power spectrum streams.
    /// </summary>
    public interface IPowerSpectrumStreamRegistrationSession
    {
        DecimatedStreamRegistrationSession DecimatedStreamRegistrationSession { get; }

        PowerSpectrumStreamConfiguration Configuration { get; }
    }
}
