namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// How a timestamp text box shows its value.
    /// </summary>
    public enum TimestampDisplayFormat
    {
        /// <summary>
        /// The date alone.
        /// </summary>
        Date,

        /// <summary>
        /// The time of day.
        /// </summary>
        Short,

        /// <summary>
        /// The full date and time.
        /// </summary>
        Long
    }
}
