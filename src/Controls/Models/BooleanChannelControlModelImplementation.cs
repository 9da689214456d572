using NationalInstruments.Controls;
using NationalInstruments.DataTypes;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.SourceModel;
using System;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// This class contains the implementation for channel control model that
    /// would enable connecting channels of boolean data representation type.
    /// </summary>
    /// <typeparam name="TOwner">Type of the owner model that is using this instance.</typeparam>
    public class BooleanChannelControlModelImplementation<TOwner> : ChannelControlModelImplementation<TOwner> where TOwner : VisualModel
    {
        /// <summary>
        /// Initializes an instance of the <see cref="BooleanChannelControlModelImplementation{TOwner}"/> class.
        /// </summary>
        /// <param name="owningModel">Instance of the owning model for this implementation.</param>
        public BooleanChannelControlModelImplementation(TOwner owningModel) : base(owningModel)
        {
            // A newly created control reads false until a channel value arrives.
            DefaultChannelValue = false;
        }

        /// <inheritdoc/>
        public override NIType ChannelRepresentationType => NITypes.Boolean;

        /// <summary>
        /// This method will be called by the control model in response to the control's interaction.
        /// When the channel specifies a range, the Boolean value is written as the range's maximum or minimum.
        /// </summary>
        /// <param name="newChannelValue">The new value for the channel.</param>
        public override void SetChannelValue(object newChannelValue)
        {
            // If the range is not specified, we assume the settings for the tag
            // would be appropriately set by the user. In that case, we would not restrict
            // the boolean value to trim to 0/1 but try to set number that is represented
            // by the tag.
            var channelRange = GetChannelRange();
            // Without a range, the Boolean is handed to the base unchanged, leaving conversion to
            // the tag's own settings.
            if (!channelRange.HasValue)
            {
                base.SetChannelValue(newChannelValue);
                return;
            }

            // The control keeps the Boolean while the tag gets the numeric bound.
            ChannelValue = newChannelValue;
            var valueToSet = CoerceValueToSet(newChannelValue, channelRange);
            SetTagValue(valueToSet);
        }

        private static double CoerceValueToSet(object newChannelValue, Range<double>? range)
        {
            // Infinite bounds cannot be written as real values, so they fall back to 1 for true
            // and 0 for false; for example a range of 0 to infinity writes 1 for true.
            double valueToSet = (bool)newChannelValue ? range.Value.Maximum : range.Value.Minimum;
            if (double.IsPositiveInfinity(valueToSet))
            {
                valueToSet = 1;
            }

            if (double.IsNegativeInfinity(valueToSet))
            {
                valueToSet = 0;
            }

            return valueToSet;
        }

        /// <summary>
        /// Called when the value of the attached channel changes.
        /// </summary>
        /// <param name="value">New value of the channel.</param>
        protected override void OnChannelValueChange(ITagValue value)
        {
            var channelRange = GetChannelRange();
            // Only double readings are mapped; other types or channels without a range pass
            // through as they are.
            if (!channelRange.HasValue || value.ValueType != NITypes.Double)
            {
                base.OnChannelValueChange(value);
                return;
            }

            // Only a value exactly equal to the minimum reads as false; any other number,
            // including one out of range, reads as true.
            var newValue = ((double)value.Value == channelRange.Value.Minimum) ?
                TagFactory.CreateTag(value.Timestamp, 0) : TagFactory.CreateTag(value.Timestamp, 1);

            base.OnChannelValueChange(newValue);
        }

        /// <summary>
        /// Gets the channel range (min, max).
        /// </summary>
        /// <returns>Null if range is not specified.</returns>
        private Range<double>? GetChannelRange()
        {
            // Without a host or a matching node the channel has no range, which selects the
            // untranslated path.
            ISystemNode systemNode = OwningModel.Host?.ActiveSystemReflector().GetNode(Channel);
            if (systemNode == null)
            {
                return null;
            }

            // Both the expected maximum and minimum must be present; one alone is treated as no
            // range.
            if (!systemNode.TryGetCapability<IExpectedMaximumCapability>(out var maximumSource) ||
                !systemNode.TryGetCapability<IExpectedMinimumCapability>(out var minimumSource))
            {
                return null;
            }

            var min = minimumSource.Value;
            var max = maximumSource.Value;
            // A range spanning zero has its minimum raised to zero, so for example -10 to 10
            // writes 0 for false and 10 for true.
            if (min < 0 && max > 0)
            {
                min = 0;
            }

            return Range.Create(min, max);
        }
    }
}
