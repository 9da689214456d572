// Stand-in for the host platform's control models: the numeric, boolean, progress-bar, ring, text, hyperlink and tab
// models that the plug-in's channel controls derive from, with their XAML helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.DataTypes;
using NationalInstruments.DynamicProperties;
using NationalInstruments.PanelCommon.SourceModel;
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

    /// <summary>The model of a numeric control: its value type, range and unit annotation; a control or an indicator.</summary>
    public class NumericControlModel : VisualModel, INumericModel, IAdaptToType, IDirectionalControl
    {
        public static readonly PropertySymbol RadixSymbol = ExposePropertySymbol<NumericControlModel>("Radix", RadixBase.Decimal);

        public static readonly PropertySymbol RadixVisibilitySymbol = ExposePropertySymbol<NumericControlModel>("RadixVisibility", Core.SMVisibility.Collapsed);

        public static readonly PropertySymbol ValueFormatterSymbol = ExposePropertySymbol<NumericControlModel>("ValueFormatter", NumericValueFormatterModel.DefaultFormatter);

        public NIType ModelType => ValueType;

        public NIType RepresentationType { get => ValueType; set => ValueType = value; }

        public virtual bool CanShowRadix => true;

        public RadixBase Radix { get => ImmediateValueOrDefault<RadixBase>(RadixSymbol); set => SetOrReplaceImmediateValue(RadixSymbol, value); }

        public Core.SMVisibility RadixVisibility { get => ImmediateValueOrDefault<Core.SMVisibility>(RadixVisibilitySymbol); set => SetOrReplaceImmediateValue(RadixVisibilitySymbol, value); }

        public string ValueFormatter { get => ImmediateValueOrDefault<string>(ValueFormatterSymbol); set => SetOrReplaceImmediateValue(ValueFormatterSymbol, value); }

        public void ApplyNumericValueFormatterChange(Action<NumericValueFormatterModel> change)
        {
            var formatterModel = NumericValueFormatterModel.FromFormatter(ValueFormatter);
            change(formatterModel);
            ValueFormatter = formatterModel.ToFormatter();
        }

        public static readonly PropertySymbol MinimumSymbol = new SerializablePropertySymbol(NumericControlPropertyDescriptor.MinimumPropertySymbol, 0.0);

        public static readonly PropertySymbol MaximumSymbol = new SerializablePropertySymbol(NumericControlPropertyDescriptor.MaximumPropertySymbol, 10.0);

        public static readonly PropertySymbol ValueSymbol = ExposePropertySymbol<NumericControlModel>("Value", 0.0);

        public static readonly PropertySymbol UnitAnnotationSymbol = ExposePropertySymbol<NumericControlModel>("UnitAnnotation", string.Empty);

        public static readonly PropertySymbol IsReadOnlySymbol = ExposePropertySymbol<NumericControlModel>("IsReadOnly", false);

        public NIType ValueType { get; set; } = NITypes.Double;

        public object Minimum => GetPropertyValue(MinimumSymbol);

        public object Maximum => GetPropertyValue(MaximumSymbol);

        public void SetRange(double minimum, double maximum)
        {
            SetOrReplaceImmediateValue(MinimumSymbol, minimum);
            SetOrReplaceImmediateValue(MaximumSymbol, maximum);
        }

        public virtual bool CanShowUnitAnnotation => true;

        public string UnitAnnotation { get => ImmediateValueOrDefault<string>(UnitAnnotationSymbol); set => SetOrReplaceImmediateValue(UnitAnnotationSymbol, value); }
    }

    public class GaugeModel : NumericControlModel
    {
    }

    public class FuelGaugeModel : VehicleNumericControlModel
    {
        public static readonly PropertySymbol WarningArcPercentageSymbol = ExposePropertySymbol<FuelGaugeModel>("WarningArcPercentage", 10.0);

        public static readonly PropertySymbol LowFuelBrushSymbol = ExposePropertySymbol<FuelGaugeModel>("LowFuelBrush", null);
    }

    public class KnobModel : NumericControlModel
    {
    }

    public class MeterModel : NumericControlModel
    {
    }

    public class OdometerModel : NumericControlModel
    {
        public static readonly PropertySymbol IntegerCountSymbol = ExposePropertySymbol<OdometerModel>("IntegerCount", 6);

        public static readonly PropertySymbol FractionDigitCountSymbol = ExposePropertySymbol<OdometerModel>("FractionDigitCount", 1);

        public static readonly PropertySymbol FractionBackgroundSymbol = ExposePropertySymbol<OdometerModel>("FractionBackground", null);

        public static readonly PropertySymbol FractionForegroundSymbol = ExposePropertySymbol<OdometerModel>("FractionForeground", null);

        public static readonly PropertySymbol UseAnimationSymbol = ExposePropertySymbol<OdometerModel>("UseAnimation", true);

        public int IntegerCount { get => ImmediateValueOrDefault<int>(IntegerCountSymbol); set => SetOrReplaceImmediateValue(IntegerCountSymbol, value); }

        public int FractionDigitCount { get => ImmediateValueOrDefault<int>(FractionDigitCountSymbol); set => SetOrReplaceImmediateValue(FractionDigitCountSymbol, value); }
    }

    public class SliderModel : NumericControlModel
    {
    }

    public class SpeedometerModel : VehicleNumericControlModel
    {
        public static readonly PropertySymbol WarningArcThresholdSymbol = ExposePropertySymbol<SpeedometerModel>("WarningArcThreshold", 0.0);

        /// <summary>The visibility of the dependent scale (a WPF visibility; unset is collapsed).</summary>
        public static readonly PropertySymbol DependentScaleVisibilitySymbol = ExposePropertySymbol<SpeedometerModel>("DependentScaleVisibility", null);

        public static readonly PropertySymbol ScaleTypeSymbol = ExposePropertySymbol<SpeedometerModel>("ScaleType", SpeedometerScaleType.Mph);

        public SpeedometerScaleType ScaleType { get => ImmediateValueOrDefault<SpeedometerScaleType>(ScaleTypeSymbol); set => SetOrReplaceImmediateValue(ScaleTypeSymbol, value); }
    }

    public class TachometerModel : VehicleNumericControlModel
    {
        public static readonly PropertySymbol WarningArcThresholdSymbol = ExposePropertySymbol<TachometerModel>("WarningArcThreshold", 0.0);

        public static readonly PropertySymbol TachometerLabelSymbol = ExposePropertySymbol<TachometerModel>("TachometerLabel", string.Empty);
    }

    public class TankModel : NumericControlModel
    {
    }

    /// <summary>Creates the XAML of a numeric control.</summary>
    public class NumericControlXamlHelper : XamlGenerationHelper
    {
        public NumericControlXamlHelper()
        {
        }

        public NumericControlXamlHelper(UIModel model) : base(model)
        {
        }
    }

    /// <summary>Creates the XAML of a boolean control.</summary>
    public class BooleanControlXamlHelper : XamlGenerationHelper
    {
    }

    /// <summary>The model of a text box that shows a number.</summary>
    public class NumericTextBoxModel : NumericControlModel
    {
        public string CalculateInteractionMode() => ImmediateValueOrDefault<bool>(IsReadOnlySymbol) ? "ReadOnly" : "Editable";

        public class NumericTextBoxXamlHelper : NumericControlXamlHelper
        {
            public NumericTextBoxXamlHelper(NumericTextBoxModel model) : base(model)
            {
            }
        }
    }

    /// <summary>The model of a text box that shows a timestamp.</summary>
    public class TimeStampTextBoxModel : NumericControlModel
    {
        public TimeStampTextBoxModel()
        {
            ValueType = NITypes.Timestamp;
        }

        public class TimeStampTextBoxXamlHelper : NumericControlXamlHelper
        {
            public TimeStampTextBoxXamlHelper(TimeStampTextBoxModel model) : base(model)
            {
            }
        }
    }

    /// <summary>The model of a progress bar, with its range.</summary>
    public class LVProgressBarModel : VisualModel
    {
        public static readonly PropertySymbol MinimumSymbol = new SerializablePropertySymbol(LVProgressBarPropertyDescriptor.MinimumPropertySymbol, 0.0);

        public static readonly PropertySymbol MaximumSymbol = new SerializablePropertySymbol(LVProgressBarPropertyDescriptor.MaximumPropertySymbol, 100.0);
    }

    public class LVLinearProgressBarModel : LVProgressBarModel
    {
    }

    public class LVRadialProgressBarModel : LVProgressBarModel
    {
    }

    public class BooleanLEDModel : BooleanButtonModel
    {
    }

    public enum SwitchShape
    {
        Toggle,
        Button
    }

    public class BooleanSwitchModel : BooleanButtonModel
    {
        /// <summary>
        /// In this stub, Shape is a plain auto-property rather than a value under a property
        /// symbol, so it is not stored with the model's other values.
        /// </summary>
        public SwitchShape Shape { get; set; }
    }

    public class LVCheckBoxModel : BooleanButtonModel
    {
    }

    public class BooleanImageButtonBaseModel : BooleanButtonModel
    {
        public class BooleanImageButtonXamlHelper : BooleanControlXamlHelper
        {
        }
    }

    public interface ISelectorInfoModel
    {
        string DisplayValue { get; set; }

        object Value { get; set; }
    }

    public interface ISelectorInfoControlModel
    {
        bool IsEnabled { get; set; }
    }

    /// <summary>An item of a ring: its text, value and whether it can be picked.</summary>
    public class SelectorInfoModel : ISelectorInfoModel, ISelectorInfoControlModel
    {
        public string DisplayValue { get; set; }

        public object Value { get; set; }

        public bool IsEnabled { get; set; }
    }

    /// <summary>The model of a ring: a list of items with text and value.</summary>
    public class RingSelectorModel : VisualModel
    {
        private readonly List<ISelectorInfoModel> _selectorInfos = new List<ISelectorInfoModel>();

        public NIType ValueType { get; set; } = NITypes.Double;

        public IEnumerable<ISelectorInfoModel> SelectorInfos => _selectorInfos.ToList();

        public void ClearSelectorInfos() => _selectorInfos.Clear();

        public ISelectorInfoModel CreateInfoModel() => new SelectorInfoModel();

        public void AddSelectorInfo(ISelectorInfoModel info) => _selectorInfos.Add(info);
    }

    /// <summary>The model of a text control.</summary>
    public class StringControlModel : VisualModel
    {
        public static readonly PropertySymbol TextSymbol = ExposePropertySymbol<StringControlModel>("Text", string.Empty);

        public static readonly PropertySymbol IsReadOnlySymbol = ExposePropertySymbol<StringControlModel>("IsReadOnly", false);

        public string Text { get => ImmediateValueOrDefault<string>(TextSymbol); set => SetOrReplaceImmediateValue(TextSymbol, value); }
    }

    /// <summary>The model of a hyperlink.</summary>
    public class HyperlinkControlModel : VisualModel
    {
        public static readonly PropertySymbol TargetUrlSymbol = ExposePropertySymbol<HyperlinkControlModel>("TargetUrl", string.Empty);
    }

    /// <summary>A tab of a tab control; its first component is the canvas of its controls.</summary>
    public class LVTabItemModel : VisualModel
    {
    }

    /// <summary>A tab control: its tabs are its components.</summary>
    public class LVTabControlModel : VisualModel, IViewElementParent
    {
        public IEnumerable<LVTabItemModel> Tabs => Components.OfType<LVTabItemModel>();

        public IEnumerable<IViewElement> Children => Tabs.SelectMany(tab => tab.Components.OfType<CanvasModel>()).SelectMany(canvas => canvas.Children);
    }
}
