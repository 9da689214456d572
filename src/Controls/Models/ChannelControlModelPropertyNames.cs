namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Defines a set of constants meant to be used in conjunction with <see cref="IChannelControlModel"/>.
    /// These values can be used for data binding, attached properties, or anything else that relies on a string to reference a property.
    /// </summary>
    public static class ChannelControlModelPropertyNames
    {
        /// <summary>
        /// Constant for <see cref="IChannelControlModel.ChannelName"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string ChannelName = "Channel";

        /// <summary>
        /// Constant for <see cref="IChannelControlModel.IsLabelBoundToChannel"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string IsLabelBoundToChannelName = "IsLabelBoundToChannel";

        /// <summary>
        /// Constant for <see cref="INumericChannelControlModel.ChannelOffset"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string ChannelOffsetName = "ChannelOffset";

        /// <summary>
        /// Constant for <see cref="INumericChannelControlModel.ChannelScaleFactor"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string ChannelScaleFactorName = "ChannelScaleFactor";

        /// <summary>
        /// Constant for <see cref="IBooleanRangeBehavior.LowerChannelBound"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string LowerBoundName = "LowerBound";

        /// <summary>
        /// Constant for <see cref="IBooleanRangeBehavior.UpperChannelBound"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string UpperBoundName = "UpperBound";

        /// <summary>
        /// Constant for <see cref="IBooleanRangeBehavior.SingleChannelBound"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string SingleBoundName = "SingleBound";

        /// <summary>
        /// Constant for <see cref="IBooleanRangeBehavior.BooleanRangeBehavior"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string BooleanRangeBehaviorName = "BooleanRangeBehavior";

        /// <summary>
        /// Constant for <see cref="IBooleanRangeBehavior.CanLatch"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string CanLatchName = "CanLatch";

        /// <summary>
        /// Constant for <see cref="IBooleanRangeBehavior.IsLatched"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string IsLatchedName = "IsLatched";
    }
}
