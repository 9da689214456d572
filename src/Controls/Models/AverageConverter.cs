using NationalInstruments.Core;
using NationalInstruments.RuntimeSerialization;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// A custom converter used in the serialization of NumericsModelUtils.
    /// </summary>
    [ExportTypeConverter(typeof(AveragingMode), "AveragingMode")]
    public class AverageConverter : EnumSerializer<AveragingMode>
    {
    }
}
