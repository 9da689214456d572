using NationalInstruments.Core;
using NationalInstruments.RuntimeSerialization;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// A custom converter used in the serialization of LED
    /// </summary>
    [ExportTypeConverter(typeof(BooleanRangeBehaviorState), "BooleanRangeBehaviorState")]
    public class LedBehaviorConverter : EnumSerializer<BooleanRangeBehaviorState>
    {
    }
}
