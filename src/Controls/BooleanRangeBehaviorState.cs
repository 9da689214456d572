namespace NationalInstruments.Hmi.Core.Controls
{
    /// <summary>
    /// Defines if the boolean state of the control, when configured to show True/False, is based on the channel value being within the configured range
    /// or being outside the configured range. 
    /// </summary>
    public enum BooleanRangeBehaviorState
    {
        /// <summary>
        /// The control will show true if the value is at least <see cref="IBooleanRangeBehavior.LowerChannelBound"/> and at most <see cref="IBooleanRangeBehavior.UpperChannelBound"/>.
        /// </summary>
        TrueInsideBounds,

        /// <summary>
        /// The control will show true the value is at most <see cref="IBooleanRangeBehavior.LowerChannelBound"/> or at least <see cref="IBooleanRangeBehavior.UpperChannelBound"/>.
        /// </summary>
        TrueOutsideBounds,

        /// <summary>
        /// The control will show true if the value is exactly <see cref="IBooleanRangeBehavior.SingleChannelBound"/>.
        /// </summary>
        TrueEqualTo,

        /// <summary>
        /// The control will show true if the value is anything other than the <see cref="IBooleanRangeBehavior.SingleChannelBound"/>.
        /// </summary>
        TrueNotEqualTo,
    }
}
