namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Represents an object that can retrieve information related to a channel value.
    /// </summary>
    public interface IBooleanRangeBehavior
    {
        /// <summary>
        /// Gets or sets the status that the <see cref="IChannelBoundModel"/> will begin when reaching the value specified by
        /// <see cref="LowerChannelBound"/>.
        /// </summary>
        BooleanRangeBehaviorState BooleanRangeBehavior
        {
            // TrueInsideBounds and TrueOutsideBounds use the lower and upper bounds. TrueEqualTo
            // and TrueNotEqualTo use only SingleChannelBound.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value the channel must reach to change the <see cref="BooleanRangeBehavior"/> to <see cref="BooleanRangeBehaviorState.TrueOutsideBounds"/>
        /// or <see cref="BooleanRangeBehaviorState.TrueInsideBounds"/>.
        /// </summary>
        double LowerChannelBound
        {
            // Both bounds are inclusive. With bounds 10 and 20, TrueInsideBounds is true for 10,
            // 15 and 20, and TrueOutsideBounds is true for 10 and 20 as well.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value the channel must reach to change the <see cref="BooleanRangeBehavior"/> to <see cref="BooleanRangeBehaviorState.TrueOutsideBounds"/>
        /// or <see cref="BooleanRangeBehaviorState.TrueInsideBounds"/>.
        /// </summary>
        double UpperChannelBound
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value the channel must reach for to equal <see cref="BooleanRangeBehaviorState.TrueEqualTo"/>
        /// </summary>
        double SingleChannelBound
        {
            // Compared for exact equality, so a double that is only close does not match.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether changes in value will change the state of the status control.
        /// </summary>
        bool CanLatch
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether a boolean range control is latched.
        /// </summary>
        bool IsLatched
        {
            get;
            set;
        }
    }
}
