// Stand-in for the host platform's control models: the numeric, progress-bar and timestamp models the plug-in names.
using NationalInstruments.DynamicProperties;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Controls.SourceModel
{
    public static class NumericControlPropertyDescriptor
    {
        public const string MinimumPropertySymbol = "Minimum";

        public const string MaximumPropertySymbol = "Maximum";
    }

    public static class LVProgressBarPropertyDescriptor
    {
        public const string MinimumPropertySymbol = "Minimum";

        public const string MaximumPropertySymbol = "Maximum";
    }

    /// <summary>The model of a numeric control, with its range.</summary>
    public class NumericControlModel : UIModel
    {
        public static readonly PropertySymbol MinimumSymbol = new SerializablePropertySymbol(NumericControlPropertyDescriptor.MinimumPropertySymbol, 0.0);

        public static readonly PropertySymbol MaximumSymbol = new SerializablePropertySymbol(NumericControlPropertyDescriptor.MaximumPropertySymbol, 10.0);
    }

    /// <summary>The model of a progress bar, with its range.</summary>
    public class LVProgressBarModel : UIModel
    {
        public static readonly PropertySymbol MinimumSymbol = new SerializablePropertySymbol(LVProgressBarPropertyDescriptor.MinimumPropertySymbol, 0.0);

        public static readonly PropertySymbol MaximumSymbol = new SerializablePropertySymbol(LVProgressBarPropertyDescriptor.MaximumPropertySymbol, 100.0);
    }

    /// <summary>The model of a text box that shows a timestamp.</summary>
    public class TimeStampTextBoxModel : NumericControlModel
    {
    }
}
