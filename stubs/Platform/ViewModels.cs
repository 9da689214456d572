// Stand-in for the host platform's view models: the view side of model elements, the control view models the plug-in derives from, and the provider that pairs models with view models.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using NationalInstruments.Composition;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Primitives;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Core
{
    /// <summary>A view model: the view side of a model element.</summary>
    public interface IViewModel : IQueryService
    {
        Element Model { get; }

        /// <summary>The visual that shows the model, or null while there is none.</summary>
        PlatformVisual View { get; }
    }

    /// <summary>Where a change of a value came from.</summary>
    public enum PropertyChangeSource
    {
        PropertyChanged,
        View,
        Internal,
        User,
        ProgrammaticUser,
        Engine,
        InteractiveUpdate
    }

    /// <summary>Marks the model type a view model stands for.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ExposedTypeAttribute : Attribute
    {
        public ExposedTypeAttribute(Type exposedType)
        {
            ExposedType = exposedType;
        }

        public Type ExposedType { get; }
    }

    /// <summary>Names a type in diagnostic output.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DiagnosticsNameAttribute : Attribute
    {
        public DiagnosticsNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>Tells the designer how a view model behaves on the surface.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class NIAnnotationAttribute : Attribute
    {
        public bool SupportsReentrantPlacement { get; set; }

        public bool HasComplexDragOver { get; set; }
    }

    /// <summary>The arguments of the context menu a view model fills.</summary>
    public class CreateContextMenuRoutedEventArgs : EventArgs
    {
        private readonly List<ShellCommandInstance> _commands = new List<ShellCommandInstance>();

        public IViewModel ViewModelSource { get; }

        public IEnumerable<ShellCommandInstance> Commands => _commands;

        /// <summary>The visual the menu was opened on.</summary>
        public object OriginalSource { get; set; }

        /// <summary>Whether the menu is shown for a selection of several items.</summary>
        public bool AllowMultipleSelectionContextMenu { get; set; }

        public void Add(ShellCommandInstance command) => _commands.Add(command);

        public void AddCommands(IEnumerable<ShellCommandInstance> commands) => _commands.AddRange(commands);

        public void Remove(ICommandEx command) => _commands.RemoveAll(c => c == command || c.UniqueId == command.UniqueId);

        public void Remove(string uniqueId) => _commands.RemoveAll(c => c.UniqueId == uniqueId);
    }
}

namespace NationalInstruments.Design
{
    /// <summary>A view model of a model element that observes its element.</summary>
    public interface IElementViewModel : IViewModel, IModelObserver
    {
    }

    /// <summary>A view model that shows a UI model through a proxied visual element.</summary>
    public interface IUIViewModel : IElementViewModel
    {
        UIModel UIModel { get; }

        object ProxiedElement { get; }

        /// <summary>The view model that holds the visual shown for this one.</summary>
        IUIViewModel Entry { get; }
    }

    /// <summary>A view model of an element with bounds on a panel.</summary>
    public interface IViewElementViewModel : IUIViewModel
    {
        IViewElement ViewElement { get; }
    }

    /// <summary>Tells that a view model got a new view.</summary>
    public class ViewChangedArgs : EventArgs
    {
        public ViewChangedArgs(object oldView, object newView)
        {
            OldView = oldView;
            NewView = newView;
        }

        public object OldView { get; }

        public object NewView { get; }
    }

    /// <summary>The palette the designer shows for a view model.</summary>
    public enum ContextPaletteType
    {
        Default,
        Inspect
    }

    /// <summary>Sets properties on a view model's view now; the host delays them to the next render.</summary>
    public class DelayedUpdatePropertyManager
    {
        private readonly Action<PropertySymbol, object> _setProperty;

        public DelayedUpdatePropertyManager(Action<PropertySymbol, object> setProperty)
        {
            _setProperty = setProperty;
        }

        public bool TrySetProperty(PropertySymbol identifier, object value)
        {
            _setProperty(identifier, value);
            return true;
        }
    }

    /// <summary>
    /// Reads and writes the primary value of a view model's view. Without a visual it keeps the value itself; a value set
    /// through it counts as a change made in the view and is told to the view model.
    /// </summary>
    public class ViewValueHelper
    {
        private readonly Action<object> _valueChanged;
        private object _value;

        public ViewValueHelper(Action<object> valueChanged)
        {
            _valueChanged = valueChanged;
        }

        public object GetValue() => _value;

        public void SetValue(object value)
        {
            if (Equals(_value, value))
            {
                return;
            }
            _value = value;
            _valueChanged?.Invoke(value);
        }

        /// <summary>The range the view shows (axes).</summary>
        public IRange Range { get; set; }
    }

    /// <summary>The base of the view models: holds its model, observes it and hands its changes on.</summary>
    public class ElementViewModel : IElementViewModel, INotifyPropertyChanged
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();
        private bool _initialized;

        public ElementViewModel(Element model)
        {
            Model = model;
            model?.AddObserver(this);
            DelayedUpdatePropertyManager = new DelayedUpdatePropertyManager(SetProperty);
        }

        /// <summary>The command that shows a view model's icon in the configuration pane header.</summary>
        public static ICommandEx IconCommand { get; } = new ShellSelectionRelayCommand { UniqueId = "NI.ElementViewModel:IconCommand" };

        public event PropertyChangedEventHandler PropertyChanged;

        public Element Model { get; }

        public virtual ICompositionHost Host => Model?.Host;

        public ITransactionManager TransactionManager => Model?.TransactionManager;

        /// <summary>The designer that shows the view model, or null outside one.</summary>
        public DesignerEditControlViewModel EditControl { get; set; }

        public IElementViewModel ParentViewModel { get; set; }

        // Kept as an object, so that the type loads where WPF does not.

        private object _documentEditorObject;


        public DocumentEditControl DocumentEditor { get => (DocumentEditControl)_documentEditorObject; set => _documentEditorObject = value; }

        public DocumentEditSite EditSite => DocumentEditor?.EditSite;

        public virtual PlatformVisual View => null;

        public bool IsSelected { get; set; }

        public DelayedUpdatePropertyManager DelayedUpdatePropertyManager { get; }

        /// <summary>The view models of the model's components, made by the designer.</summary>
        public IEnumerable<IElementViewModel> ChildViewModels => Model == null ? Enumerable.Empty<IElementViewModel>() : Model.Components.Select(FindOrCreateChildViewModel).Where(viewModel => viewModel != null).ToList();

        public IEnumerable<IElementViewModel> AllComponents => ChildViewModels;

        public IEnumerable<T> QueryService<T>() where T : class
        {
            var services = new List<T>();
            if (_services.TryGetValue(typeof(T), out var service))
            {
                services.Add((T)service);
            }
            if (this is T self)
            {
                services.Add(self);
            }
            if (Model != null)
            {
                services.AddRange(Model.QueryService<T>());
            }
            return services;
        }

        public void SetService<T>(T service) where T : class => _services[typeof(T)] = service;

        public virtual void CreateContextHelpServices()
        {
        }

        /// <summary>Completes the view model once the designer has set it up.</summary>
        public void Initialize()
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            CreateContextHelpServices();
            OnInitialized();
        }

        protected virtual void OnInitialized()
        {
        }

        public IElementViewModel FindOrCreateChildViewModel(Element modelElement) => EditControl?.FindOrCreateViewModelForModel(this, modelElement);

        /// <summary>Pushes a changed property of the model to the view, when there is one.</summary>
        public virtual void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            if (ReferenceEquals(modelElement, Model) && HasView)
            {
                var symbol = Model.GetProperty(propertyName);
                if (symbol != null)
                {
                    SetProperty(symbol, Model.GetPropertyValue(symbol));
                }
            }
        }

        public virtual void ComponentAdded(Element owner, Element newComponent, int insertedAtIndex, TransactionItem transactionItem)
        {
        }

        public virtual void ComponentRemoved(Element owner, Element oldComponent, TransactionItem transactionItem)
        {
        }

        public virtual bool ModelDetached(Element modelElement)
        {
            Model?.RemoveObserver(this);
            return true;
        }

        protected virtual bool HasView => false;

        /// <summary>Applies a model property to the view.</summary>
        protected virtual void SetProperty(PropertySymbol identifier, object value)
        {
        }

        public void NotifyPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public virtual void CreateCommandContent(ICommandPresentationContext context)
        {
        }

        public virtual void AddConfigurationPanelHeaderContent(ICommandPresentationContext context)
        {
        }

        public virtual void Placed(PlacementReleaseEventArgs args)
        {
        }

        /// <summary>Tells whether the view model is selected when the user clicks the visual.</summary>
        public virtual bool IsSelectable(PlatformVisual source) => true;

        public virtual IEnumerable<Adorner> GetHardSelectAdorners() => Enumerable.Empty<Adorner>();

        public virtual IEnumerable<Adorner> GetSoftSelectAdorners() => Enumerable.Empty<Adorner>();

        protected virtual void OnCreateContextMenu(CreateContextMenuRoutedEventArgs args)
        {
        }

        public void Deselect(bool clearAll, bool notify) => IsSelected = false;
    }

    /// <summary>A view model whose model is shown by a proxied visual element.</summary>
    public class ViewElementViewModel : ElementViewModel, IViewElementViewModel
    {
        private object _proxiedElement;

        public ViewElementViewModel(Element model)
            : base(model)
        {
        }

        public event EventHandler<ViewChangedArgs> ViewChanged;

        public UIModel UIModel => Model as UIModel;

        public IViewElement ViewElement => Model as IViewElement;

        public Element Element => Model;

        public object ProxiedElement => _proxiedElement;

        public override PlatformVisual View => PlatformVisual.CastToVisual(_proxiedElement);

        protected override bool HasView => _proxiedElement != null;

        public virtual bool CanCopy => true;

        public virtual bool CanDelete => true;

        public virtual bool Moveable => true;

        public virtual bool Alignable => true;

        public virtual bool Resizable => true;

        public virtual bool SnapTo => true;

        public virtual bool Reparentable => true;

        public virtual ResizeDirections ResizeDirections => ResizeDirections.None;

        public virtual ContextPaletteType PaletteType => ContextPaletteType.Default;

        protected virtual ResourceUri ForegroundUri => null;

        public override bool IsSelectable(PlatformVisual source) => true;

        public IUIViewModel Entry => this;

        /// <summary>Creates the visual of the model.</summary>
        public virtual object CreateView() => null;

        public virtual PlatformVisual CreateView(PlatformVisual parent)
        {
            var view = CreateView();
            SetProxiedElement(view);
            return PlatformVisual.CastToVisual(view);
        }

        /// <summary>Makes the element the view of this view model and tells it.</summary>
        public void SetProxiedElement(object view)
        {
            var oldView = _proxiedElement;
            _proxiedElement = view;
            ViewChanged?.Invoke(this, new ViewChangedArgs(oldView, view));
        }
    }

    /// <summary>A view model of a visual model.</summary>
    public class VisualViewModel : ViewElementViewModel
    {
        public VisualViewModel(Element model)
            : base(model)
        {
        }

        public new VisualModel Model => (VisualModel)base.Model;

        public double Width => Model?.Width ?? 0;

        public double Height => Model?.Height ?? 0;
    }

    /// <summary>The view model of a text.</summary>
    public class TextViewModel : VisualViewModel
    {
        public TextViewModel(Element model)
            : base(model)
        {
        }
    }

    /// <summary>The view model of a shape.</summary>
    public class ShapeViewModel : VisualViewModel
    {
        public ShapeViewModel(Element model)
            : base(model)
        {
        }

        /// <summary>Adds the editors of shapes (fill and stroke) to the content; the stand-in's shapes have none.</summary>
        public static void AddShapeContent(ICommandPresentationContext context)
        {
        }
    }

    public class EllipseViewModel : ShapeViewModel
    {
        public EllipseViewModel(Element model)
            : base(model)
        {
        }
    }

    public class LineViewModel : ShapeViewModel
    {
        public LineViewModel(Element model)
            : base(model)
        {
        }
    }

    public class LVArcViewModel : ShapeViewModel
    {
        public LVArcViewModel(Element model)
            : base(model)
        {
        }
    }

    public class PathViewModel : ShapeViewModel
    {
        public PathViewModel(Element model)
            : base(model)
        {
        }
    }

    public class RoundedRectViewModel : ShapeViewModel
    {
        public RoundedRectViewModel(Element model)
            : base(model)
        {
        }
    }

    public class ImageViewModel : VisualViewModel
    {
        public ImageViewModel(Element model)
            : base(model)
        {
        }
    }

    /// <summary>The view model of a canvas: a designer parent whose children are its components.</summary>
    public class CanvasViewModel : VisualViewModel, IDesignerParent, IDesignerParentAdornerProvider
    {
        public CanvasViewModel(Element model)
            : base(model)
        {
        }

        public virtual bool ShowHighlightRect => false;

        public virtual ReparentingStyle ReparentingStyle => ReparentingStyle.None;

        public virtual SMPoint PastePositionOffset => default(SMPoint);

        public virtual bool CanAddChildren(IEnumerable<ReparentingInformation> infos) => true;

        public virtual bool CanRemoveChildren(IEnumerable<ReparentingInformation> infos) => true;

        public virtual void AddChildren(IEnumerable<ReparentingInformation> infos)
        {
            foreach (var info in infos)
            {
                if (info.Element.Owner != Model)
                {
                    info.Element.Owner?.RemoveComponent(info.Element);
                    Model.AddComponent(info.Element);
                }
            }
        }

        public virtual void RemoveChildren(IEnumerable<ReparentingInformation> infos)
        {
        }

        public virtual void UpdatePositions(IEnumerable<ReparentingInformation> infos)
        {
        }

        public virtual void FinishPlacement(IEnumerable<ReparentingInformation> infos)
        {
        }

        public virtual IEnumerable<Adorner> GetDragOverAdorners(IEnumerable<ReparentingInformation> infos) => null;

        public virtual IEnumerable<Adorner> GetBoundsChangeAdorners(IEnumerable<ReparentingInformation> infos) => null;
    }

    /// <summary>Gives the view models of the model types it supports.</summary>
    public abstract class ViewModelProvider
    {
        private readonly Dictionary<Type, Func<Element, IElementViewModel>> _factories = new Dictionary<Type, Func<Element, IElementViewModel>>();
        private bool _modelsAdded;

        /// <summary>Registers the factories of the supported model types.</summary>
        protected abstract void AddSupportedModels();

        protected void AddSupportedModel<TModel>(Func<TModel, IElementViewModel> factory)
            where TModel : Element
        {
            _factories[typeof(TModel)] = model => factory((TModel)model);
        }

        /// <summary>The model types this provider has factories for.</summary>
        public IEnumerable<Type> SupportedModelTypes
        {
            get
            {
                EnsureModelsAdded();
                return _factories.Keys.ToList();
            }
        }

        /// <summary>Creates the view model of the model: the factory of its own type, or of its nearest base type.</summary>
        public IElementViewModel CreateViewModel(Element model)
        {
            EnsureModelsAdded();
            for (var type = model?.GetType(); type != null; type = type.BaseType)
            {
                if (_factories.TryGetValue(type, out var factory))
                {
                    return factory(model);
                }
            }
            return null;
        }

        private void EnsureModelsAdded()
        {
            if (!_modelsAdded)
            {
                _modelsAdded = true;
                AddSupportedModels();
            }
        }
    }
}

namespace NationalInstruments.SourceModel
{
    using NationalInstruments.Core;

    /// <summary>Names a resource next to a type.</summary>
    public class ResourceUri
    {
        public ResourceUri(Type owner, string path)
        {
            Owner = owner;
            Path = path;
        }

        public Type Owner { get; }

        public string Path { get; }
    }

    public static class ViewElementParentExtensions
    {
        /// <summary>Takes a child element out of its parent.</summary>
        public static void RemoveChild(this IViewElementParent parent, IViewElement child) => ((Element)parent).RemoveComponent((Element)child);
    }

    /// <summary>A text on a panel.</summary>
    public class TextModel : VisualModel
    {
    }

    /// <summary>A shape on a panel.</summary>
    public class ShapeModel : VisualModel
    {
    }

    public class EllipseModel : ShapeModel
    {
    }

    public class LineModel : ShapeModel
    {
    }

    public class LVArcModel : ShapeModel
    {
    }

    public class PathModel : ShapeModel
    {
    }

    public class RoundedRectModel : ShapeModel
    {
    }
}

namespace NationalInstruments.SourceModel
{
    /// <summary>A boolean control; a control or an indicator.</summary>
    public class BooleanControlModel : VisualModel, IDirectionalControl
    {
    }
}

namespace NationalInstruments.Controls.SourceModel
{
    using NationalInstruments.SourceModel;

    /// <summary>An item of a ring selector.</summary>
    public class RingSelectorInfoModel : Element
    {
    }

    /// <summary>The grid lines of an axis.</summary>
    public class GridLinesModel : Element
    {
    }

    /// <summary>The labelled divisions of an axis.</summary>
    public class RangeLabeledDivisionsModel : Element
    {
    }

    /// <summary>A control that follows a graph.</summary>
    public class GraphFollowerModel : VisualModel
    {
        public GraphBaseModel Graph { get; set; }
    }

    /// <summary>A legend of a graph, with rows of a height.</summary>
    public class GraphLegendModel : GraphFollowerModel
    {
        public int ItemHeight { get; set; } = 20;

        public double LegendBorderHeight { get; set; } = 4;
    }
}

namespace NationalInstruments.Controls.Design
{
    using NationalInstruments.Controls.Primitives;
    using NationalInstruments.Core;
    using NationalInstruments.Design;
    using NationalInstruments.SourceModel;

    /// <summary>The view model of a numeric control: its view's value is the control's value.</summary>
    public class NumericControlViewModel : VisualViewModel
    {
        public NumericControlViewModel(Element model)
            : base(model)
        {
            Helper = new ViewValueHelper(OnValueChanged);
        }

        public new NumericControlModel Model => (NumericControlModel)base.Model;

        protected ViewValueHelper Helper { get; }

        /// <summary>Called when the value in the view changes.</summary>
        protected virtual void OnValueChanged(object newValue)
        {
        }
    }

    public class NumericPointerViewModel : NumericControlViewModel
    {
        public NumericPointerViewModel(Element model)
            : base(model)
        {
        }
    }

    public class NumericTextViewModel : NumericControlViewModel
    {
        public NumericTextViewModel(Element model)
            : base(model)
        {
        }
    }

    public class GaugeViewModel : NumericPointerViewModel
    {
        public GaugeViewModel(Element model)
            : base(model)
        {
        }
    }

    public class KnobViewModel : NumericPointerViewModel
    {
        public KnobViewModel(Element model)
            : base(model)
        {
        }
    }

    public class MeterViewModel : NumericPointerViewModel
    {
        public MeterViewModel(Element model)
            : base(model)
        {
        }
    }

    public class SliderViewModel : NumericPointerViewModel
    {
        public SliderViewModel(Element model)
            : base(model)
        {
        }
    }

    public class TankViewModel : NumericPointerViewModel
    {
        public TankViewModel(Element model)
            : base(model)
        {
        }
    }

    public class FuelGaugeViewModel : NumericPointerViewModel
    {
        public FuelGaugeViewModel(Element model)
            : base(model)
        {
        }
    }

    public class SpeedometerViewModel : NumericPointerViewModel
    {
        public SpeedometerViewModel(Element model)
            : base(model)
        {
        }
    }

    public class TachometerViewModel : NumericPointerViewModel
    {
        public TachometerViewModel(Element model)
            : base(model)
        {
        }
    }

    public class OdometerViewModel : NumericControlViewModel
    {
        public OdometerViewModel(Element model)
            : base(model)
        {
        }
    }

    public class TimeStampTextBoxViewModel : NumericControlViewModel
    {
        public TimeStampTextBoxViewModel(Element model)
            : base(model)
        {
        }
    }

    /// <summary>The view model of a boolean control; its view is a <see cref="BooleanButton"/>.</summary>
    public class BooleanControlViewModel : VisualViewModel
    {
        public BooleanControlViewModel(Element model)
            : base(model)
        {
        }

        /// <summary>Called when the value of the view changes.</summary>
        protected virtual void BooleanButtonOnValueChanged(object sender, RoutedPropertyChangedEventArgs<bool> args)
        {
        }

        /// <summary>Listens to the value changes of the view.</summary>
        protected void RegisterValueChangeFromView(BooleanButton control)
        {
            control.ValueChanged += BooleanButtonOnValueChanged;
        }

        protected virtual BooleanButton CreatePlatformView(BooleanControlModel booleanControlModel) => new BooleanButton();

        /// <summary>Makes the view: the one a derived view model makes in <see cref="ViewElementViewModel.CreateView()"/>, else the platform's button.</summary>
        protected virtual PlatformVisual CreateVisualControl(PlatformVisual parent) => PlatformVisual.CastToVisual(CreateView() ?? CreatePlatformView(Model as BooleanControlModel));

        /// <summary>Makes the view through <see cref="CreateVisualControl"/> and listens to its value changes; the image buttons' view models register themselves.</summary>
        public override PlatformVisual CreateView(PlatformVisual parent)
        {
            var view = CreateVisualControl(parent);
            SetProxiedElement(view?.Visual);
            if (ProxiedElement is BooleanButton button && !(this is BooleanImageButtonBaseViewModel))
            {
                RegisterValueChangeFromView(button);
            }
            return view;
        }
    }

    public class BooleanButtonViewModel : BooleanControlViewModel
    {
        public BooleanButtonViewModel(Element model)
            : base(model)
        {
        }
    }

    public class BooleanLEDViewModel : BooleanControlViewModel
    {
        public BooleanLEDViewModel(Element model)
            : base(model)
        {
        }
    }

    public class BooleanSwitchViewModel : BooleanControlViewModel
    {
        public BooleanSwitchViewModel(Element model)
            : base(model)
        {
        }
    }

    public class BooleanImageButtonBaseViewModel : BooleanControlViewModel
    {
        public BooleanImageButtonBaseViewModel(Element model)
            : base(model)
        {
        }
    }

    public class LVCheckBoxViewModel : BooleanControlViewModel
    {
        public LVCheckBoxViewModel(Element model)
            : base(model)
        {
        }
    }

    public class LVProgressBarViewModel : VisualViewModel
    {
        public LVProgressBarViewModel(Element model)
            : base(model)
        {
        }
    }

    public class LVLinearProgressBarViewModel : LVProgressBarViewModel
    {
        public LVLinearProgressBarViewModel(Element model)
            : base(model)
        {
        }
    }

    public class LVRadialProgressBarViewModel : LVProgressBarViewModel
    {
        public LVRadialProgressBarViewModel(Element model)
            : base(model)
        {
        }
    }

    /// <summary>The view model of a ring selector; its view's value is the selected value.</summary>
    public class RingSelectorViewModel : VisualViewModel
    {
        public RingSelectorViewModel(Element model)
            : base(model)
        {
            Helper = new ViewValueHelper(null);
        }

        protected ViewValueHelper Helper { get; }
    }

    public class RingSelectorInfoViewModel : ElementViewModel
    {
        public RingSelectorInfoViewModel(Element model)
            : base(model)
        {
        }
    }

    public class StringControlViewModel : VisualViewModel
    {
        public StringControlViewModel(Element model)
            : base(model)
        {
        }
    }

    public class HyperlinkControlViewModel : VisualViewModel
    {
        public HyperlinkControlViewModel(Element model)
            : base(model)
        {
        }
    }

    public class LVTabControlViewModel : CanvasViewModel
    {
        public LVTabControlViewModel(Element model)
            : base(model)
        {
        }
    }

    public class LVTabItemViewModel : CanvasViewModel
    {
        public LVTabItemViewModel(Element model)
            : base(model)
        {
        }
    }
}

namespace NationalInstruments.PanelCommon.Design
{
    using NationalInstruments.Core;
    using NationalInstruments.Design;
    using NationalInstruments.SourceModel;

    /// <summary>The view model of a control's label.</summary>
    public class LabelViewModel : VisualViewModel
    {
        public LabelViewModel(Element model)
            : base(model)
        {
        }
    }

    /// <summary>The view model of a panel: a canvas that is never smaller than its view needs.</summary>
    public class PanelViewModel : CanvasViewModel
    {
        public PanelViewModel(Element model)
            : base(model)
        {
        }

        /// <summary>The smallest size the panel's view takes.</summary>
        public virtual SMSize ViewMinimumSize => default(SMSize);
    }

    /// <summary>The view model of an array viewer: a designer parent of its element.</summary>
    public class ArrayViewerViewModel : VisualViewModel, IDesignerParent, IDesignerParentAdornerProvider, ICustomizeSoftSelectionRect
    {
        public ArrayViewerViewModel(Element model)
            : base(model)
        {
        }

        public virtual SMRect SoftSelectionRectangle => Model?.Bounds ?? default(SMRect);

        public virtual bool ShowHighlightRect => false;

        public virtual ReparentingStyle ReparentingStyle => ReparentingStyle.Composition;

        public virtual SMPoint PastePositionOffset => default(SMPoint);

        public virtual bool CanAddChildren(IEnumerable<ReparentingInformation> infos) => false;

        public virtual bool CanRemoveChildren(IEnumerable<ReparentingInformation> infos) => false;

        public virtual void AddChildren(IEnumerable<ReparentingInformation> infos)
        {
        }

        public virtual void RemoveChildren(IEnumerable<ReparentingInformation> infos)
        {
        }

        public virtual void UpdatePositions(IEnumerable<ReparentingInformation> infos)
        {
        }

        public virtual void FinishPlacement(IEnumerable<ReparentingInformation> infos)
        {
        }

        public virtual IEnumerable<Adorner> GetDragOverAdorners(IEnumerable<ReparentingInformation> infos) => null;

        public virtual IEnumerable<Adorner> GetBoundsChangeAdorners(IEnumerable<ReparentingInformation> infos) => null;

        /// <summary>Called when the value in the view changes.</summary>
        protected virtual void OnArrayValueChanged(object newValue)
        {
        }

        /// <summary>Binds a new view to the model.</summary>
        protected void DoBindToView(object view) => SetProxiedElement(view);
    }
}

namespace NationalInstruments.Controls.Design
{
    using NationalInstruments.Controls.Primitives;
    using NationalInstruments.Core;
    using NationalInstruments.Design;
    using NationalInstruments.SourceModel;

    /// <summary>The view model of a cartesian graph; the view models of its axes and plots are its children.</summary>
    public class CartesianGraphViewModel : VisualViewModel
    {
        public CartesianGraphViewModel(Element model)
            : base(model)
        {
        }

        public CartesianGraphModel GraphModel => (CartesianGraphModel)base.Model;

        public GraphBaseModel GraphBaseModel => (GraphBaseModel)base.Model;

        public Graph GraphElement => ProxiedElement as Graph;

        /// <summary>The view models of the graph's axes.</summary>
        public IEnumerable<CartesianAxisViewModel> Axes => GraphModel.Axes.Select(FindOrCreateChildViewModel).OfType<CartesianAxisViewModel>().ToList();

        public override object CreateView() => new Graph();

        protected virtual void InitializeView(GraphBase graph)
        {
        }

        protected virtual void OnAddedToVisualTree()
        {
        }

        public virtual void PreRemovedFromVisualTree()
        {
        }

        protected virtual void OnPlotAreaMouseLeftButtonDown()
        {
        }

        protected virtual void OnPlotAreaMouseLeftButtonUp()
        {
        }

        /// <summary>Creates the model of an axis that the user adds.</summary>
        protected virtual CartesianAxisModel CreateAxis() => GraphModel.CreateAxis(ElementCreateInfo.ForNew);

        protected virtual void InitializeAxis(CartesianAxisModel axisModel)
        {
        }

        protected virtual void AddComponentToGraph(IUIViewModel componentViewModel)
        {
        }

        protected virtual void RemoveComponentFromGraph(IUIViewModel componentViewModel)
        {
        }
    }

    /// <summary>The view model of an axis of a cartesian graph; its helper holds the range the view shows.</summary>
    public class CartesianAxisViewModel : VisualViewModel
    {
        public CartesianAxisViewModel(Element model)
            : base(model)
        {
            Helper = new ViewValueHelper(null);
        }

        public CartesianAxisModel AxisModel => (CartesianAxisModel)base.Model;

        public Scale AxisElement => ProxiedElement as Scale;

        protected ViewValueHelper Helper { get; }

        protected virtual ICartesianAxis CreateViewForType(Type axisType) => new AxisDouble();

        protected virtual void InitializeView(object view)
        {
        }

        /// <summary>Called when the range of the view changes.</summary>
        protected virtual void OnRangeChanged(object sender, EventArgs eventArgs)
        {
        }
    }

    /// <summary>The view model of a plot drawn by a renderer.</summary>
    public class RenderablePlotViewModel : VisualViewModel
    {
        public RenderablePlotViewModel(Element model)
            : base(model)
        {
        }

        public Plot PlotElement => ProxiedElement as Plot;

        protected virtual object CreatePlotMonitor(PlotBase plot) => new PlotViewMonitor(this, (RenderablePlot)plot);
    }

    public class CartesianPlotViewModel : RenderablePlotViewModel
    {
        public CartesianPlotViewModel(Element model)
            : base(model)
        {
        }
    }

    /// <summary>Keeps a plot's view and model alike.</summary>
    public class PlotViewMonitor
    {
        public PlotViewMonitor(RenderablePlotViewModel owner, RenderablePlot plot)
        {
            Owner = owner;
            Plot = plot;
        }

        public RenderablePlotViewModel Owner { get; }

        public RenderablePlot Plot { get; }

        /// <summary>Writes a property the view changed to the model.</summary>
        protected virtual void SetProperty(RenderablePlotModel model, string propertyName, object value)
        {
            var symbol = model.GetProperty(propertyName);
            if (symbol != null)
            {
                model.SetOrReplaceImmediateValue(symbol, value);
            }
        }
    }

    /// <summary>The view model of a graph cursor.</summary>
    public class CursorViewModel : VisualViewModel
    {
        public CursorViewModel(Element model)
            : base(model)
        {
        }

        protected virtual CursorViewMonitor CreateViewMonitor(LVMultiPlotCursor cursor) => new CursorViewMonitor(this, cursor);
    }

    /// <summary>Writes the cursor values the user changes to the model.</summary>
    public class CursorViewMonitor
    {
        public CursorViewMonitor(CursorViewModel owner, LVMultiPlotCursor cursor)
        {
            Owner = owner;
            Cursor = cursor;
        }

        public CursorViewModel Owner { get; }

        public LVMultiPlotCursor Cursor { get; }

        protected virtual TransactionPurpose GetTransactionPurpose(CursorModel model, string propertyName) => TransactionPurpose.User;
    }

    /// <summary>The view model of a plot legend.</summary>
    public class PlotLegendViewModel : VisualViewModel
    {
        public PlotLegendViewModel(Element model)
            : base(model)
        {
        }

        public VisualModel LegendModel => base.Model;

        /// <summary>The graph the legend follows.</summary>
        public Element GraphModel => (LegendModel as GraphFollowerModel)?.Graph;

        public PlotLegend PlotLegendElement => ProxiedElement as PlotLegend;

        public override object CreateView() => CreateLegendView();

        protected virtual object CreateLegendView() => new PlotLegend();

        protected virtual void OnBoundViewChanged(PlatformVisual oldView)
        {
        }

        protected virtual void LegendHandleChangePlots(NotifyCollectionChangedAction action, object target)
        {
        }

        protected virtual void UpdateLegendHeight(int newItemsCount, int oldItemsCount)
        {
        }
    }

    public class GraphToolsViewModel : VisualViewModel
    {
        public GraphToolsViewModel(Element model)
            : base(model)
        {
        }
    }

    /// <summary>The view model of a graph's legend.</summary>
    public class GraphLegendViewModel : VisualViewModel
    {
        public GraphLegendViewModel(Element model)
            : base(model)
        {
        }
    }

    public class CursorLegendViewModel : VisualViewModel
    {
        public CursorLegendViewModel(Element model)
            : base(model)
        {
        }
    }

    public class ScaleLegendViewModel : VisualViewModel
    {
        public ScaleLegendViewModel(Element model)
            : base(model)
        {
        }
    }

    public class GridLinesViewModel : ElementViewModel
    {
        public GridLinesViewModel(Element model)
            : base(model)
        {
        }
    }

    public class PlotRendererViewModel : ElementViewModel
    {
        public PlotRendererViewModel(Element model)
            : base(model)
        {
        }
    }

    public class RangeLabeledDivisionsViewModel : ElementViewModel
    {
        public RangeLabeledDivisionsViewModel(Element model)
            : base(model)
        {
        }
    }
}

namespace NationalInstruments.Design
{
    using NationalInstruments.SourceModel;

    /// <summary>The designer's view model: the view models of the models it shows, made by the view-model providers.</summary>
    public partial class DesignerEditControlViewModel
    {
        private readonly Dictionary<Element, IElementViewModel> _viewModels = new Dictionary<Element, IElementViewModel>();

        /// <summary>The providers asked, in order, for the view model of a model.</summary>
        public IList<ViewModelProvider> ViewModelProviders { get; } = new List<ViewModelProvider>();

        private Composition.ICompositionHost _host;

        /// <summary>Gets or sets the editor's host; the view-model providers it composes are then the ones asked.</summary>
        public Composition.ICompositionHost Host
        {
            get => _host;
            set
            {
                _host = value;
                ViewModelProviders.Clear();
                foreach (var provider in value.GetSharedExportedValues<ViewModelProvider>())
                {
                    ViewModelProviders.Add(provider);
                }
            }
        }

        /// <summary>The design surface of this view model.</summary>
        // Kept as an object, so that the type loads where WPF does not.
        private object _editControlObject;

        public DesignerEditControl EditControl { get => (DesignerEditControl)_editControlObject; set => _editControlObject = value; }

        /// <summary>The view model made for the model, or null.</summary>
        public IElementViewModel TryGetViewModelForModel(Element model) =>
            model != null && _viewModels.TryGetValue(model, out var viewModel) ? viewModel : null;

        /// <summary>The view model of the model: the one made before, or a new one from the first provider that supports the model.</summary>
        public IElementViewModel FindOrCreateViewModelForModel(IElementViewModel parent, Element model)
        {
            if (model == null)
            {
                return null;
            }
            if (_viewModels.TryGetValue(model, out var viewModel))
            {
                return viewModel;
            }
            viewModel = ViewModelProviders.Select(provider => provider.CreateViewModel(model)).FirstOrDefault(created => created != null);
            if (viewModel == null)
            {
                return null;
            }
            _viewModels[model] = viewModel;
            if (viewModel is ElementViewModel elementViewModel)
            {
                elementViewModel.EditControl = this;
                elementViewModel.ParentViewModel = parent;
                elementViewModel.Initialize();
            }
            return viewModel;
        }

        /// <summary>What lies under a position of the surface.</summary>
        public DesignerHitTestResult GetCurrentHitTest(UIPosition position) => new DesignerHitTestResult(null);
    }

    /// <summary>The view models under a position of the design surface.</summary>
    public class DesignerHitTestResult
    {
        private readonly IElementViewModel _bestViewModel;

        public DesignerHitTestResult(IElementViewModel bestViewModel)
        {
            _bestViewModel = bestViewModel;
        }

        public IElementViewModel BestViewModel() => _bestViewModel;
    }
}

namespace NationalInstruments.Design
{
    using NationalInstruments.Core;

    /// <summary>Shows a command as a check box.</summary>
    public class CheckBoxFactory : ICommandVisualFactory
    {
        public static CheckBoxFactory ForConfigurationPane { get; } = new CheckBoxFactory();
    }

    /// <summary>Shows a command as a text box.</summary>
    public class TextBoxFactory : ICommandVisualFactory
    {
        public static TextBoxFactory ForConfigurationPane { get; } = new TextBoxFactory();
    }

    /// <summary>Shows a choice command as a gallery of its choices.</summary>
    public class GalleryFactory : ICommandVisualFactory
    {
        public static GalleryFactory ForConfigurationPane { get; } = new GalleryFactory();
    }

    /// <summary>A filter of a file dialog: a label and the extensions it shows.</summary>
    public class FileDialogFilter
    {
        public FileDialogFilter(string label, params string[] extensions)
        {
            Label = label;
            Extensions = extensions;
        }

        public string Label { get; }

        public IReadOnlyList<string> Extensions { get; }
    }

    /// <summary>Shows a command as a path box with a browse button.</summary>
    public class PathSelectorFactory : ICommandVisualFactory
    {
        public static ICommandVisualFactory ForConfigurationPane { get; } = new PathSelectorFactory();

        public FileDialogFilter[] Filters { get; set; }
    }

    /// <summary>Names the view models in usage events.</summary>
    public static class NodeDropUsageEvent
    {
        /// <summary>The name under which a view model's node is logged: the type of its model.</summary>
        public static string GetNodeIdentifier(IViewModel viewModel) => viewModel?.Model?.GetType().Name ?? string.Empty;
    }
}

namespace NationalInstruments.CBSCommon.Controls.Factories
{
    using NationalInstruments.Core;

    /// <summary>Shows a check box with an error visual next to it.</summary>
    public class ErrorCheckBoxFactory : ICommandVisualFactory
    {
        public ErrorCheckBoxFactory(ICommandVisualFactory checkBoxFactory, bool errorStateActive)
        {
            CheckBoxFactory = checkBoxFactory;
            ErrorStateActive = errorStateActive;
        }

        public ICommandVisualFactory CheckBoxFactory { get; }

        public bool ErrorStateActive { get; }

        public bool IsForConfigurationPane { get; set; }

        /// <summary>Sets the margin of the visual made for the command.</summary>
        protected virtual void SetVisualMargin(FrameworkElement element, ICommandEx command)
        {
        }
    }
}

namespace NationalInstruments.UsageDataLogging
{
    /// <summary>What a command logs about its use.</summary>
    public interface IUsageDataObject
    {
        string UsageData { get; }
    }
}

namespace NationalInstruments.PlatformFramework.Resources
{
    /// <summary>The host framework's texts that the plug-in shows.</summary>
    public static class LocalizedStrings
    {
        public static string NativeFileDialog_AllFilesPatternLabel => "All files";
    }
}

namespace NationalInstruments.Core
{
    /// <summary>The editor's usage log; the stand-in keeps the events it is given.</summary>
    public sealed class CoreEventSource
    {
        private readonly List<string> _events = new List<string>();

        public static CoreEventSource Log { get; } = new CoreEventSource();

        /// <summary>The events logged so far: name, owner and properties.</summary>
        public IReadOnlyList<string> Events
        {
            get
            {
                lock (_events)
                {
                    return _events.ToList();
                }
            }
        }

        public void LogUsage<TKey>(string name, IDictionary<TKey, object> properties, string owner)
        {
            var text = name + " (" + owner + "): " + string.Join(", ", properties.Select(pair => pair.Key + "=" + pair.Value));
            lock (_events)
            {
                _events.Add(text);
            }
        }

        public void RecordUsageCount(string name)
        {
            lock (_events)
            {
                _events.Add(name);
            }
        }
    }
}

namespace NationalInstruments.PanelCommon.Design
{
    using NationalInstruments.Design;
    using NationalInstruments.SourceModel;

    /// <summary>Sets the view model of a visual.</summary>
    public static class ViewModelBase
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.RegisterAttached("ViewModel", typeof(IUIViewModel), typeof(ViewModelBase), new PropertyMetadata(null));

        public static void SetViewModel(DependencyObject visual, IUIViewModel viewModel) => visual.SetValue(ViewModelProperty, viewModel);
    }

    public static class UIViewModelHelpers
    {
        /// <summary>Creates the view of the view model, when it has none yet.</summary>
        public static void EnsureViewCreated(IUIViewModel viewModel)
        {
            if (viewModel?.ProxiedElement == null && viewModel is ViewElementViewModel viewElementViewModel)
            {
                viewElementViewModel.CreateView(PlatformVisual.NullVisual);
            }
        }
    }

    /// <summary>The view model of a cluster of controls.</summary>
    public class ClusterViewModel : VisualViewModel
    {
        public ClusterViewModel(Element model)
            : base(model)
        {
        }
    }
}

namespace NationalInstruments.Controls.SourceModel
{
    /// <summary>A graph with cursors.</summary>
    public interface ICursorGraphModel
    {
        IList<CursorModel> Cursors { get; }
    }
}

namespace NationalInstruments.Design
{
    using NationalInstruments.Core;

    /// <summary>Helpers on the visuals of the design surface.</summary>
    public static class DesignerNodeHelpers
    {
        /// <summary>The bounds of a visual relative to another visual; empty when either is not a visual.</summary>
        public static SMRect GetVisualRect(PlatformVisual visual, PlatformVisual relativeTo)
        {
            if (visual?.AsFrameworkElement is FrameworkElement element && relativeTo?.AsUIElement is UIElement reference)
            {
                var topLeft = element.TranslatePoint(new Point(0, 0), reference);
                return new SMRect((float)topLeft.X, (float)topLeft.Y, (float)element.ActualWidth, (float)element.ActualHeight);
            }
            return SMRect.EmptySMRect;
        }

        /// <summary>The visual that shows the view model.</summary>
        public static PlatformVisual GetVisualForViewModel(IViewModel viewModel) => viewModel?.View;
    }

    /// <summary>The designer's selection tool.</summary>
    public class SelectionToolViewModel : DesignerToolViewModel
    {
        /// <summary>The visual the selection tool draws on.</summary>
        public PlatformVisual View => PlatformVisual.CastToVisual(Tool);

        /// <summary>The selection tool of the designer that shows the visual.</summary>
        public static SelectionToolViewModel GetSelectionTool(PlatformVisual designer) => DesignerEditControl.GetDesigner(designer)?.FindTool<SelectionToolViewModel>();

        /// <summary>The selection tool of the designer that shows the view model, or null.</summary>
        public static SelectionToolViewModel GetSelectionTool(IElementViewModel viewModel) =>
            (viewModel as ElementViewModel)?.EditControl?.FindTool<SelectionToolViewModel>();

        /// <summary>Selects the view model; with <paramref name="clearSelection"/> a hard selection replaces the selection.</summary>
        public void SelectItem(IElementViewModel viewModel, bool clearSelection, DesignerSelectionMode mode)
        {
            if (mode != DesignerSelectionMode.HardSelect)
            {
                return;
            }
            if (clearSelection)
            {
                _selection.OfType<ElementViewModel>().ToList().ForEach(selected => selected.IsSelected = false);
                _selection.Clear();
            }
            if (!_selection.Contains(viewModel))
            {
                _selection.Add(viewModel);
            }
            if (viewModel is ElementViewModel elementViewModel)
            {
                elementViewModel.IsSelected = true;
            }
        }

        private readonly List<IElementViewModel> _selection = new List<IElementViewModel>();
    }
}

namespace NationalInstruments.SourceModel
{
    /// <summary>The names of the properties of a directional control.</summary>
    public static class IDirectionalControlConstants
    {
        public const string DirectionalityName = "Directionality";
    }
}

namespace NationalInstruments.Controls.Design
{
    using NationalInstruments.Core;
    using NationalInstruments.Design;
    using NationalInstruments.Shell;

    /// <summary>The commands of a graph.</summary>
    public static class GraphCommands
    {
        public static readonly ICommandEx IsAntiAliasedCommand = new ShellSelectionRelayCommand { UniqueId = "NI.GraphCommands:IsAntiAliased", LabelTitle = "Anti-aliased" };

        /// <summary>Adds the commands that show or hide the parts of a graph.</summary>
        public static void AddGraphPartCommandsContent(ICommandPresentationContext context, bool titles, bool scale, bool legend, bool scaleLegend)
        {
        }
    }

    /// <summary>The commands of the plots of a graph.</summary>
    public static class GraphPlotCommands
    {
        public static readonly ICommandEx DefaultCartesianPlotStyleCommand = new ShellSelectionRelayCommand { UniqueId = "NI.GraphPlotCommands:DefaultCartesianPlotStyle", LabelTitle = "Plot style" };

        public static readonly ICommandEx NegativeInfinityPlotStyleCommand = new ShellSelectionRelayCommand { UniqueId = "NI.GraphPlotCommands:NegativeInfinityPlotStyle", LabelTitle = "Plot style" };
    }

    /// <summary>The commands of a ring selector.</summary>
    public static class LVSelectorCommands
    {
        public static readonly ICommandEx AllowUndefinedValuesCommand = new ShellSelectionRelayCommand { UniqueId = "NI.LVSelectorCommands:AllowUndefinedValues", LabelTitle = "Allow undefined values" };
    }

    /// <summary>The commands of the string controls.</summary>
    public static class StringCommands
    {
        public static readonly ICommandEx BindHyperlinkUrlCommand = new ShellSelectionRelayCommand { UniqueId = "NI.StringCommands:BindHyperlinkUrl", LabelTitle = "URL" };

        public static readonly ICommandEx HyperlinkCurrentUrlCommand = new ShellSelectionRelayCommand { UniqueId = "NI.StringCommands:HyperlinkCurrentUrl", LabelTitle = "Current URL" };
    }
}

namespace NationalInstruments.Controls
{
    using NationalInstruments.Core;
    using NationalInstruments.Shell;

    /// <summary>The commands of the scales (axes) of a graph.</summary>
    public static class GraphScaleCommands
    {
        public static readonly ICommandEx ScaleLimitsGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.GraphScaleCommands:ScaleLimitsGroup", LabelTitle = "Scale limits" };

        public static readonly ICommandEx CartesianAxisRangeMinimumCommand = new ShellSelectionRelayCommand { UniqueId = "NI.GraphScaleCommands:CartesianAxisRangeMinimum", LabelTitle = "Minimum" };

        public static readonly ICommandEx CartesianAxisRangeMaximumCommand = new ShellSelectionRelayCommand { UniqueId = "NI.GraphScaleCommands:CartesianAxisRangeMaximum", LabelTitle = "Maximum" };

        public static readonly ICommandEx SetAxisAutoScaleCommand = new ShellSelectionRelayCommand { UniqueId = "NI.GraphScaleCommands:SetAxisAutoScale", LabelTitle = "Autoscale" };
    }
}

namespace NationalInstruments.MocCommon.Design
{
    using NationalInstruments.Core;
    using NationalInstruments.Shell;

    /// <summary>Helpers of the representation (data type) pickers.</summary>
    public static class TypePickerHelpers
    {
        public static readonly ICommandEx RepresentationContextMenuCommand = new ShellSelectionRelayCommand { UniqueId = "NI.TypePickerHelpers:Representation", LabelTitle = "Representation" };
    }

    /// <summary>The commands of the literals and numeric controls.</summary>
    public static class LiteralCommands
    {
        public static readonly ICommandEx SetDisplayFormatCommand = new ShellSelectionRelayCommand { UniqueId = "NI.LiteralCommands:SetDisplayFormat", LabelTitle = "Display format" };
    }
}

namespace NationalInstruments.ContextualHelp
{
    using NationalInstruments.Core;
    using NationalInstruments.Design;

    /// <summary>Gives the context help of an element.</summary>
    public interface IContextHelpInfoService
    {
    }

    /// <summary>The context help of a view model's element.</summary>
    public class ElementContextHelpInfoService : IContextHelpInfoService
    {
        public ElementContextHelpInfoService(ElementViewModel viewModel, bool includeChildren)
        {
            ViewModel = viewModel;
            IncludeChildren = includeChildren;
        }

        public ElementViewModel ViewModel { get; }

        public bool IncludeChildren { get; }
    }

    /// <summary>Sets up the info tips of visuals.</summary>
    public static class InfoTipHelper
    {
        public static void SetupInfoTip(PlatformVisual visual, InfoTipProvider provider, Style explicitStyle)
        {
        }
    }
}

namespace NationalInstruments.CBSCommon.Controls
{
    /// <summary>The keys of the common resources of the editor.</summary>
    public static class CommonResourceKey
    {
        public static readonly object ComposableButtonToolTipStyleKey = "ComposableButtonToolTipStyle";
    }
}
