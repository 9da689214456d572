using NationalInstruments.DataTypes;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// The value of a channel at a time.
    /// </summary>
    public interface ITagValue : IWeightedItem
    {
        object Value { get; }

        PrecisionDateTime Timestamp { get; }

        NIType ValueType { get; }

        bool IsUnset { get; }

        /// <summary>
        /// Creates a copy of the tag.
        /// </summary>
        ITagValue Clone();
    }
}
