using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Reflection;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.ConfigurationModel;
using NationalInstruments.ConfigurationModel.Services.Design;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Controls.Tools;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.MocCommon.Design;
using NationalInstruments.PanelCommon;
using NationalInstruments.PanelCommon.Design;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core.Screen
{
    /// <summary>
    /// Abstract base class for edit controls used to edit a panel document.
    /// This class can be subclassed to make specialized editors for panels.
    /// </summary>
    [TemplatePart(Name = "PART_editScreenSurfaceGrid", Type = typeof(PanelMarginGrid))]
    [TemplatePart(Name = "PART_designer", Type = typeof(DesignerEditControl))]
    [TemplatePart(Name = "PART_HostedEditorContainer", Type = typeof(Grid))]
    public abstract class BaseScreenEditControl : PanelDocumentEditControl, INotifyPropertyChanged, IPartImportsSatisfiedNotification, ISupportControlEditing
    {
        /// <summary>
        /// Property key to associate with the panel surface canvas.
        /// </summary>
        public static readonly DependencyProperty ScreenSurfaceCanvasProperty =
          DependencyProperty.Register("ScreenSurfaceCanvas",
              typeof(ScreenSurfaceCanvas),
              typeof(BaseScreenEditControl),
              new PropertyMetadata((PropertyChangedCallback)null));

        ITransactionManager _watchedTransactionManager;
        DesignerEditControl _designer;
        PanelMarginGrid _editScreenSurfaceGrid;
        ReadOnlyCollection<int> _zoomStops;
        StackPanel _findReplaceControlHost;
        GuidelineRulerControl _horizontalRuler;
        GuidelineRulerControl _verticalRuler;
        Grid _hostedEditorGrid;
        IHostedDocumentEditor _hostedDocumentEditor;
        ScrollChangedEventHandler _hostedScrollChangedHandler;
        IDesignerToolViewModel _readOnlyToolField;
        IDesignerToolViewModel _editToolField;
        readonly List<PlatformDispatcherTimer> _timers = new List<PlatformDispatcherTimer>();

        /// <summary>
        /// Default Constructor
        /// </summary>
        protected BaseScreenEditControl()
        {
            this.SetFocusable(true);
			DefaultStyleKey = typeof(BaseScreenEditControl);
			Loaded += HandleLoaded;
            Unloaded += HandleUnloaded;
            IsTabStop = false;
            AddCommandBindings();
        }

        /// <summary>
        /// Gets the base name for the palette.
        /// </summary>
        /// <remarks>
        /// The underlying palette will have an import constraint that will be a combination 
        /// of this name and the name of the document.
        /// </remarks>
        protected virtual string PaletteBaseName
        {
            get { return "BasePalette"; }
        }

        /// <inheritdoc />
        protected override string TextPaletteElementIdentifier => "Text";

        /// <inheritdoc />
        protected override string PanelPaletteIdentifier { get { return PaletteBaseName; } }

        /// <summary>
        /// Add all the commands which should apply to the entire document. This includes things like arranging
        /// all the elements on the panel.
        /// </summary>
        public override void CreateCommandContentForDocument(ICommandPresentationContext context,
            Document document)
        {
            base.CreateCommandContentForDocument(context, document);
            using (ShellCommands.AddDocumentToolBarContent(context))
            {
                using (context.AddGroup(ShellToolBar.RightGroupCommand))
                {
                    DocumentCommands.CreateArrangeCommands(context);
                }
            }
        }

        /// <summary>
        /// Generate element commands for the screen edit control.
        /// </summary>
        /// <param name="context">context of the shell command to create content for</param>
        public override void CreateCommandContentForElement(ICommandPresentationContext context)
        {
            base.CreateCommandContentForElement(context);

            PanelSelectionCommandContentHelper.AddCommonConfigurationPaneContent(context);

            // Clusters lose the Behavior and Data Items groups that the common configuration pane
            // content added above, so this must run after that call.
            if (context.Selection.OfType<ClusterViewModel>().Any())
            {
                using (context.AddConfigurationPaneContent())
                {
                    context.Remove(ConfigurationPaneCommands.BehaviorGroupCommand);
                    context.Remove(ConfigurationPaneCommands.DataItemsGroupCommand);
                }
            }
        }

        /// <summary>
        /// Generate selection commands for the screen edit control.
        /// </summary>
        /// <param name="context">context of the shell command to create content for</param>
        public override void CreateCommandContentForSelection(ICommandPresentationContext context)
        {
            base.CreateCommandContentForSelection(context);

            // The properties command should never render multiple "Properties" entries for different subsystems.
            if (!context.Selection.Select(IProvideCommandContentHelpers.GetEditingContext).Distinct().HasMoreThan(1))
            {
                PanelSelectionCommandContentHelper.AddCommonConfigurationPaneContent(context);
            }
        }
        /// <summary>
        /// Add the commands which are common to all screen edit controls.
        /// </summary>
        protected virtual void AddCommandBindings()
        {
            CommandHelpers.Add(CommandExtensions.GetInputBindings(this), LockScreenCommands.ToggleLockCommand);
        }

        /// <summary>
        /// Returns the zoom stops for this screen.
        /// </summary>
        public override ReadOnlyCollection<int> ZoomStops
        {
            get
            {
                // The stops are computed once, on first read, and cached for the life of the
                // control.
                return _zoomStops = _zoomStops ??
                                    ZoomFidelity.GetZoomStops((PanelFidelity)25);
            }
        }
        /// <summary>
        /// Do any necessary preparation for creating the context menu
        /// </summary>
        /// <param name="context">context of the shell command to create content for</param>
        /// <param name="sourceVisual">The visual that the context menu originates from.</param>
        public override void CreateContextMenuContent(ICommandPresentationContext context, PlatformVisual sourceVisual)
        {
            base.CreateContextMenuContent(context, sourceVisual);
            var createContextMenuArgs = context as CreateContextMenuRoutedEventArgs;
            if (createContextMenuArgs?.ViewModelSource is ElementViewModel)
            {
                AddScreenSurfaceMenuCommands(createContextMenuArgs);
            }
        }

        /// <summary>
        /// Adds the ViewModel-specific commands for the provided type of context menu (screen surface).
        /// </summary>
        protected virtual void AddScreenSurfaceMenuCommands(CreateContextMenuRoutedEventArgs args)
        {
            var commands = new List<ShellCommandInstance>();
            var contextMenuSource = args.ViewModelSource as ElementViewModel;
            if (contextMenuSource == null)
            {
                return;
            }
            if (!contextMenuSource.IsSelectable(PlatformVisual.CastToVisual(args.OriginalSource)))
            {
                return;
            }
            // Check if we are a FilterContextMenu, then change the context menu based upon the item.
            var filterHelpers = Host.GetSharedExportedValues<IFilterContextMenuControls>();
            var foundFilteredItems = false;
            // A match from any filter helper switches the menu to a short form: it holds only Show
            // Selection Properties and allows a multi-selection menu. The normal label, indicator
            // and Properties entries are skipped.
            foreach (var filterHelper in filterHelpers)
            {
                foreach (var filteredType in filterHelper.FilteredTypes)
                {
                    if (filteredType.IsInstanceOfType(contextMenuSource))
                    {
                        foundFilteredItems = true;
                    }
                }
            }

            if (foundFilteredItems)
            {
                args.AllowMultipleSelectionContextMenu = true;
                commands.Add(new ShellCommandInstance(DocumentCommands.ShowSelectionPropertiesCommand));
                args.AddCommands(commands);
                return;
            }

            // Shapes, images and array items get no Show Label entry, because array items share a
            // label with their array.
            if (!(contextMenuSource is ShapeViewModel || contextMenuSource is ImageViewModel) && !IsArrayElement(contextMenuSource))
            {
                // Get the show label command from the class.
                commands.Add(new ShellCommandInstance(LabelCommands.ShowLabelCommand)
                {
                    LabelTitle = LocalizedStrings.BaseScreenEditControl_AddScreenSurfaceMenuCommands_ShowLabelCommand_LabelTitle,
                    PopupMenuParent = NationalInstruments.Controls.ContextMenuCommands.VisiblePartsMenuCommand
                });
                commands.Add(new ShellCommandInstance(CommandHelpers.SeparatorItem)
                {
                    Weight = 0.15
                });
            }

            // Don't add the indicator commands for shapes and controls.
            if (!(contextMenuSource is ShapeViewModel || contextMenuSource is ImageViewModel))
            {
                AddControlIndicatorContextMenuCommands(contextMenuSource, commands);
            }

            if (contextMenuSource is IControlContextMenuHelper contextMenuHelper)
            {
                commands.AddRange(contextMenuHelper.CreateContextMenuCommands());
                // The element can remove commands that the base class already placed on the menu.
                contextMenuHelper.FilterContextMenuCommands().ForEach(args.Remove);
            }
            // The separator weight of 0.85 keeps Properties in the bottom group, below the
            // commands added by the element helper.
            commands.Add(CommandHelpers.SeparatorItem.SetWeight(.85 /* Bottom Group */));
            commands.Add(new ShellCommandInstance(DataItemCommands.PropertiesCommand));
            args.AddCommands(commands);
        }

        private static bool IsArrayElement(ElementViewModel viewModel)
        {
            if (viewModel.Model is Element element)
            {
                return IsArrayElement(element);
            }
            return false;
        }
        /// <summary>
        /// Adds the context menu commands for adding remote indicators to the UI model, if applicable.
        /// </summary>
        /// <param name="contextMenuSource"> The element the context menu is being included on.</param>
        /// <param name="commands"> The list of commands that will be added to the context menu.</param>
        protected virtual void AddControlIndicatorContextMenuCommands(ElementViewModel contextMenuSource, List<ShellCommandInstance> commands)
        {
            // Only models that are both directional and UIModel get the control and indicator
            // switch commands; the cast below relies on that check.
            if (contextMenuSource.Model is IDirectionalControl &&
                contextMenuSource.Model is UIModel)
            {
                commands.AddRange(ConfigurationBasedSoftwareControlIndicatorCommands.GetContextMenuCommands((UIModel)contextMenuSource.Model));
            }
        }

        /// <summary>
        /// Called when a new template is applied to the control.
        /// </summary>
        /// <remarks>
        /// When using <see cref="FrameworkTemplate"/> elements that represent <see cref="UIElement"/> derived classes, you use the following convention:
        /// <code>
        /// _templateElementName = GetTemplateChild("PART_templateElementName") as UIElement.
        /// </code>
        /// </remarks>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _designer = GetTemplateChild("PART_designer") as DesignerEditControl;
            _editScreenSurfaceGrid = GetTemplateChild("PART_editScreenSurfaceGrid") as PanelMarginGrid;
            _hostedEditorGrid = GetTemplateChild("PART_HostedEditorContainer") as Grid;
            _findReplaceControlHost = GetTemplateChild("PART_FindReplaceControlHost") as StackPanel;
            _horizontalRuler = (GuidelineRulerControl)GetTemplateChild("PART_HorizontalRuler");
            _verticalRuler = (GuidelineRulerControl)GetTemplateChild("PART_VerticalRuler");
        }

        /// <summary>
        /// Called when the edit site is activated.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();

            //Finds the appropriate Find-Replace provider for the document, and
            //adds the control for that provider to this designer control.
            //This is enough to set up the Find-Replace behavior.
            //NOTE: This needs to occur here, to ensure that the DataContext for
            //the FindReplaceControl is correct.  Again, this assumes that the
            //DataContext of this control is the same as the Designer's
            EditSite.AddFindReplaceControlToContainer((Panel)_findReplaceControlHost);
        }

        /// <summary>
        /// Gets the designer for this document.
        /// </summary>
        public override DesignerEditControl Designer => _designer;

        /// <summary>
        /// Gets the message to display by default when something is dragged over the editor that the
        /// editor cannot accept a drop for.
        /// </summary>
        /// <param name="dataObject">the drop data object</param>
        /// <returns>the error message for the data object</returns>
        public override string GetDragOverErrorMessage(IDataObject dataObject)
        {
            return "You cannot place this item on the screen.";
        }
        /// <summary>
        ///     Gets the EditTool.
        ///     This is the default tool for a BaseScreenEditControl, and the default tool set for the editor
        /// </summary>
        protected override IDesignerToolViewModel CreateDefaultTool()
        {
            return EditTool;
        }

        IDesignerToolViewModel ReadOnlyTool => _readOnlyToolField ?? (_readOnlyToolField = new ReadOnlySelectionToolViewModel());

        IDesignerToolViewModel EditTool => _editToolField ?? (_editToolField = CreateEditTool());

        IDesignerToolViewModel CreateEditTool()
        {
            return new AutoToolViewModel(new Collection<IDesignerToolViewModel>
            {
                new NavigateToolViewModel { PanOnModifier = true },
                new PlacementViewModel(),
                new TextToolViewModel(),
                new SelectionToolViewModel(),
                new ReadOnlySelectionToolViewModel()
            });
        }


        /// <summary>
        /// Manages existing tools when read only is set/cleared.
        /// </summary>
        /// <remarks>When read-only is set, the read-only tool becomes the active tool.
        /// When read-only is cleared, the edit tool becomes the active tool again.</remarks>
        protected override void OnReadOnlyChanged()
        {
            if (Designer != null)
            {
                // Switching the active tool makes read-only mode take effect in the designer.
                // Before the template supplies a designer, the change is skipped and not replayed
                // later.
                Designer.ActiveTool = IsReadOnly
                    ? ReadOnlyTool
                    : EditTool;
            }
        }


        /// <summary>
        /// Setting this property removes the listener from the old manager before adding one to the
        /// new manager. This keeps a single subscription at a time, and assigning null only
        /// unsubscribes.
        /// </summary>
        ITransactionManager WatchedTransactionManager
        {
            set
            {
                if (_watchedTransactionManager != null)
                {
                    TransactionStateChangedEventManager.RemoveListener(_watchedTransactionManager, this);
                }
                _watchedTransactionManager = value;
                if (_watchedTransactionManager != null)
                {
                    TransactionStateChangedEventManager.AddListener(_watchedTransactionManager, this);
                }
            }
        }

        #region Event Handlers


        void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            // Stop listening for the TransactionStateChanged event. We don't want to keep these control edit controls alive
            // indefinitely simply due to this listener.
            WatchedTransactionManager = null;
        }

        void HandleLoaded(object sender, RoutedEventArgs e)
        {
            // Before a document or definition exists, no listener is attached. The listener is
            // attached again on every Loaded event, because Unloaded removes it.
            if (ScreenDocument?.Definition != null)
            {
                WatchedTransactionManager = ScreenDocument.Definition.TransactionManager;
            }
        }

        /// <summary>
        /// DO NOT CALL. Called when this item is closing, whether because its editsite no longer has focus (in which
        /// case we can open it later) or because the item is being removed.
        /// </summary>
        protected override void OnCleanup()
        {
            // The canvas is torn down before the designer reference is cleared, because teardown
            // uses the template grid. The active tool is set to null before base cleanup so that
            // no tool stays attached to the designer.
            if (ScreenSurfaceCanvas != null)
            {
                UninitializeScreenSurfaceCanvas();
            }
            WatchedTransactionManager = null;

            // Every timer created through CreatePlatformDispatcherTimer is stopped and disposed
            // here, but the list itself is never cleared.
            foreach (var timer in _timers)
            {
                timer.Stop();
                timer.Dispose();
            }

            if (Designer != null)
            {
                Designer.ActiveTool = null;
            }

            base.OnCleanup();
            _designer = null;
        }

        #endregion

        #region ScreenSurface dependency property and members
        /// <summary>
        /// gets the Screen Surface associated with this editor.
        /// </summary>
        public ScreenSurfaceModel ScreenSurface => ScreenDocument.Screen.ScreenSurface;

        /// <summary>
        /// Gets and sets the panel surface canvas. Null if no screen surface is selected.
        /// </summary>
        /// <remarks>
        /// This is a dependency property
        /// </remarks>
        public ScreenSurfaceCanvas ScreenSurfaceCanvas
        {
            get { return GetValue(ScreenSurfaceCanvasProperty) as ScreenSurfaceCanvas; }
            set { SetValue(ScreenSurfaceCanvasProperty, value); }
        }

        #endregion

        /// <summary>
        /// gets the shell document (i.e. the document for the document manager) associated with this editor.
        /// </summary>
        public BaseScreenDocument ScreenDocument => (BaseScreenDocument)EditorInfo.Document;

        /// <summary>
        /// Initialize the panel editor - creates a new document and loads the ScreenSurface
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            DesignerNodeProperties.SetModelElement(this, ScreenSurface);
            DataContext = ScreenSurface;
            InitializeScreenSurfaceCanvas();
        }

        private void UninitializeScreenSurfaceCanvas()
        {
            var screenSurfaceCanvas = ScreenSurfaceCanvas;
            if (screenSurfaceCanvas != null)
            {
                DesignerNodeProperties.SetModelElement(screenSurfaceCanvas, null);
            }
            // This clears the grid field, so a second teardown would fail on this line. OnCleanup
            // prevents that by checking ScreenSurfaceCanvas first.
            _editScreenSurfaceGrid.DataContext = null;
            _editScreenSurfaceGrid.Content = null;
            DesignerNodeProperties.SetModelElement(_editScreenSurfaceGrid, null);
            ViewModelBase.SetViewModel(_editScreenSurfaceGrid, null);
            _editScreenSurfaceGrid = null;
            ScreenSurfaceCanvas = null;
        }

        /// <summary>
        /// Makes the designer have focus.
        /// </summary>
        /// <param name="e">event data</param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            Designer?.Focus();
        }

        private void InitializeScreenSurfaceCanvas()
        {
            // The view model is always looked up or created, because the code further down needs
            // it even when a visual already exists.
            var screenSurfaceCanvas = Designer.ViewModel.TryGetVisualForModel(ScreenSurface).Visual as ScreenSurfaceCanvas;

            var uiViewModel =
                    (IUIViewModel)Designer.ViewModel.FindOrCreateViewModelForModel(null, ScreenSurface);
            // Creating an unparented cluster with children in the cluster ends up creating the children UI visual without the wrapper.
            // So just ensure that the visual is completely created here so we will get the wrapper.
            if (screenSurfaceCanvas == null)
            {
                UIViewModelHelpers.EnsureViewCreated(uiViewModel);
                screenSurfaceCanvas =
                    (ScreenSurfaceCanvas)uiViewModel.Entry.ProxiedElement;
            }
            // Clipping is turned off so the canvas can draw past its own bounds.
            screenSurfaceCanvas.ClipToBounds = false;
            ScreenSurfaceCanvas = screenSurfaceCanvas;
            OnPropertyChanged("ScreenSurfaceCanvas");
            _editScreenSurfaceGrid.DataContext = ScreenSurface;
            _editScreenSurfaceGrid.Content = screenSurfaceCanvas;
            DesignerNodeProperties.SetModelElement(screenSurfaceCanvas, ScreenSurface);
            DesignerNodeProperties.SetModelElement(_editScreenSurfaceGrid, ScreenSurface);
            screenSurfaceCanvas.InitializeGridAlignment();
            ViewModelBase.SetViewModel(_editScreenSurfaceGrid, uiViewModel);
            // The designer is told about the surface visual only after the canvas, the grid and
            // the model links are all in place. Zoom is enabled last, once the surface exists.
            Designer.RaiseEvent(new ModelVisualAddedEventArgs(Designer, uiViewModel, ScreenSurface));
            ZoomEnabled = true;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// A propertyChanged event is fired whenever the property is modified
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Helper call to fire an event when the propertyChanged fires
        /// </summary>
        /// <param name="propertyName">Name of the property that changed</param>
        protected void OnPropertyChanged(String propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion // PropertyChanged
        /// <summary>
        /// Returns a platform dispatcher timer and stores it locally. On cleanup we dispose of all timers.
        /// </summary>
        public PlatformDispatcherTimer CreatePlatformDispatcherTimer(TimeSpan interval, PlatformDispatcher dispatcher, PlatformDispatcherPriority priority,
            EventHandler callback)
        {
            var tempTimer = new PlatformDispatcherTimer(interval, dispatcher, priority, callback);
            _timers.Add(tempTimer);
            return tempTimer;
        }

        /// <inheritdoc />
        public virtual void OnImportsSatisfied()
        {
        }

        /// <inheritdoc />
        public override IProvideCommandContent GetStaticCommandContentProvider(string contentType)
        {
            // The same shared provider is returned for every content type.
            return ScreenSurfaceMixedSelectionCommandContent.Instance;
        }

        #region ISupportControlEditing

        /// <summary>
        /// Displays the hosted editor.
        /// </summary>
        /// <param name="controlEditor">Control host (frameworkelement).</param>
        public void ShowControlEditor(IHostedDocumentEditor controlEditor)
        {
            PlatformShowHostedEditor(controlEditor);
        }

        /// <summary>
        /// Closes the hosted editor.
        /// </summary>
        public void CloseControlEditor()
        {
            PlatformCloseHostedEditor();
        }
        
        /// <summary>
        /// Gets the scrolling offsets of the designer.
        /// </summary>
        public void GetScrollingOffsets(out double horizontalOffset, out double verticalOffset)
        {
            horizontalOffset = 0;
            verticalOffset = 0;
            // If the designer has no scroll viewer, both offsets stay 0.
            if (Designer.ScrollViewer != null)
            {
                horizontalOffset = Designer.ScrollViewer.HorizontalOffset;
                verticalOffset = Designer.ScrollViewer.VerticalOffset;
            }
        }
        #endregion

        /// <inheritdoc />
        public override bool TryGetCommandWeight(ICommandEx command, out double weight)
        {
            if (command.UniqueId != null &&
                command.UniqueId.Equals(TypeDefinitionCommands.TypeDefinitionGroupCommand.UniqueId))
            {
                // A weight of 0.99 puts the type definition group after all other command groups.
                weight = 0.99; // last
                return true;
            }
            return base.TryGetCommandWeight(command, out weight);
        }

        private void PlatformShowHostedEditor(IHostedDocumentEditor hostedDocumentEditor)
        {
            var scrolling = false;
            _hostedDocumentEditor = hostedDocumentEditor;
            // The nested editor is added to the grid before its zoom is set and the grid is shown,
            // so it shows up at the outer zoom. Each call adds a scroll handler to the outer
            // scroll viewer, which is removed when the nested editor closes.
            _hostedEditorGrid.Children.Add((FrameworkElement)hostedDocumentEditor.Editor);
            _hostedDocumentEditor.EditControl.WindowZoom = WindowZoom;
            _hostedEditorGrid.Visibility = Visibility.Visible;
            // The nested designer's scroll viewer only exists once the nested editor has loaded,
            // so its handler is attached in the Loaded event.
            hostedDocumentEditor.Editor.AsFrameworkElement.Loaded += (sender, args) =>
            {
                hostedDocumentEditor.EditControl.Designer.ScrollViewer.ScrollChanged += (scroller, e) =>
                {
                    // The shared flag stops the two scroll viewers from echoing each other's
                    // ScrollChanged events back and forth. Without it, each programmatic scroll
                    // would start the other handler again.
                    if (!scrolling)
                    {
                        scrolling = true;
                        Designer.ScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
                        Designer.ScrollViewer.ScrollToVerticalOffset(e.VerticalOffset);
                        scrolling = false;
                    }
                };
            };
            // Scroll overflow into panel container.
            _hostedScrollChangedHandler = (sender, args) =>
            {
                if (!scrolling && hostedDocumentEditor.EditControl != null && hostedDocumentEditor.EditControl.Designer != null && hostedDocumentEditor.EditControl.Designer.ScrollViewer != null)
                {
                    scrolling = true;
                    hostedDocumentEditor.EditControl.Designer.ScrollViewer.ScrollToHorizontalOffset(
                        args.HorizontalOffset);
                    hostedDocumentEditor.EditControl.Designer.ScrollViewer.ScrollToVerticalOffset(
                        args.VerticalOffset);
                    scrolling = false;
                }
            };
            Designer.ScrollViewer.ScrollChanged += _hostedScrollChangedHandler;

            // While the nested editor is open, both rulers follow the first editor of the hosted
            // document instead of this control.
            var editController = _hostedDocumentEditor.Document.Editors.FirstOrDefault();
            _horizontalRuler.EditControl = editController;
            _verticalRuler.EditControl = editController;
        }

        private void PlatformCloseHostedEditor()
        {
            // Close is called only when a nested editor is open. The grid is cleared and hidden
            // either way, so a second call does nothing harmful.
            if (_hostedDocumentEditor != null)
            {
                _hostedDocumentEditor.Close();
                _hostedDocumentEditor = null;
            }
            _designer.ScrollViewer.ScrollChanged -= _hostedScrollChangedHandler;
            _hostedScrollChangedHandler = null;
            _hostedEditorGrid.Children.Clear();
            _hostedEditorGrid.Visibility = Visibility.Collapsed;
            // Closing hands the rulers back to this control and reactivates the outer designer.
            // Command content is refreshed so the toolbar stops showing the nested editor's
            // commands.
            _horizontalRuler.EditControl = this;
            _verticalRuler.EditControl = this;
            _designer.Activate();
            DocumentEditSite.GetEditSite(this).RefreshCommandContent();
        }

        /// <inheritdoc />
        protected override void OnWindowZoomChanged()
        {
            base.OnWindowZoomChanged();

            if (_hostedDocumentEditor != null && _hostedDocumentEditor.EditControl != null)
            {
                _hostedDocumentEditor.EditControl.WindowZoom = WindowZoom;
            }
        }

        /// <summary>
        /// See base type.
        /// </summary>
        public override bool CanExecuteCommand(ICommandEx command, object sender, object commandParameter, DocumentEditSite editSite, ref bool handled)
        {
            if (CommandHelpers.AreEqual(command, ConfigurationBasedSoftwareControlIndicatorCommands.SetIndicatorToControlCommand))
            {
                // Check writability of channels when making indicators remote
                var systemReflector = SystemReflectionExtensions.ActiveSystemReflector(Host);
                // Writability is checked only when a system configuration exists. Otherwise the
                // command falls through to the base class check.
                if ((systemReflector?.SystemConfigurationExists ?? false))
                {
                    // If the parameter has no selection, this is null; ToSafeEnumerable below is
                    // used so that case gives an empty loop.
                    var selectedElements = commandParameter.QueryService<SelectionCommandParameter>().FirstOrDefault()
                        ?.SelectedItems
                        .Select(vm => vm.Model)
                        .OfType<Element>();
                    foreach (var selectedElement in selectedElements.ToSafeEnumerable().Select(GetChannelBoundModelForDirectionality))
                    {
                        // A single bound channel that is not writable disables the command for the
                        // whole selection. Handled is set so the base class cannot enable it
                        // again.
                        if (ChannelUtilities.GetBoundChannels(selectedElement).Any(channel => !systemReflector.IsWritable(channel)))
                        {
                            handled = true;
                            return false;
                        }
                    }
                }
            }
            // These two latch actions are hidden from this editor in every case, whatever the base
            // class decides.
            if (CommandHelpers.AreEqual(command, BooleanControlCommands.MechanicalActionLatchWhenPressedCommand) ||
                CommandHelpers.AreEqual(command, BooleanControlCommands.MechanicalActionLatchWhenReleasedCommand))
            {
                commandParameter.SetVisibility(false);
            }
            return base.CanExecuteCommand(command, sender, commandParameter, editSite, ref handled);
        }

        /// <summary>
        /// Array items carry no channel binding of their own. The check goes to the owning array,
        /// which holds the one binding for all its indices.
        /// </summary>
        private static Element GetChannelBoundModelForDirectionality(Element element)
        {
            if (IsArrayElement(element))
            {
                // Bubble channel bindings up to base array element
                // This is because we can only have one channel bound per array, so the individual indices don't have ChannelBindingExtension
                return element.Owner;
            }
            return element;
        }

        private static bool IsArrayElement(Element element)
        {
            return element.Owner is IArrayModel;
        }
    }
}
