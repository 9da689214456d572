// Stand-in for the host's designer and editor: design surface, tools, adorners, popups, tree views, info tips, documents and project items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Core
{
    /// <summary>Where a popup or an adorner is placed against its target.</summary>
    public enum Placement
    {
        Center,
        BottomLeft,
        MiddleLeft,
        MiddleRight,
        Underlay,
        TopLeftToBottomRightOfTarget
    }

    /// <summary>A size of a model, in panel units.</summary>
    public struct SMSize
    {
        public SMSize(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; }

        public float Height { get; }

        /// <summary>The smallest size that holds both sizes.</summary>
        public static SMSize Union(SMSize a, SMSize b) => new SMSize(Math.Max(a.Width, b.Width), Math.Max(a.Height, b.Height));
    }

    /// <summary>Walks the logical tree of the editor's visuals.</summary>
    public static class LogicalTreeWalker
    {
        /// <summary>The logical parent of a visual, or the null visual.</summary>
        public static PlatformVisual GetParent(DependencyObject element)
        {
            var parent = LogicalTreeHelper.GetParent(element);
            return parent == null ? PlatformVisual.NullVisual : (PlatformVisual)parent;
        }
    }

    /// <summary>A dependency property of the editor's visuals.</summary>
    public class PlatformDependencyProperty
    {
        private readonly object _property;

        internal PlatformDependencyProperty(DependencyProperty property)
        {
            _property = property;
        }

        public DependencyProperty Property => (DependencyProperty)_property;

        public static PlatformDependencyProperty Register<T>(string name, Type ownerType, T defaultValue, Action<PlatformVisual, DependencyPropertyChangedEventArgs> changed = null) =>
            new PlatformDependencyProperty(DependencyProperty.Register(name, typeof(T), ownerType, new PropertyMetadata(defaultValue, Callback(changed))));

        public static PlatformDependencyPropertyKey RegisterReadOnly<T>(string name, Type ownerType, T defaultValue, Action<PlatformVisual, DependencyPropertyChangedEventArgs> changed = null) =>
            new PlatformDependencyPropertyKey(DependencyProperty.RegisterReadOnly(name, typeof(T), ownerType, new PropertyMetadata(defaultValue, Callback(changed))));

        private static PropertyChangedCallback Callback(Action<PlatformVisual, DependencyPropertyChangedEventArgs> changed) =>
            changed == null ? (PropertyChangedCallback)null : (d, e) => changed(d, e);

        public static implicit operator DependencyProperty(PlatformDependencyProperty property) => property?.Property;

        public static implicit operator PlatformDependencyProperty(DependencyProperty property) => property == null ? null : new PlatformDependencyProperty(property);
    }

    /// <summary>The key of a read-only <see cref="PlatformDependencyProperty"/>.</summary>
    public class PlatformDependencyPropertyKey
    {
        private readonly object _key;

        internal PlatformDependencyPropertyKey(DependencyPropertyKey key)
        {
            _key = key;
        }

        public DependencyPropertyKey Key => (DependencyPropertyKey)_key;

        public PlatformDependencyProperty Property => new PlatformDependencyProperty(Key.DependencyProperty);

        public static implicit operator DependencyPropertyKey(PlatformDependencyPropertyKey key) => key?.Key;
    }

    public static class VisualHostExtensions
    {
        /// <summary>The composition host of the editor that shows the visual, or null outside an editor.</summary>
        public static ICompositionHost GetHost(this DependencyObject visual) => Shell.DocumentEditControl.FindEditControl(visual)?.Host;
    }
}

namespace NationalInstruments.ContextualHelp
{
    public enum InfoTipBehavior
    {
        DisplayOnHover
    }

    /// <summary>What the editor shows in the info tip of an item.</summary>
    public class InfoTipProvider : INotifyPropertyChanged
    {
        public InfoTipProvider(string title, object content, InfoTipBehavior behavior)
        {
            Title = title;
        }

        public InfoTipProvider(string title, object content, Func<string> getFullHelpId)
        {
            Title = title;
        }

        public virtual string Title { get; }

        public virtual string Description => string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void ConfigureToolTip(ToolTip toolTip, Style explicitStyle)
        {
            toolTip.Style = explicitStyle;
        }
    }
}

namespace NationalInstruments.ContextualHelp.View
{
    /// <summary>A help note the editor lays over a document.</summary>
    public class DocumentOverlayHelpContent
    {
    }

    public interface IProvideOverlayHelp
    {
        IEnumerable<DocumentOverlayHelpContent> GetOverlayHelpContent();
    }
}

namespace NationalInstruments.Controls.Shell
{
    /// <summary>The editor's light-dismiss popup.</summary>
    public class PopupControl : Popup
    {
        /// <summary>Shows the content in the popup next to the target.</summary>
        public bool ShowPopup(UIElement content, UIElement placementTarget, Placement placement)
        {
            Child = content;
            PlacementTarget = placementTarget;
            IsOpen = true;
            return IsOpen;
        }
    }

    /// <summary>An item of a <see cref="FilteredTreeView"/>.</summary>
    public interface IFilteredTreeViewDataItem
    {
        IList ChildItems { get; }

        string DisplayContent { get; }

        bool IsSelectedByDefault { get; }
    }

    /// <summary>An item of a <see cref="FilteredTreeView"/> that shows a piece of content.</summary>
    public interface IFilteredTreeViewDataItem<out T> : IFilteredTreeViewDataItem
    {
        T Content { get; }
    }

    /// <summary>An item of a <see cref="FilteredTreeView"/> with an info tip.</summary>
    public interface IFilteredTreeViewInfoTip
    {
        ContextualHelp.InfoTipProvider InfoTipProvider { get; }
    }

    /// <summary>The editor's tree view with a search box.</summary>
    public class FilteredTreeView : Control
    {
        public enum FilteredTreeViewSelectionMode
        {
            Single,
            Extended
        }

        private IList _selectedItems = new List<object>();

        public event SelectionChangedEventHandler SelectionChanged;

        public FilteredTreeViewSelectionMode SelectionMode { get; set; }

        /// <summary>The selected items; setting them raises <see cref="SelectionChanged"/>.</summary>
        public IList SelectedItems
        {
            get => _selectedItems;
            set
            {
                var removed = _selectedItems;
                _selectedItems = value ?? new List<object>();
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent, removed, _selectedItems));
            }
        }

        public bool ToolbarVisibleInListMode { get; set; }

        public bool SelectAllButtonVisible { get; set; }

        public HierarchicalDataTemplate TreeViewItemTemplate { get; set; }

        public string NoItemsMessage { get; set; }

        public string NoItemsMessageDescription { get; set; }

        public double OpacityForReadonlyItem { get; set; } = 0.45;

        public string FilterText { get; set; }

        public NationalInstruments.Shell.DocumentEditSite EditSite { get; private set; }

        public void FocusOnSearchBox()
        {
        }

        public void ClearFilterText() => FilterText = string.Empty;

        public void SetEditSite(NationalInstruments.Shell.DocumentEditSite editSite) => EditSite = editSite;
    }
}

namespace NationalInstruments.Controls.Design
{
    /// <summary>Names the view-model types whose context menus the screen editor shortens.</summary>
    public interface IFilterContextMenuControls
    {
        IList<Type> FilteredTypes { get; }
    }
}

namespace NationalInstruments.Design
{
    /// <summary>How a designer parent takes the children dropped on it.</summary>
    public enum ReparentingStyle
    {
        None,
        LooseContainment,
        LeaveLogical,
        Composition
    }

    [Flags]
    public enum ResizeDirections
    {
        None = 0
    }

    /// <summary>A mouse position over the design surface.</summary>
    public class UIPosition
    {
        private readonly object _relativeTo;

        public UIPosition(IInputElement relativeTo, MouseEventArgs e)
            : this(relativeTo, e.GetPosition(relativeTo))
        {
        }

        private UIPosition(IInputElement relativeTo, Point point)
        {
            _relativeTo = relativeTo;
            Point = point;
        }

        /// <summary>The position, relative to the element it was taken for.</summary>
        public Point Point { get; }

        /// <summary>The position relative to another visual.</summary>
        public SMPoint GetPosition(PlatformVisual visual)
        {
            var point = _relativeTo is UIElement from && visual?.AsUIElement != null ? from.TranslatePoint(Point, visual.AsUIElement) : Point;
            return new SMPoint((float)point.X, (float)point.Y);
        }

        public static UIPosition GetMousePositionRelativeTo(IInputElement element) => new UIPosition(element, Mouse.GetPosition(element));
    }

    /// <summary>What the designer knows of an element being moved into or out of a designer parent.</summary>
    public class ReparentingInformation
    {
        public IViewModel ViewModel { get; }

        public Element Element { get; }

        public IDesignerParent NewDesignerParent { get; }
    }

    /// <summary>A view model that elements can be dragged into.</summary>
    public interface IDesignerParent
    {
        bool ShowHighlightRect { get; }

        ReparentingStyle ReparentingStyle { get; }

        SMPoint PastePositionOffset { get; }

        bool CanAddChildren(IEnumerable<ReparentingInformation> infos);

        bool CanRemoveChildren(IEnumerable<ReparentingInformation> infos);

        void AddChildren(IEnumerable<ReparentingInformation> infos);

        void RemoveChildren(IEnumerable<ReparentingInformation> infos);

        void UpdatePositions(IEnumerable<ReparentingInformation> infos);

        void FinishPlacement(IEnumerable<ReparentingInformation> infos);
    }

    /// <summary>A designer parent that shows adorners while elements are dragged over it or resized in it.</summary>
    public interface IDesignerParentAdornerProvider
    {
        IEnumerable<Adorner> GetDragOverAdorners(IEnumerable<ReparentingInformation> infos);

        IEnumerable<Adorner> GetBoundsChangeAdorners(IEnumerable<ReparentingInformation> infos);
    }

    /// <summary>Tells a view model which items a placement put on the surface.</summary>
    public class PlacementReleaseEventArgs : EventArgs
    {
        public IEnumerable<IViewModel> NewItems { get; }
    }

    /// <summary>An adorner of a soft-selected element that can turn into the hard-selected one.</summary>
    public interface ISoftSelectionAdorner
    {
        void UpdateToHardSelection();
    }

    /// <summary>A view model that draws its own soft-selection rectangle.</summary>
    public interface ICustomizeSoftSelectionRect
    {
        SMRect SoftSelectionRectangle { get; }

        bool ShowHighlightRect { get; }
    }

    /// <summary>An adorner that shows a control next to the element it adorns.</summary>
    public class ControlAdorner : Adorner
    {
        public ControlAdorner(PlatformVisual adornedElement, UIElement control, Placement placement)
            : base((UIElement)adornedElement)
        {
            Control = control;
            Placement = placement;
            AddVisualChild(control);
        }

        // Kept as an object, so that the type loads where WPF does not.

        private object _controlObject;


        public UIElement Control { get => (UIElement)_controlObject; private set => _controlObject = value; }

        protected override int VisualChildrenCount => 1;

        protected override System.Windows.Media.Visual GetVisualChild(int index) => Control;

        protected override Size MeasureOverride(Size constraint)
        {
            Control.Measure(constraint);
            return Control.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            Control.Arrange(new Rect(new Point(PlacementOffset.X, PlacementOffset.Y), Control.DesiredSize));
            return finalSize;
        }

        public Placement Placement { get; }

        public SMPoint PlacementOffset { get; set; }

        public bool ForceOffset { get; set; }
    }

    /// <summary>The adorner with the resize handles of a selected element.</summary>
    public class ResizeAdorner : Adorner
    {
        public ResizeAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        /// <summary>The margin between the element and the resize handles.</summary>
        public SMThickness ResizeControlMargin { get; set; }
    }

    /// <summary>Attached model links of the designer's visuals.</summary>
    public static class DesignerNodeProperties
    {
        public static readonly DependencyProperty ModelElementProperty =
            DependencyProperty.RegisterAttached("ModelElement", typeof(Element), typeof(DesignerNodeProperties), new PropertyMetadata(null));

        public static void SetModelElement(DependencyObject visual, Element element) => visual.SetValue(ModelElementProperty, element);
    }

    /// <summary>Attached settings of a design surface: grid, snapping and guides.</summary>
    public static class DesignerSurfaceProperties
    {
        public static readonly DependencyProperty CanSnapToGridProperty = Register<bool>("CanSnapToGrid");
        public static readonly DependencyProperty CanSnapToObjectsProperty = Register<bool>("CanSnapToObjects");
        public static readonly DependencyProperty SnapToGridProperty = Register<bool>("SnapToGrid");
        public static readonly DependencyProperty SnapToObjectsProperty = Register<bool>("SnapToObjects");
        public static readonly DependencyProperty ShowLeftSnaplinesProperty = Register<bool>("ShowLeftSnaplines");
        public static readonly DependencyProperty ShowRightSnaplinesProperty = Register<bool>("ShowRightSnaplines");
        public static readonly DependencyProperty ShowTopSnaplinesProperty = Register<bool>("ShowTopSnaplines");
        public static readonly DependencyProperty ShowBottomSnaplinesProperty = Register<bool>("ShowBottomSnaplines");
        public static readonly DependencyProperty ShowVerticalCenterSnaplinesProperty = Register<bool>("ShowVerticalCenterSnaplines");
        public static readonly DependencyProperty ShowHorizontalCenterSnaplinesProperty = Register<bool>("ShowHorizontalCenterSnaplines");
        public static readonly DependencyProperty ShowGridlinesProperty = Register<bool>("ShowGridlines");
        public static readonly DependencyProperty SnapToGridSizeProperty = Register<SMSize>("SnapToGridSize");

        private static DependencyProperty Register<T>(string name) =>
            DependencyProperty.RegisterAttached(name, typeof(T), typeof(DesignerSurfaceProperties), new PropertyMetadata(default(T)));

        public static void SetCanSnapToGrid(DependencyObject surface, bool value) => surface.SetValue(CanSnapToGridProperty, value);

        public static void SetCanSnapToObjects(DependencyObject surface, bool value) => surface.SetValue(CanSnapToObjectsProperty, value);

        public static void SetSnapToGrid(DependencyObject surface, bool value) => surface.SetValue(SnapToGridProperty, value);

        public static void SetSnapToObjects(DependencyObject surface, bool value) => surface.SetValue(SnapToObjectsProperty, value);

        public static void SetShowLeftSnaplines(DependencyObject surface, bool value) => surface.SetValue(ShowLeftSnaplinesProperty, value);

        public static void SetShowRightSnaplines(DependencyObject surface, bool value) => surface.SetValue(ShowRightSnaplinesProperty, value);

        public static void SetShowTopSnaplines(DependencyObject surface, bool value) => surface.SetValue(ShowTopSnaplinesProperty, value);

        public static void SetShowBottomSnaplines(DependencyObject surface, bool value) => surface.SetValue(ShowBottomSnaplinesProperty, value);

        public static void SetShowVerticalCenterSnaplines(DependencyObject surface, bool value) => surface.SetValue(ShowVerticalCenterSnaplinesProperty, value);

        public static void SetShowHorizontalCenterSnaplines(DependencyObject surface, bool value) => surface.SetValue(ShowHorizontalCenterSnaplinesProperty, value);

        public static void SetShowGridlines(DependencyObject surface, bool value) => surface.SetValue(ShowGridlinesProperty, value);

        public static void SetSnapToGridSize(DependencyObject surface, SMSize value) => surface.SetValue(SnapToGridSizeProperty, value);

        /// <summary>Makes the elements being placed components of the element.</summary>
        public static void ParentInfosToElement(IEnumerable<ReparentingInformation> infos, Element element)
        {
            foreach (var info in infos)
            {
                if (info.Element.Owner != element)
                {
                    info.Element.Owner?.RemoveComponent(info.Element);
                    element.AddComponent(info.Element);
                }
            }
        }

        /// <summary>The mouse position in the model units of the surface the visual sits on (the stand-in's surfaces are not zoomed).</summary>
        public static UIPosition GetAsModelPosition(UIPosition position, PlatformVisual visual) => position;
    }

    /// <summary>A tool of the designer, as its view model.</summary>
    public interface IDesignerToolViewModel
    {
        bool IsEditTool { get; }

        DesignerEditControlViewModel Designer { get; set; }
    }

    /// <summary>The visual of a designer tool, which takes the mouse input.</summary>
    public interface IDesignerTool
    {
        DesignerToolViewModel ViewModel { get; }
    }

    /// <summary>A designer tool's view model; it creates its visual on first use.</summary>
    public class DesignerToolViewModel : IDesignerToolViewModel
    {
        private IDesignerTool _tool;

        public virtual bool IsEditTool => true;

        public DesignerEditControlViewModel Designer { get; set; }

        public IDesignerTool Tool => _tool ?? (_tool = CreateTool());

        protected virtual IDesignerTool CreateTool() => new DesignerTool(this);
    }

    /// <summary>The visual of a designer tool.</summary>
    public class DesignerTool : FrameworkElement, IDesignerTool
    {
        public DesignerTool(DesignerToolViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public DesignerToolViewModel ViewModel { get; }
    }

    /// <summary>A tool that hands the input to the first of its tools that takes it.</summary>
    public class AutoToolViewModel : DesignerToolViewModel
    {
        public AutoToolViewModel(Collection<IDesignerToolViewModel> tools)
        {
            Tools = tools;
        }

        public Collection<IDesignerToolViewModel> Tools { get; }
    }

    /// <summary>The tool that pans and scrolls the surface.</summary>
    public class NavigateToolViewModel : DesignerToolViewModel
    {
        public bool PanOnModifier { get; set; }
    }

    /// <summary>The tool that places new elements on the surface.</summary>
    public class PlacementViewModel : DesignerToolViewModel
    {
        public bool IsCopyPaste { get; set; }
    }

    /// <summary>The tool that edits text on the surface.</summary>
    public class TextToolViewModel : DesignerToolViewModel
    {
    }

    /// <summary>Finds the adorners the designer put on its elements.</summary>
    public class AdornerManager
    {
        private readonly PlatformVisual _visual;

        private AdornerManager(PlatformVisual visual)
        {
            _visual = visual;
        }

        public static AdornerManager GetAdornerManager(PlatformVisual visual) => new AdornerManager(visual);

        /// <summary>The adorner of the given type on the element, or null.</summary>
        public T GetElementAdorner<T>(SelectionToolViewModel selectionTool, PlatformVisual element)
            where T : Adorner
        {
            var adornedElement = element?.AsUIElement ?? _visual?.AsUIElement;
            if (adornedElement == null)
            {
                return null;
            }
            return AdornerLayer.GetAdornerLayer(adornedElement)?.GetAdorners(adornedElement)?.OfType<T>().FirstOrDefault();
        }
    }

    /// <summary>Tells the designer that a view model's visual was added to the surface.</summary>
    public class ModelVisualAddedEventArgs : RoutedEventArgs
    {
        public static readonly RoutedEvent ModelVisualAddedEvent =
            EventManager.RegisterRoutedEvent("ModelVisualAdded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ModelVisualAddedEventArgs));

        public ModelVisualAddedEventArgs(object source, IUIViewModel viewModel, Element model)
            : base(ModelVisualAddedEvent, source)
        {
            ViewModel = viewModel;
            Model = model;
        }

        public IUIViewModel ViewModel { get; }

        public Element Model { get; }
    }

    /// <summary>The zoom levels a panel editor offers.</summary>
    public enum PanelFidelity
    {
    }

    public static class ZoomFidelity
    {
        /// <summary>The zoom stops, in percent: the first sixteen multiples of the fidelity.</summary>
        public static ReadOnlyCollection<int> GetZoomStops(PanelFidelity fidelity)
        {
            var step = Math.Max(1, (int)fidelity);
            return new ReadOnlyCollection<int>(Enumerable.Range(1, 16).Select(i => i * step).ToList());
        }
    }

    /// <summary>The designer's view model: its tools.</summary>
    public partial class DesignerEditControlViewModel
    {
        public IDesignerToolViewModel ActiveTool { get; set; }

        /// <summary>The visual of the view model made for the model, or the null visual.</summary>
        public PlatformVisual TryGetVisualForModel(Element model) => TryGetViewModelForModel(model)?.View ?? PlatformVisual.NullVisual;

        /// <summary>The tool of the given type among the active tool and the tools it combines.</summary>
        public T FindTool<T>() where T : class, IDesignerToolViewModel
        {
            if (ActiveTool is T tool)
            {
                return tool;
            }

            return (ActiveTool as AutoToolViewModel)?.Tools.OfType<T>().FirstOrDefault();
        }
    }

    /// <summary>The design surface of an editor.</summary>
    public class DesignerEditControl : ContentControl
    {
        public static readonly DependencyProperty DesignerProperty =
            DependencyProperty.RegisterAttached("Designer", typeof(DesignerEditControlViewModel), typeof(DesignerEditControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public DesignerEditControl()
        {
            ViewModel = new DesignerEditControlViewModel();
            SetValue(DesignerProperty, ViewModel);
        }

        public DesignerEditControlViewModel ViewModel { get; }

        public IDesignerToolViewModel ActiveTool
        {
            get => ViewModel.ActiveTool;
            set
            {
                ViewModel.ActiveTool = value;
                if (value != null)
                {
                    value.Designer = ViewModel;
                }
            }
        }

        public ScrollViewer ScrollViewer { get; set; }

        public void Activate() => Focus();

        /// <summary>The designer that shows the view model, or null.</summary>
        public static DesignerEditControlViewModel GetDesigner(ElementViewModel viewModel) => viewModel?.EditControl;

        /// <summary>The designer that shows the visual, or null.</summary>
        public static DesignerEditControlViewModel GetDesigner(PlatformVisual visual) =>
            visual?.Visual is DependencyObject element ? (DesignerEditControlViewModel)element.GetValue(DesignerProperty) : null;
    }

    /// <summary>The grid around the edited panel, with its margin.</summary>
    public class PanelMarginGrid : ContentControl
    {
    }

    /// <summary>The rulers along the design surface, with their guidelines.</summary>
    public class GuidelineRulerControl : Control
    {
        /// <summary>The editor whose surface the ruler measures.</summary>
        // Kept as an object, so that the type loads where WPF does not.
        private object _editControlObject;

        public NationalInstruments.Shell.DocumentEditControl EditControl { get => (NationalInstruments.Shell.DocumentEditControl)_editControlObject; set => _editControlObject = value; }
    }

    /// <summary>A control that can host the nested editor of a control.</summary>
    public interface ISupportControlEditing
    {
        void ShowControlEditor(IHostedDocumentEditor controlEditor);

        void CloseControlEditor();

        void GetScrollingOffsets(out double horizontalOffset, out double verticalOffset);
    }

    /// <summary>An editor of another document shown inside an editor.</summary>
    public interface IHostedDocumentEditor
    {
        PlatformVisual Editor { get; }

        NationalInstruments.Shell.DocumentEditControl EditControl { get; }

        NationalInstruments.Shell.Document Document { get; }

        void Close();
    }
}

namespace NationalInstruments.Shell
{
    /// <summary>How an element is selected: hard (clicked) or soft (hovered).</summary>
    public enum DesignerSelectionMode
    {
        HardSelect,
        SoftSelect
    }

    /// <summary>A document the editor has open, with its editors.</summary>
    public class Document
    {
        // The editors are WPF controls: a list of them could not be made where WPF does not load (Mono), nor the document.
        private readonly List<object> _editors = new List<object>();

        public ICompositionHost Host { get; set; }

        public IEnumerable<DocumentEditControl> Editors => _editors.Cast<DocumentEditControl>();

        /// <summary>Shows the document in an editor.</summary>
        public void AddEditor(DocumentEditControl editor)
        {
            _editors.Add(editor);
            editor.EditorInfo = new DocumentEditorInfo(this);
        }
    }

    /// <summary>How the editor looks for the view model of a model element.</summary>
    public class FindViewModelOptions
    {
    }

    /// <summary>The tool bar of a document.</summary>
    public class DocumentToolBarViewModel
    {
        public bool ShowTargetSelector { get; set; } = true;
    }

    /// <summary>A document that edits the definition loaded from a source file of the project.</summary>
    public abstract class SourceFileDocument : Document
    {
        public SourceModel.Envoys.Envoy Envoy { get; private set; }

        /// <summary>The definition the document edits.</summary>
        public Definition Definition => Envoy?.ReferenceDefinition;

        /// <summary>Opens the document on the envoy of its file.</summary>
        public virtual void InitializeToEnvoy(SourceModel.Envoys.Envoy envoy)
        {
            Envoy = envoy;
            Host = envoy.Host;
        }

        /// <summary>The index of the editor the document opens in.</summary>
        public virtual int InitialEditorIndex => 0;

        public virtual bool CanDuplicateTab() => true;

        public virtual bool IsLocked => false;

        public virtual bool EditsModelElement(Element modelElement) => modelElement == Definition;

        /// <summary>Finds the view model of a model element; the stand-in's documents have none to give.</summary>
        public virtual void FindViewModelForModelElement(Element modelElement, FindViewModelOptions options, Action<IViewModel> findComplete)
        {
            findComplete?.Invoke(null);
        }

        public virtual DocumentToolBarViewModel CreateToolBarViewModel() => new DocumentToolBarViewModel();

        protected virtual void CreateCommandContentForDocument(NationalInstruments.Design.ICommandPresentationContext context)
        {
        }

        /// <summary>Closes the document.</summary>
        public void FinalizeClose(bool removeFromProject) => FinalizeCloseInternal(removeFromProject);

        protected virtual void FinalizeCloseInternal(bool removeFromProject)
        {
        }
    }

    /// <summary>Tells an editor which document it edits.</summary>
    public class DocumentEditorInfo
    {
        public DocumentEditorInfo(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }

    /// <summary>An editor of a document.</summary>
    public abstract class DocumentEditControl : Control, IWeakEventListener
    {
        private bool _isReadOnly;
        private double _windowZoom = 1.0;

        public ICompositionHost Host => EditorInfo?.Document?.Host;

        public DocumentEditorInfo EditorInfo { get; set; }

        /// <summary>The document the editor edits.</summary>
        public Document Document => EditorInfo?.Document;

        public DocumentEditSite EditSite { get; set; }

        public virtual NationalInstruments.Design.DesignerEditControl Designer => null;

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                _isReadOnly = value;
                OnReadOnlyChanged();
            }
        }

        public double WindowZoom
        {
            get => _windowZoom;
            set
            {
                _windowZoom = value;
                OnWindowZoomChanged();
            }
        }

        public bool ZoomEnabled { get; set; }

        public virtual ReadOnlyCollection<int> ZoomStops => new ReadOnlyCollection<int>(new[] { 100 });

        protected virtual void Initialize()
        {
        }

        protected virtual void OnActivate()
        {
        }

        protected virtual void OnCleanup()
        {
        }

        protected virtual void OnReadOnlyChanged()
        {
        }

        protected virtual void OnWindowZoomChanged()
        {
        }

        public virtual string GetDragOverErrorMessage(IDataObject dataObject) => string.Empty;

        /// <summary>Takes an event that a weak event manager hands on; the stand-in's editors handle none.</summary>
        public virtual bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e) => false;

        /// <summary>The editor that shows the visual, or null.</summary>
        internal static DocumentEditControl FindEditControl(DependencyObject visual)
        {
            for (var current = visual; current != null; current = LogicalTreeHelper.GetParent(current) ?? (current is System.Windows.Media.Visual ? System.Windows.Media.VisualTreeHelper.GetParent(current) : null))
            {
                if (current is DocumentEditControl editControl)
                {
                    return editControl;
                }
            }

            return null;
        }
    }

    /// <summary>The ids of the editor's tool windows.</summary>
    public static class StandardToolWindowIDs
    {
        public const string MessageWindowID = "NI.StandardToolWindows:Messages";
    }

    /// <summary>The groups of the editor's tool bar.</summary>
    public static class ShellToolBar
    {
        public static readonly ICommandEx LeftGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ShellToolBar:LeftGroup" };

        public static readonly ICommandEx RightGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ShellToolBar:RightGroup" };
    }

    public static class ShellCommands
    {
        public static readonly ICommandEx DocumentToolBarGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ShellCommands:DocumentToolBar" };

        /// <summary>Puts the content added until the result is disposed on the document's tool bar.</summary>
        public static IDisposable AddDocumentToolBarContent(this NationalInstruments.Design.ICommandPresentationContext context) => context.AddGroup(DocumentToolBarGroupCommand);
    }

    /// <summary>The commands of documents.</summary>
    public static class DocumentCommands
    {
        public static readonly ICommandEx ShowSelectionPropertiesCommand = new ShellSelectionRelayCommand { UniqueId = "NI.DocumentCommands:ShowSelectionProperties" };

        public static readonly ICommandEx ArrangeGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.DocumentCommands:Arrange" };

        /// <summary>Adds the commands that arrange the selected elements.</summary>
        public static void CreateArrangeCommands(NationalInstruments.Design.ICommandPresentationContext context) => context.Add(ArrangeGroupCommand);

        /// <summary>Brings the configuration pane of the edit site to the user's eye (the stand-in's editor has no panes).</summary>
        public static void FlashSelectionConfigurationPaneWindow(DocumentEditSite site)
        {
        }
    }
}

namespace NationalInstruments.PanelCommon.Design
{
    using NationalInstruments.Design;
    using NationalInstruments.Shell;

    /// <summary>The commands of the header of the configuration pane.</summary>
    public static class PanelCommonCommands
    {
        public static readonly ICommandEx HeaderTypeNameCommand = new ShellSelectionRelayCommand { UniqueId = "NI.PanelCommonCommands:HeaderTypeName", LabelTitle = "Type" };

        public static readonly ICommandEx HeaderInstanceNameCommand = new ShellSelectionRelayCommand { UniqueId = "NI.PanelCommonCommands:HeaderInstanceName", LabelTitle = "Name" };

        /// <summary>Adds the header of the configuration pane: the selection's type and name.</summary>
        public static void AddHeader(ICommandPresentationContext context)
        {
            context.Add(HeaderTypeNameCommand);
            context.Add(HeaderInstanceNameCommand);
        }
    }

    /// <summary>The commands of the labels of controls.</summary>
    public static class LabelCommands
    {
        public static readonly ICommandEx ShowLabelCommand = new ShellSelectionRelayCommand { UniqueId = "NI.LabelCommands:ShowLabel" };

        public static readonly ICommandEx LabelSubgroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.LabelCommands:LabelSubgroup" };

        public static readonly ICommandEx LabelTextCommand = new ShellSelectionRelayCommand { UniqueId = "NI.LabelCommands:LabelText" };

        /// <summary>Adds the editors of the selection's labels to the content.</summary>
        public static void AddLabelEditing(this ICommandPresentationContext context)
        {
            using (context.AddGroup(LabelSubgroupCommand))
            {
                context.Add(ShowLabelCommand);
                context.Add(LabelTextCommand);
            }
        }
    }

    /// <summary>An editor of a panel: a design surface with the panel's controls and the commands to edit them.</summary>
    public abstract class PanelDocumentEditControl : DocumentEditControl
    {
        protected virtual string TextPaletteElementIdentifier => null;

        protected virtual string PanelPaletteIdentifier => null;

        /// <summary>Readies the editor: the designer starts with the default tool.</summary>
        protected override void Initialize()
        {
            if (Designer != null)
            {
                Designer.ActiveTool = CreateDefaultTool();
            }
        }

        protected virtual IDesignerToolViewModel CreateDefaultTool() => null;

        public virtual void CreateCommandContentForDocument(ICommandPresentationContext context, Document document)
        {
        }

        public virtual void CreateCommandContentForElement(ICommandPresentationContext context)
        {
        }

        public virtual void CreateCommandContentForSelection(ICommandPresentationContext context)
        {
        }

        public virtual void CreateContextMenuContent(ICommandPresentationContext context, PlatformVisual sourceVisual)
        {
        }

        public virtual IProvideCommandContent GetStaticCommandContentProvider(string contentType) => null;

        public virtual bool TryGetCommandWeight(ICommandEx command, out double weight)
        {
            weight = 0;
            return false;
        }

        /// <summary>Tells whether the command can run in this editor; the stand-in leaves it to the command.</summary>
        public virtual bool CanExecuteCommand(ICommandEx command, object sender, object commandParameter, DocumentEditSite editSite, ref bool handled) => true;
    }
}

namespace NationalInstruments.ProjectExplorer
{
    using System.Threading.Tasks;
    using NationalInstruments.ProjectExplorer.Design;
    using NationalInstruments.SourceModel.Envoys;

    /// <summary>What the project tree shows of a source file, and how the file is renamed there.</summary>
    public class ProjectItemInfoSourceFileReferenceDefaultService : EnvoyService
    {
        /// <summary>Renames the project item (the stand-in's project has no files to rename).</summary>
        public virtual Task RenameAsync(ProjectItemViewModel projectItemViewModel, string name) => Task.CompletedTask;

        public virtual bool SupportsRenameRefactoring => true;
    }
}

namespace NationalInstruments.ProjectExplorer.Design
{
    /// <summary>An item of the project tree.</summary>
    public class ProjectItemViewModel
    {
    }
}

namespace NationalInstruments.Controls
{
    /// <summary>The legend of a graph, listing its plots.</summary>
    public class Legend : ItemsControl
    {
        /// <summary>Tells whether the legend lists the item.</summary>
        protected virtual bool ItemsFilter(object item) => true;
    }
}

namespace NationalInstruments.Core
{
    /// <summary>A service of a chain of services: tells whether it handles a request, so that later ones are not asked.</summary>
    public interface IChainedService
    {
        bool GetHandled<T>();
    }

    /// <summary>A service with a weight that orders it among services of its kind.</summary>
    public interface IWeightedService
    {
        double GetWeight<T>();
    }
}

namespace NationalInstruments.Core
{
    using System.Windows.Media;

    /// <summary>Ways to shorten a text that does not fit.</summary>
    public class SMTextTrimming
    {
        private const string Ellipsis = "...";

        /// <summary>Shortens the text in its middle, as paths are shortened.</summary>
        public static SMTextTrimming PathEllipsis { get; } = new SMTextTrimming();

        /// <summary>Removes characters from the middle of the text, replacing them with an ellipsis, until it fits.</summary>
        public string TrimText(Size availableSize, string text, Func<string, Size, bool> isOverflowing, string ellipsis)
        {
            ellipsis = ellipsis ?? Ellipsis;
            if (string.IsNullOrEmpty(text) || !isOverflowing(text, availableSize))
            {
                return text;
            }
            for (var removed = 1; removed < text.Length; removed++)
            {
                var keep = text.Length - removed;
                var head = text.Substring(0, keep / 2);
                var tail = text.Substring(text.Length - (keep - keep / 2));
                var trimmed = head + ellipsis + tail;
                if (!isOverflowing(trimmed, availableSize))
                {
                    return trimmed;
                }
            }
            return ellipsis;
        }
    }

    /// <summary>Measures rendered text.</summary>
    public static class TextRenderer
    {
        /// <summary>Tells whether the text is wider than the width, or taller than the line height when there is one.</summary>
        public static bool IsOverflowing(FormattedText formattedText, double availableWidth, double lineHeight) =>
            formattedText.WidthIncludingTrailingWhitespace > availableWidth || (!double.IsNaN(lineHeight) && formattedText.Height > lineHeight);
    }

    public static class PlatformBrush
    {
        /// <summary>The brush that paints nothing.</summary>
        public static Brush NullBrush => Brushes.Transparent;
    }

    /// <summary>The colors of the editor's theme.</summary>
    public static class PlatformBrushes
    {
        public static Brush NIGrayCool81 => Brushes.LightGray;
    }

    public static class CommandExtensions
    {
        /// <summary>The input bindings of the element.</summary>
        public static System.Windows.Input.InputBindingCollection GetInputBindings(UIElement element) => element.InputBindings;
    }

    public static class FrameworkElementExtensions
    {
        /// <summary>Draws the user's eye to the element where it is placed (the stand-in's elements do not flash).</summary>
        public static void FlashPlacedFrameworkElement(this FrameworkElement element, object placement)
        {
        }
    }

    public static class CommandParameterExtensions
    {
        /// <summary>The services of a command parameter, or the parameter itself when it is one.</summary>
        public static IEnumerable<T> QueryService<T>(this object parameter) where T : class =>
            parameter is IQueryService queryService ? queryService.QueryService<T>() : (parameter is T service ? new[] { service } : Enumerable.Empty<T>());

        /// <summary>Shows or hides the command the parameter belongs to.</summary>
        public static void SetVisibility(this object parameter, bool visible)
        {
            if (parameter is ICommandParameter commandParameter)
            {
                commandParameter.Visible = visible;
            }
        }
    }
}

namespace NationalInstruments.Controls
{
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>Shows true as italic text and false as normal text.</summary>
    public class BooleanToItalicFontConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is bool italic && italic ? FontStyles.Italic : FontStyles.Normal;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is FontStyle style && style == FontStyles.Italic;
    }

    /// <summary>The menus of the controls' context menus.</summary>
    public static class ContextMenuCommands
    {
        public static readonly ICommandEx VisiblePartsMenuCommand = new NationalInstruments.Shell.ShellSelectionRelayCommand { UniqueId = "NI.ContextMenuCommands:VisibleParts" };
    }
}

namespace NationalInstruments.Controls.Design
{
    using NationalInstruments.Shell;

    /// <summary>The commands of Boolean controls.</summary>
    public static class BooleanControlCommands
    {
        public static readonly ICommandEx DefaultValueCommandInstance = new ShellSelectionRelayCommand { UniqueId = "NI.BooleanControlCommands:DefaultValue", LabelTitle = "Default value" };

        public static readonly ICommandEx MechanicalActionLatchWhenPressedCommand = new ShellSelectionRelayCommand { UniqueId = "NI.BooleanControlCommands:LatchWhenPressed", LabelTitle = "Latch when pressed" };

        public static readonly ICommandEx MechanicalActionLatchWhenReleasedCommand = new ShellSelectionRelayCommand { UniqueId = "NI.BooleanControlCommands:LatchWhenReleased", LabelTitle = "Latch when released" };
    }
}

namespace NationalInstruments.Controls.SourceModel
{
    /// <summary>A cluster of controls.</summary>
    public class ClusterModel : VisualModel
    {
    }
}

namespace NationalInstruments.Design
{
    using System.Collections.ObjectModel;
    using NationalInstruments.Shell;

    /// <summary>Adds the editors of the selection's size.</summary>
    public static class SizeEditorHelpers
    {
        public static readonly ICommandEx SizeCommand = new ShellSelectionRelayCommand { UniqueId = "NI.SizeEditor:Size" };

        public static void AddSizeEditor(this ICommandPresentationContext context) => context.Add(SizeCommand);
    }

    public static class ConfigurationPaneExtensions
    {
        /// <summary>Puts the content added until the result is disposed in the configuration pane.</summary>
        public static IDisposable AddConfigurationPaneContent(ICommandPresentationContext context) => context.AddConfigurationPaneContent();
    }

    /// <summary>Shows a command as a toggle button.</summary>
    public class ToggleButtonFactory : ICommandVisualFactory
    {
        public static ToggleButtonFactory ForToolBar { get; } = new ToggleButtonFactory();
    }

    /// <summary>Shows the choices of a command as radio buttons.</summary>
    public class ChoiceRadioGroupFactory : ICommandVisualFactory
    {
        public static ChoiceRadioGroupFactory ForConfigurationPane { get; } = new ChoiceRadioGroupFactory();
    }

    /// <summary>The commands of the font of a control's content.</summary>
    public static class ContentFontSettingCommand
    {
        public static readonly ICommandEx ContentFontSubgroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ContentFontSettingCommand:ContentFontSubgroup", LabelTitle = "Content font" };

        public static readonly ICommandEx FontFamilyCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ContentFontSettingCommand:FontFamily", LabelTitle = "Font" };

        public static readonly ICommandEx FontSizeCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ContentFontSettingCommand:FontSize", LabelTitle = "Size" };

        public static readonly ICommandEx FontStyleFullSupportedCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ContentFontSettingCommand:FontStyleFull", LabelTitle = "Style" };

        public static readonly ICommandEx FontStyleBoldItalicCommand = new ShellSelectionRelayCommand { UniqueId = "NI.ContentFontSettingCommand:FontStyleBoldItalic", LabelTitle = "Style" };

        /// <summary>Adds the font editor of the selection's content: all font styles when every selected item is one the filter accepts, else bold and italic.</summary>
        public static void AddContentFontEditor(this ICommandPresentationContext context, ReadOnlyCollection<string> fontFamilies, Func<IViewModel, bool> fullFontStyleFilter = null)
        {
            using (context.AddGroup(ContentFontSubgroupCommand))
            {
                var fontStyleCommand = fullFontStyleFilter != null && context.Selection.All(fullFontStyleFilter) ? FontStyleFullSupportedCommand : FontStyleBoldItalicCommand;
                context.AddFontEditor(FontFamilyCommand, fontFamilies, FontSizeCommand, fontStyleCommand);
            }
        }

        /// <summary>Adds the editors of a font: family, size and style.</summary>
        public static void AddFontEditor(this ICommandPresentationContext context, ICommandEx fontFamilyCommand, ReadOnlyCollection<string> fontFamilies, ICommandEx fontSizeCommand, ICommandEx fontStyleCommand)
        {
            context.Add(fontFamilyCommand);
            context.Add(fontSizeCommand);
            context.Add(fontStyleCommand);
        }
    }

    public static class IProvideCommandContentHelpers
    {
        /// <summary>The editing context of the command content the view model provides, or null.</summary>
        public static string GetEditingContext(IViewModel viewModel) =>
            viewModel?.QueryService<IProvideCommandContent>().FirstOrDefault()?.EditingContext;
    }

    /// <summary>The commands of type definitions.</summary>
    public static class TypeDefinitionCommands
    {
        public static readonly ICommandEx TypeDefinitionGroupCommand = new ShellSelectionRelayCommand { UniqueId = "NI.TypeDefinitionCommands:TypeDefinitionGroup" };
    }

    /// <summary>A host type whose assembly holds the canvas images.</summary>
    public class RefnumControlFactory
    {
    }
}

namespace NationalInstruments.SourceModel
{
    /// <summary>Hands on the changes of a transaction manager's state to weak listeners.</summary>
    public class TransactionStateChangedEventManager : WeakEventManager
    {
        public static void AddListener(ITransactionManager source, IWeakEventListener listener) => CurrentManager.ProtectedAddListener(source, listener);

        public static void RemoveListener(ITransactionManager source, IWeakEventListener listener) => CurrentManager.ProtectedRemoveListener(source, listener);

        private static TransactionStateChangedEventManager CurrentManager
        {
            get
            {
                var manager = (TransactionStateChangedEventManager)GetCurrentManager(typeof(TransactionStateChangedEventManager));
                if (manager == null)
                {
                    manager = new TransactionStateChangedEventManager();
                    SetCurrentManager(typeof(TransactionStateChangedEventManager), manager);
                }
                return manager;
            }
        }

        /// <summary>The stand-in's transaction managers raise no state changes, so there is nothing to listen to.</summary>
        protected override void StartListening(object source)
        {
        }

        protected override void StopListening(object source)
        {
        }
    }

    public static class TypeDefinitionExtensions
    {
        /// <summary>Tells whether the element is bound to a type definition; the stand-in's elements are not.</summary>
        public static bool IsConnectedToTypeDefinition(this Element element) => false;
    }
}
