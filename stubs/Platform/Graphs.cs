// Stand-in for the host platform's graph models: graphs with plots, axes, cursors and follower controls (legends, tool
// bars), value formatters, and the periodic update manager that drives graph data.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using NationalInstruments.Controls.Primitives;
using NationalInstruments.Core;
using NationalInstruments.DynamicProperties;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Core
{
    public enum SMOrientation
    {
        Horizontal,
        Vertical
    }

    public struct SMThickness
    {
        public SMThickness(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; }

        public float Top { get; }

        public float Right { get; }

        public float Bottom { get; }

        public static explicit operator System.Windows.Thickness(SMThickness thickness) => new System.Windows.Thickness(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);

        public static implicit operator SMThickness(System.Windows.Thickness thickness) => new SMThickness((float)thickness.Left, (float)thickness.Top, (float)thickness.Right, (float)thickness.Bottom);
    }

    public enum SMVisibility
    {
        Visible,
        Collapsed
    }

    public enum PeriodicUpdateCondition
    {
        Normal
    }

    /// <summary>Something that the periodic update manager ticks.</summary>
    public interface IPeriodicUpdateListener
    {
        void Update(PeriodicUpdateCondition condition);
    }

    /// <summary>Ticks its listeners on a timer, as the host's dispatcher does between renders.</summary>
    public static class DispatcherPeriodicUpdateManager
    {
        private static readonly List<IPeriodicUpdateListener> _listeners = new List<IPeriodicUpdateListener>();
        private static Timer _timer;

        private static readonly TimeSpan Interval = TimeSpan.FromMilliseconds(50);

        public static void Register(IPeriodicUpdateListener listener)
        {
            lock (_listeners)
            {
                _listeners.Add(listener);
                _timer = _timer ?? new Timer(_ => Tick(), null, Interval, Interval);
            }
        }

        public static void Unregister(IPeriodicUpdateListener listener)
        {
            lock (_listeners)
            {
                _listeners.Remove(listener);
            }
        }

        /// <summary>Ticks every listener once.</summary>
        private static void Tick()
        {
            List<IPeriodicUpdateListener> listeners;
            lock (_listeners)
            {
                listeners = _listeners.ToList();
            }
            foreach (var listener in listeners)
            {
                try
                {
                    listener.Update(PeriodicUpdateCondition.Normal);
                }
                catch (Exception e) when (e.ShouldExceptionBeCaught())
                {
                    Console.Error.WriteLine($"Periodic update of {listener.GetType().Name} failed: {e.Message}");
                }
            }
        }
    }

    /// <summary>A reader-writer lock that a thread may take again while it holds it.</summary>
    public class PrioritizedReaderWriterLock
    {
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        public void EnterReadLock() => _lock.EnterReadLock();

        public void ExitReadLock() => _lock.ExitReadLock();

        public void EnterWriteLock() => _lock.EnterWriteLock();

        public void ExitWriteLock() => _lock.ExitWriteLock();
    }
}

namespace NationalInstruments.Controls
{
    public enum RangeAdjuster
    {
        None,
        FitExactly,
        GrowLoosely,
        ContinuousChart,
        FitLoosely
    }

    /// <summary>The points of one chart plot: x and y values appended in blocks, the oldest dropped past the capacity.</summary>
    public class ChartCollection<TX, TY>
    {
        private readonly List<TX> _x = new List<TX>();
        private readonly List<TY> _y = new List<TY>();

        public ChartCollection(int capacity)
        {
            Capacity = capacity;
        }

        public int Capacity { get; }

        public void Append(IList<TX> x, IList<TY> y)
        {
            _x.AddRange(x);
            _y.AddRange(y);
            var excess = _x.Count - Capacity;
            if (excess > 0)
            {
                _x.RemoveRange(0, excess);
                _y.RemoveRange(0, excess);
            }
        }
    }
}

namespace NationalInstruments.Controls
{
    /// <summary>Formats the values of an axis.</summary>
    public class SMValueFormatter
    {
        public SMValueFormatter(string prefix, string suffix)
        {
            Prefix = prefix;
            Suffix = suffix;
        }

        public string Prefix { get; }

        public string Suffix { get; }

        public override string ToString() => Prefix + Suffix;
    }

    /// <summary>Formats the values of a time axis.</summary>
    public class SMTimeValueFormatter : SMValueFormatter
    {
        public SMTimeValueFormatter(string format) : base(format, string.Empty)
        {
            Format = format;
        }

        public SMTimeValueFormatter(string format, int precision, bool relative) : this(format)
        {
        }

        public string Format { get; }
    }
}

namespace NationalInstruments.Controls.Primitives
{
    /// <summary>A range whose ends are read as objects.</summary>
    public interface IRange
    {
        object GetMinimum();

        object GetMaximum();
    }
}

namespace NationalInstruments.Controls.Converters
{
    public static class ValueFormatterConverter
    {
        public const string LVRelativeSecondsFormatterPrefix = "LVRelativeSeconds:";

        public const string LVFormatterPrefix = "LV:";

        public const string LVSystemInternationalFormatterPrefix = "LVSI:";

        public const string LVFixedPointFormatterPrefix = "LVFXP:";

        public const string LVFloatingPointFormatterPrefix = "LVFP:";

        public const string DefaultLVFormatterSuffix = "";
    }
}

namespace NationalInstruments.Controls.Rendering
{
    /// <summary>The host's line renderer of a plot, a WPF freezable with a stroke.</summary>
    public class LinePlotRenderer : PlotRenderer
    {
        public static readonly System.Windows.DependencyProperty StrokeProperty =
            System.Windows.DependencyProperty.Register("Stroke", typeof(System.Windows.Media.Brush), typeof(LinePlotRenderer));

        public System.Windows.Media.Brush Stroke
        {
            get => (System.Windows.Media.Brush)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        protected override System.Windows.Freezable CreateInstanceCore() => new LinePlotRenderer();
    }
}

namespace NationalInstruments.Controls.SourceModel
{
    /// <summary>Marks a factory method that adds a part of a group to a model.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class AddInAttribute : Attribute
    {
        public AddInAttribute(string name, string group)
        {
            Name = name;
            Group = group;
        }

        public string Name { get; }

        public string Group { get; }
    }

    public enum ViewAlignment
    {
        TopLeft,
        Center
    }

    /// <summary>A control that follows a graph: a legend or a tool bar.</summary>
    public interface IFollowerControl
    {
        GraphBaseModel Graph { get; set; }

        UIModel Model { get; }
    }

    /// <summary>A control that moves together with another.</summary>
    public interface IGroupedControl
    {
        void Initialize(IViewElement element);
    }

    /// <summary>Exports a grouped-control part for models of a type.</summary>
    [System.ComponentModel.Composition.MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportGroupedControlAttribute : System.ComponentModel.Composition.ExportAttribute
    {
        public ExportGroupedControlAttribute(Type modelType) : base(typeof(IGroupedControl))
        {
            ModelType = modelType;
        }

        public Type ModelType { get; }
    }

    /// <summary>A graph: the controls that follow it.</summary>
    public class GraphBaseModel : VisualModel
    {
        public IList<IFollowerControl> FollowerControls { get; } = new List<IFollowerControl>();
    }

    public class MajorDivisionsModel : Element
    {
        public SMValueFormatter LabelPresenter { get; set; }
    }

    /// <summary>An axis of a graph.</summary>
    public class CartesianAxisModel : VisualModel
    {
        public static readonly PropertySymbol RangeSymbol = ExposePropertySymbol<CartesianAxisModel>("Range", (IRange)new Range<double>(0, 10));

        public SMOrientation Orientation { get; set; }

        public RangeAdjuster Adjuster { get; set; }

        public IRange Range
        {
            get => ImmediateValueOrDefault<IRange>(RangeSymbol);
            set => SetOrReplaceImmediateValue(RangeSymbol, value);
        }

        public string Label { get; set; }

        public SMVisibility Visibility { get; set; }

        private object _minorGridLinesColor;

        /// <summary>The type of the axis control that shows the axis.</summary>
        public Type AxisBaseType => typeof(AxisDouble);

        /// <summary>The colour of the minor grid lines; kept as an object, so that the model loads where WPF does not.</summary>
        public System.Windows.Media.Color MinorGridLinesColor
        {
            get => _minorGridLinesColor is System.Windows.Media.Color color ? color : System.Windows.Media.Color.FromRgb(0xE0, 0xE0, 0xE0);
            set => _minorGridLinesColor = value;
        }

        public MajorDivisionsModel MajorDivisions { get; private set; }

        public MajorDivisionsModel EnsureMajorDivisions(IElementCreateInfo info = null) => MajorDivisions = MajorDivisions ?? new MajorDivisionsModel();

        public void EnsureLimits(IElementCreateInfo info = null)
        {
        }

        protected virtual void SetMajorDivisionsLabelPresenter()
        {
        }
    }

    /// <summary>A plot of a graph.</summary>
    public class PlotBaseModel : VisualModel
    {
    }

    public class PlotRendererModel : Element
    {
        public double LineThickness { get; set; } = 1;

        public SMBrush LineStroke { get; set; }

        public SMBrush PointFill { get; set; }

        /// <summary>Gets the stroke set on the renderer, or null when none is.</summary>
        public SMBrush GetRendererBrush() => LineStroke;
    }

    /// <summary>A plot drawn by a renderer.</summary>
    public class RenderablePlotModel : PlotBaseModel
    {
        public PlotRendererModel Renderer { get; set; } = new PlotRendererModel();
    }

    public static class NonUniformPlotModel
    {
        public const string DefaultGroup = "Plots";
    }

    /// <summary>A plot on a horizontal and a vertical axis.</summary>
    public class CartesianPlotModel : RenderablePlotModel
    {
        public CartesianAxisModel HorizontalScale { get; set; }

        public CartesianAxisModel VerticalScale { get; set; }

        public SMValueFormatter LabelPresenter { get; set; }

        protected virtual void Attach(IElementServices services)
        {
        }

        protected virtual void OnOwnerChangedFromNewTransaction(Element oldOwner)
        {
        }

        public class CartesianPlotXamlHelper : XamlGenerationHelper
        {
        }
    }

    /// <summary>A cursor of a graph and the plots it may snap to.</summary>
    public class CursorModel : VisualModel
    {
        public static readonly PropertySymbol ValueSymbol = ExposePropertySymbol<CursorModel>("Value", 0.0);

        public IList<PlotBaseModel> AllowablePlots { get; set; } = new PlotBaseModel[0];

        /// <summary>The position of the cursor on the horizontal axis.</summary>
        public double Value
        {
            get => ImmediateValueOrDefault<double>(ValueSymbol);
            set => SetOrReplaceImmediateValue(ValueSymbol, value);
        }
    }

    /// <summary>A graph with plots, axes and cursors.</summary>
    public class CartesianGraphModel : GraphBaseModel, ICursorGraphModel
    {
        /// <summary>Plots and axes are components of the graph: adding one to its list adds it to the graph.</summary>
        public CartesianGraphModel()
        {
            Plots.CollectionChanged += (s, e) => OnPartsChanged(e);
            Axes.CollectionChanged += (s, e) => OnPartsChanged(e);
        }

        private void OnPartsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            foreach (var removed in e.OldItems?.OfType<Element>() ?? Enumerable.Empty<Element>())
            {
                RemoveComponent(removed);
            }
            foreach (var added in e.NewItems?.OfType<Element>() ?? Enumerable.Empty<Element>())
            {
                AddComponent(added);
            }
        }

        /// <summary>A parsed plot or axis goes to its list; anything else is a plain component.</summary>
        protected override void AddParsedComponent(Element component)
        {
            if (component is PlotBaseModel plot)
            {
                Plots.Add(plot);
            }
            else if (component is CartesianAxisModel axis)
            {
                Axes.Add(axis);
            }
            else
            {
                base.AddParsedComponent(component);
            }
        }

        public ObservableCollection<PlotBaseModel> Plots { get; } = new ObservableCollection<PlotBaseModel>();

        public ObservableCollection<CartesianAxisModel> Axes { get; } = new ObservableCollection<CartesianAxisModel>();

        public IList<CursorModel> Cursors { get; } = new List<CursorModel>();

        public PlotBaseModel SelectedPlot { get; set; }

        public SMThickness PlotAreaMargin { get; set; } = new SMThickness(40, 10, 10, 30);

        public virtual CartesianAxisModel CreateAxis(IElementCreateInfo info) => new CartesianAxisModel();

        public virtual RenderablePlotModel CreatePlot(IElementCreateInfo info) => new CartesianPlotModel();

        public class GraphXamlHelper : XamlGenerationHelper
        {
        }
    }

    /// <summary>A legend that lists the plots of its graph.</summary>
    public class PlotLegendModel : GraphLegendModel, IFollowerControl
    {
        UIModel IFollowerControl.Model => this;

        /// <summary>Gets the number of plots of the graph that the legend follows.</summary>
        public virtual int PlotCount => (Graph as CartesianGraphModel)?.Plots.Count ?? 0;

        protected virtual bool AllowAutoPlotAdditions => true;

        public new virtual float Height
        {
            get => base.Height;
            set => base.Height = value;
        }
    }

    public class CursorLegendModel : VisualModel, IFollowerControl
    {
        public GraphBaseModel Graph { get; set; }

        UIModel IFollowerControl.Model => this;
    }

    public class ScaleLegendModel : VisualModel, IFollowerControl
    {
        public GraphBaseModel Graph { get; set; }

        UIModel IFollowerControl.Model => this;
    }

    /// <summary>The host's tool bar of a graph.</summary>
    public class GraphToolsModel : VisualModel, IFollowerControl
    {
        public GraphBaseModel Graph { get; set; }

        UIModel IFollowerControl.Model => this;
    }
}

namespace NationalInstruments.ConfigurationUI.Resources
{
    /// <summary>The host's tool-tip texts of a graph's tool bar.</summary>
    public static class LocalizedStrings
    {
        public static string HoldButton => "Hold";

        public static string PanButton => "Pan";

        public static string ZoomHorizontalButton => "Zoom horizontally";

        public static string ZoomVerticalButton => "Zoom vertically";

        public static string ResetButton => "Reset";

        public static string MapButton => "Map channels";
    }
}
