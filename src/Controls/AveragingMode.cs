namespace NationalInstruments.Hmi.Core.Controls
{
    /// <summary>
    /// Choices for what value is displayed in the channel
    /// </summary>
    public enum AveragingMode
    {
        /// <summary>
        /// No averaging done - take no averages
        /// </summary>
        None,

        /// <summary>
        /// Interpret samples as real and imaginary components of samples
        /// </summary>
        Vector,

        /// <summary>
        /// Treat real and indicates root mean squared
        /// </summary>
        RMS,

        /// <summary>
        /// Treat real and indicates peak values
        /// </summary>
        PeakHold
    }
}
