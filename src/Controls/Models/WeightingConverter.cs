using NationalInstruments.Core;
using NationalInstruments.RuntimeSerialization;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// A custom converter used in the serialization of NumericsModelUtils.
    /// </summary>
    [ExportTypeConverter(typeof(WeightingType), "WeightingType")]
    public class WeightingConverter : EnumSerializer<WeightingType>
    {
    }
}
