// Stand-in for the host platform's control views that the view models touch: the graph and its plots, axes, renderers and cursors, the legends' command hosts, and the views of the boolean, selector, progress, array and numeric controls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using NationalInstruments.Controls.Data;
using NationalInstruments.Controls.Primitives;
using NationalInstruments.Controls.Rendering;
using NationalInstruments.Core;

namespace NationalInstruments.Controls
{
    /// <summary>Tells the old and new value of a control's property and where the change came from.</summary>
    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs(T oldValue, T newValue, PropertyChangeSource source)
        {
            OldValue = oldValue;
            NewValue = newValue;
            Source = source;
        }

        public T OldValue { get; }

        public T NewValue { get; }

        public PropertyChangeSource Source { get; }
    }

    /// <summary>The base of the graph controls: the data they show and their plot area.</summary>
    public class GraphBase : System.Windows.Controls.Control
    {
        public static readonly DependencyProperty DesiredPlotAreaMarginProperty =
            DependencyProperty.Register("DesiredPlotAreaMargin", typeof(Thickness), typeof(GraphBase), new PropertyMetadata(new Thickness(0)));

        private object _plotAreaMargin = new Thickness(0);
        private object _plotAreaSize = Size.Empty;

        public event MouseEventHandler PlotAreaMouseMove;

        public event MouseEventHandler PlotAreaMouseEnter;

        public event MouseEventHandler PlotAreaMouseLeave;

        public object DataSource { get; set; }

        public PlotCollection Plots { get; } = new PlotCollection();

        public GraphInteraction DefaultInteraction { get; set; }

        public PlotHitTestMode HitTestMode { get; set; }

        public bool PreferIndexData { get; set; }

        public Thickness PlotAreaMargin
        {
            get => (Thickness)_plotAreaMargin;
            set => _plotAreaMargin = value;
        }

        public Thickness DesiredPlotAreaMargin
        {
            get => (Thickness)GetValue(DesiredPlotAreaMarginProperty);
            set => SetValue(DesiredPlotAreaMarginProperty, value);
        }

        public Size GetPlotAreaSize() => (Size)_plotAreaSize;

        public Point GetPlotAreaPosition(MouseEventArgs e) => e.GetPosition(this);

        /// <summary>The plot drawn at a point of the plot area, or null.</summary>
        public IPlot GetPlotAt(Point point) => null;

        /// <summary>Sets the axis range to the data.</summary>
        public void ZoomToFit(Scale axis)
        {
        }
    }

    /// <summary>The host's graph control.</summary>
    public class Graph : GraphBase, IQueryableGraph, IInteractiveGraph
    {
        public Point ScreenToRelative(Point screenPoint) => screenPoint;

        public Point RelativeToScreen(Point relativePoint) => relativePoint;

        public IPlot GetDefaultPlot() => Plots.Count > 0 ? Plots[0] : null;

        /// <summary>The value of a plot nearest to a point; the stand-in graph holds no rendered data and finds none.</summary>
        public PlotValue FindNearestValue(IPlot plot, Point relativePoint, GraphQueryArgs args) => null;
    }

    /// <summary>A graph that answers where its values are.</summary>
    public interface IQueryableGraph
    {
        Point ScreenToRelative(Point screenPoint);

        Point RelativeToScreen(Point relativePoint);

        IPlot GetDefaultPlot();

        PlotValue FindNearestValue(IPlot plot, Point relativePoint, GraphQueryArgs args);
    }

    /// <summary>A graph that the user interacts with.</summary>
    public interface IInteractiveGraph
    {
    }

    public enum PlotsToSearch
    {
        Any
    }

    /// <summary>What a graph query searches.</summary>
    public class GraphQueryArgs
    {
        public GraphQueryArgs(PlotsToSearch plotsToSearch)
        {
            PlotsToSearch = plotsToSearch;
        }

        public PlotsToSearch PlotsToSearch { get; }
    }

    /// <summary>A value of a plot found by a query.</summary>
    public class PlotValue
    {
        public object PlotObserver { get; }

        public Point GetRelativePosition() => default(Point);
    }

    /// <summary>Watches a plot of a cartesian graph.</summary>
    public class CartesianPlotObserver
    {
        public Plot Plot { get; }
    }

    public enum PlotHitTestMode
    {
        Default,
        Rendered
    }

    /// <summary>What the mouse does on a graph's plot area.</summary>
    public abstract class GraphInteraction
    {
        public static readonly GraphInteraction None = new NamedInteraction();

        public static readonly GraphInteraction Pan = new NamedInteraction();

        public static readonly GraphInteraction ZoomHorizontal = new NamedInteraction();

        public static readonly GraphInteraction ZoomVertical = new NamedInteraction();

        public virtual Cursor Cursor => null;

        public virtual GraphInteractionTriggers Triggers => GraphInteractionTriggers.None;

        public virtual bool AcceptsModifier(ModifierKeys modifiers) => true;

        public abstract void Execute(IInteractiveGraph graph, GraphInteractionArgs args);

        private sealed class NamedInteraction : GraphInteraction
        {
            public override void Execute(IInteractiveGraph graph, GraphInteractionArgs args)
            {
            }
        }
    }

    [Flags]
    public enum GraphInteractionTriggers
    {
        None = 0
    }

    public class GraphInteractionArgs : EventArgs
    {
    }

    /// <summary>Attached settings of a graph.</summary>
    public static class GraphConfiguration
    {
        public static readonly DependencyProperty UseBackgroundProcessingProperty =
            DependencyProperty.RegisterAttached("UseBackgroundProcessing", typeof(bool), typeof(GraphConfiguration), new PropertyMetadata(true));

        public static readonly DependencyProperty ProcessUpdatesWhenUnloadedProperty =
            DependencyProperty.RegisterAttached("ProcessUpdatesWhenUnloaded", typeof(bool), typeof(GraphConfiguration), new PropertyMetadata(false));
    }

    /// <summary>A plot of a graph.</summary>
    public interface IPlot
    {
        /// <summary>The position of the plot among the plots of its graph.</summary>
        int Index { get; }
    }

    /// <summary>The base of the plots.</summary>
    public class PlotBase : IPlot
    {
        public int Index { get; set; }

        public object Label { get; set; }
    }

    /// <summary>A plot drawn by a renderer.</summary>
    public class RenderablePlot : PlotBase
    {

        // Kept as an object, so that the type loads where WPF does not.

        private object _rendererObject;


        public PlotRenderer Renderer { get => (PlotRenderer)_rendererObject; set => _rendererObject = value; }
    }

    /// <summary>A plot of a cartesian graph.</summary>
    public class Plot : RenderablePlot
    {
        public int ZIndex { get; set; }
    }

    /// <summary>The plots of a graph.</summary>
    public class PlotCollection : Collection<Plot>
    {
        public bool TryGetItem(int index, out Plot plot)
        {
            plot = index >= 0 && index < Count ? this[index] : null;
            return plot != null;
        }
    }

    /// <summary>An axis of a cartesian graph.</summary>
    public interface ICartesianAxis
    {
    }

    public enum ScaleInteractionModes
    {
        Disabled,
        HardwareEdit
    }

    /// <summary>An axis with a range of values of a type.</summary>
    public class Axis<T> : Scale
        where T : IComparable<T>
    {
        private Range<T> _range;

        public event EventHandler<ValueChangedEventArgs<Range<T>>> RangeChanged;

        public Range<T> Range
        {
            get => _range;
            set
            {
                var oldRange = _range;
                _range = value;
                RangeChanged?.Invoke(this, new ValueChangedEventArgs<Range<T>>(oldRange, value, PropertyChangeSource.Internal));
            }
        }
    }

    /// <summary>An axis of double values.</summary>
    public class AxisDouble : Axis<double>, ICartesianAxis
    {
        private readonly DataMapper _dataMapper = new DataMapper();

        public ScaleInteractionModes InteractionMode { get; set; }

        public RangeLabeledDivisions MajorDivisions { get; set; }

        public RangeDivisions MinorDivisions { get; set; }

        public GridLines MinorGridLines { get; set; }

        public IDataMapper GetDataMapper() => _dataMapper;

        private sealed class DataMapper : IDataMapper
        {
            public event EventHandler<DataMapperChangedEventArgs> DataMapperChanged
            {
                add { }
                remove { }
            }
        }
    }

    public class RangeDivisions
    {
    }

    public class RangeLabeledDivisions : RangeDivisions
    {
    }

    public class GridLines
    {
        public Brush Stroke { get; set; }
    }

    /// <summary>A cursor of a graph that may snap to several plots.</summary>
    public class LVMultiPlotCursor
    {
    }

    /// <summary>The host's legend of the plots of a graph.</summary>
    public class PlotLegend
    {
    }

    /// <summary>The commands of a plot legend.</summary>
    public static class PlotLegendCommandHost
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<PlotLegend, Action<NotifyCollectionChangedAction, object>> _handlers =
            new System.Runtime.CompilerServices.ConditionalWeakTable<PlotLegend, Action<NotifyCollectionChangedAction, object>>();

        /// <summary>Sets what the legend does when the user adds or removes a plot; null takes the commands away.</summary>
        public static void SetChangePlotsHandler(PlotLegend legend, Action<NotifyCollectionChangedAction, object> handler)
        {
            _handlers.Remove(legend);
            if (handler != null)
            {
                _handlers.Add(legend, handler);
            }
        }
    }

    /// <summary>The commands of a scale legend and their ids.</summary>
    public static class ScaleLegendCommandHost
    {
        public const string ScaleLegendAddAxisCommandId = "NI.ControlCommands:ScaleLegendAddAxis";
        public const string ScaleLegendAddXAxisCommandId = "NI.ControlCommands:ScaleLegendAddXAxis";
        public const string ScaleLegendAddYAxisCommandId = "NI.ControlCommands:ScaleLegendAddYAxis";
        public const string ScaleLegendMappingCommandId = "NI.ControlCommands:ScaleLegendMapping";
        public const string ScaleLegendLinearCommandId = "NI.ControlCommands:ScaleLegendLinear";
        public const string ScaleLegendLog10CommandId = "NI.ControlCommands:ScaleLegendLog10";
        public const string AutoScaleAxisCommandId = "NI.ControlCommands:AutoScaleAxis";
        public const string DoAutoScaleCommandId = "NI.ControlCommands:DoAutoScale";

        /// <summary>Sets the adjuster an axis uses.</summary>
        public static void SetActualAdjuster(object axis, RangeAdjuster adjuster)
        {
            if (axis is Scale scale)
            {
                scale.Adjuster = adjuster;
            }
        }
    }

    /// <summary>The ids of the commands of a graph's context menu.</summary>
    public static class GraphContextMenuManager
    {
        public const string GraphToolsVisibilityCommandId = "NI.ControlCommands:GraphToolsVisibility";
        public const string ScaleLegendVisibilityCommandId = "NI.ControlCommands:ScaleLegendVisibility";
    }

    /// <summary>Tells the changes of a dependency property of an object.</summary>
    public class DependencyPropertyListener
    {
        public DependencyPropertyListener(DependencyObject source, DependencyProperty property)
        {
            var descriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(property, source.GetType());
            descriptor?.AddValueChanged(source, (sender, e) => Changed?.Invoke(this, new DependencyPropertyListenerChangedEventArgs(source.GetValue(property))));
        }

        public event EventHandler<DependencyPropertyListenerChangedEventArgs> Changed;
    }

    public class DependencyPropertyListenerChangedEventArgs : EventArgs
    {
        public DependencyPropertyListenerChangedEventArgs(object newValue)
        {
            NewValue = newValue;
        }

        public object NewValue { get; }
    }

    /// <summary>The host's two-state button; the boolean controls show their value with it.</summary>
    public class BooleanButton : ToggleButton
    {
        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(BooleanButton));

        private bool _value;

        public event RoutedPropertyChangedEventHandler<bool> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        public bool Value
        {
            get => _value;
            set
            {
                if (_value == value)
                {
                    return;
                }
                var oldValue = _value;
                _value = value;
                RaiseEvent(new RoutedPropertyChangedEventArgs<bool>(oldValue, value, ValueChangedEvent));
            }
        }

        public bool IsReadOnly { get; set; }
    }

    public enum SelectorInteractionModes
    {
        None,
        EditValue
    }

    /// <summary>The host's selector (ring) control.</summary>
    public class LVSelector
    {
        public event EventHandler<ValueChangedEventArgs<object>> ValueChanged;

        public SelectorInteractionModes InteractionMode { get; set; }
    }

    /// <summary>The host's progress bar.</summary>
    public class LVProgressBar
    {
        public double Value { get; set; }
    }

    /// <summary>The host's array viewer.</summary>
    public class ArrayViewer
    {
        public object Value { get; set; }
    }

    [Flags]
    public enum NumericPointerInteractionModes
    {
        None = 0,
        EditValue = 1,
        EditRange = 2,
        AllEditingModes = EditValue | EditRange
    }

    /// <summary>A numeric control with pointers.</summary>
    public interface INumericPointerControl
    {
        NumericPointerInteractionModes InteractionMode { get; set; }
    }

    /// <summary>A time-stamp control whose display format can be set.</summary>
    public interface ISetTimeStampProperties
    {
        void SetValueFormatter(SMTimeValueFormatter formatter);
    }

    /// <summary>Helpers on the visual tree of the editor.</summary>
    public static class UIHelpers
    {
        /// <summary>The root visual of the editor's window.</summary>
        public static UIElement RootVisual => Application.Current?.MainWindow;
    }

    /// <summary>The presenter of a cell of a grid that hosts a control.</summary>
    public class GridContentPresenter : System.Windows.Controls.ContentPresenter
    {
    }
}

namespace NationalInstruments.Controls.Primitives
{
    /// <summary>The base of the scales and axes.</summary>
    public class Scale
    {
        public RangeAdjuster Adjuster { get; set; }

        internal bool OwnerIsChart { get; set; }
    }

    public static class AxisHelpers
    {
        public static void SetOwnerIsChart(Scale scale, bool value) => scale.OwnerIsChart = value;
    }
}

namespace NationalInstruments.Controls.Data
{
    /// <summary>Maps data values to the screen for an axis.</summary>
    public interface IDataMapper
    {
        event EventHandler<DataMapperChangedEventArgs> DataMapperChanged;
    }

    public class DataMapperChangedEventArgs : EventArgs
    {
        /// <summary>The source that tells a change of the transform.</summary>
        public static readonly object TransformSource = new object();

        public object Source { get; }
    }
}

namespace NationalInstruments.Controls.Rendering
{
    /// <summary>The base of the plot renderers.</summary>
    public abstract class PlotRenderer : Freezable
    {
    }

    /// <summary>Renders a plot with several renderers.</summary>
    public class PlotRendererGroup : PlotRenderer
    {
        public PlotRendererCollection PlotRenderers { get; } = new PlotRendererCollection();

        protected override Freezable CreateInstanceCore() => new PlotRendererGroup();
    }

    public class PlotRendererCollection : Collection<PlotRenderer>
    {
    }

    public class AreaPlotRenderer : PlotRenderer
    {
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(AreaPlotRenderer));

        protected override Freezable CreateInstanceCore() => new AreaPlotRenderer();
    }

    public class BarPlotRenderer : PlotRenderer
    {
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(BarPlotRenderer));

        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(BarPlotRenderer));

        protected override Freezable CreateInstanceCore() => new BarPlotRenderer();
    }

    public class PointPlotRenderer : PlotRenderer
    {
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(PointPlotRenderer));

        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(PointPlotRenderer));

        protected override Freezable CreateInstanceCore() => new PointPlotRenderer();
    }
}

namespace NationalInstruments.CBSCommon.MeasurementValueFormatter
{
    /// <summary>A unit of measure.</summary>
    public sealed class Unit
    {
        public static readonly Unit Hertz = new Unit("Hz");

        private readonly string _abbreviation;

        private Unit(string abbreviation)
        {
            _abbreviation = abbreviation;
        }

        public string ToAbbreviation() => _abbreviation;
    }

    /// <summary>Units given by their text, without scaling.</summary>
    public class UnscaledCustomUnits
    {
        public UnscaledCustomUnits(string units)
        {
            Units = units;
        }

        public string Units { get; }
    }

    /// <summary>What a value is formatted for.</summary>
    public class ValuePresenterArgs
    {
        public ValuePresenterArgs(object context, CultureInfo culture)
        {
            Context = context;
            Culture = culture;
        }

        public object Context { get; }

        public CultureInfo Culture { get; }
    }

    /// <summary>Formats double values with their units.</summary>
    public class DoubleValueFormatter
    {
        public UnscaledCustomUnits Units { get; set; }

        public static DoubleValueFormatter CreateDefault(UnscaledCustomUnits units) => new DoubleValueFormatter { Units = units };

        public string FormatValueWithUnit(double value, ValuePresenterArgs args)
        {
            var text = value.ToString("G6", args?.Culture ?? CultureInfo.CurrentCulture);
            return string.IsNullOrEmpty(Units?.Units) ? text : text + " " + Units.Units;
        }
    }
}
