namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// How a decimated stream resamples its data.
    /// </summary>
    public enum ResampleType
    {
        NoResampling,

        FixedRate,

        MinMax
    }
}
