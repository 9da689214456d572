using NationalInstruments.Core;
using NationalInstruments.RuntimeSerialization;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// A custom converter used in the serialization of TimeStampTextBox
    /// </summary>
    [ExportTypeConverter(typeof(TimestampDisplayFormat), "TimeStampTextBoxDisplayFormats")]
    public class TimestampTextBoxDisplayFormatConverter : EnumSerializer<TimestampDisplayFormat>
    {
    }
}
