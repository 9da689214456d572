namespace NationalInstruments.Hmi.Core.Controls
{
    /// <summary>
    /// Choices for how the amount each value is smoothed during calculations.
    /// </summary>
    public enum WeightingType
    {
        /// <summary>
        /// Values are treated as having equal weight across moving averaging calculations.
        /// </summary>
        Linear,

        /// <summary>
        /// More recent values have exponentially greater weight in averaging.
        /// </summary>
        Exponential
    }
}
