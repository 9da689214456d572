using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NationalInstruments.Controls;
using NationalInstruments.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Composition;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Shell;
using NationalInstruments.Controls.Shell;
using NationalInstruments.UsageDataLogging;
using NationalInstruments.Hmi.Core.Controls.Mapping;
using NationalInstruments.PanelCommon.Design;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Implements a base class for composite tools for graphs viewmodels.
    /// </summary>
    public abstract class CompositeGraphToolsViewModelBase : ScreenSurfaceCanvasViewModel
    {
        #region Fields

        /// <summary>
        /// used to store the popup opened when the mapping button is clicked
        /// </summary>
        private PopupControl _popupControl;
        #endregion

        #region Usage Data Loggers
        /// <summary>
        /// Used for logging how often the Hold button is being used by the user.
        /// </summary>
        private sealed class HoldUsageData : IUsageDataObject
        {
            private readonly HmiGraphModel _graphModel;

            /// <summary>
            /// Constructs a new HoldUsageData instance with the specific graph model
            /// identifying the currenct state of hold.
            /// </summary>
            /// <param name="graphModel">The graph model.</param>
            public HoldUsageData(HmiGraphModel graphModel)
            {
                _graphModel = graphModel;
            }

            /// <summary>
            /// Gets the data to log for usage.
            /// </summary>
            public string UsageData
            {
                get
                {
                    // Read when the command logs usage, before hold toggles, so a current hold is
                    // logged as "Resuming".
                    if (_graphModel.HoldingData)
                    {
                        return "Resuming";
                    }
                    return "Holding";
                }
            }
        }
        #endregion

        #region Public Abstract Methods
        /// <summary>
        /// Opens a popup for the user to select the mapping of a particular attribute in the waveform chart or XY graph geometry to a particular channel.
        /// </summary>
        /// <remarks>
        /// The function shows proper popup depending on the chart mode.
        /// </remarks>
        public abstract void ShowChannelSelectionPopup();
        #endregion

        #region Protected Abstract Methods

        /// <summary>
        /// When implemented in a derived class, initializes the mapping button view models.
        /// </summary>
        /// <param name="designerViewModel">The designer view model.</param>
        /// <param name="graphViewModel">The graph view mode.</param>
        protected abstract void InitializeMappingButtonViewModels(DesignerEditControlViewModel designerViewModel, HmiGraphViewModel graphViewModel);

        /// <summary>
        /// When implemented in a derived class, sets the button commands for mapping buttons.
        /// </summary>
        protected abstract void SetMappingButtonCommands();
        #endregion

        #region Internal Properties

        internal bool PopupOpen => _popupControl != null;
        #endregion

        #region Private Properties
        private CompositeGraphToolsModelBase ToolsModel => (CompositeGraphToolsModelBase)Model;

        private Canvas Canvas => ProxiedElement as Canvas;

        private HmiGraphModel GraphModel => ToolsModel.Leader as HmiGraphModel;

        /// <summary>
        /// Can be null when the leader is not an HmiGraphModel or no view model matches.
        /// </summary>
        private HmiGraphViewModel GraphViewModel => EditControl.FindOrCreateViewModelForModel(null, GraphModel) as HmiGraphViewModel;
        #endregion

        #region Protected Methods
        /// <summary>
        /// Shows the channel selection popup.
        /// </summary>
        /// <param name="mappingButton">The mapping button.</param>
        /// <param name="mappingControl">The mapping control.</param>
        /// <param name="onClose">on close </param>
        protected void ShowChannelSelectionPopup(BooleanButton mappingButton, IMappingControl mappingControl, Action onClose = null)
        {
            // Returns silently for missing inputs or when a popup is already open, so there is at
            // most one popup at a time.
            if (mappingButton == null || mappingControl == null || _popupControl != null)
            {
                return;
            }

            var mappingView = (UIElement)mappingControl.Visual;

            // Highlight the mapping button as the popup is open.
            mappingButton.Value = true;

            // Setup the popup
            _popupControl = new PopupControl
            {
                StaysOpen = false
            };

            // Declared before it is assigned so the lambda can unsubscribe itself.
            EventHandler onPopupClosed = null;
            onPopupClosed = (sender, e) =>
            {
                mappingButton.Value = false;
                _popupControl.Closed -= onPopupClosed;
                mappingControl.CleanupEvents();
                // Clearing the field on close lets a new popup open later; onClose runs after this
                // cleanup.
                _popupControl = null;
                onClose?.Invoke();
            };
            _popupControl.Closed += onPopupClosed;
            _popupControl.ShowPopup(mappingView, mappingButton, Placement.TopLeftToBottomRightOfTarget);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets a bool indicating whether this instance is alignable.
        /// </summary>
        public override bool Alignable => false;

        /// <summary>
        /// Gets a value indicating whether this instance's model can be copied.
        /// </summary>
        public override bool CanCopy => true;

        /// <summary>
        /// Gets a value indicating whether this instance is resizable.
        /// </summary>
        public override bool Resizable => false;

        /// <summary>
        /// Gets a value indicating whether this instance is snappable to.
        /// </summary>
        public override bool SnapTo => false;

        /// <summary>
        /// Gets a value indicating whether this instance's model can be reparented.
        /// </summary>
        public override bool Reparentable => false;

        /// <summary>
        /// Retrieves a boolean indicating whether the specified element is selectable.
        /// </summary>
        /// <param name="source">Element to test.</param>
        /// <returns>true if selectable; false otherwise.</returns>
        public override bool IsSelectable(PlatformVisual source)
        {
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether this instance's model can be moved.
        /// </summary>
        public override bool Moveable => false;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeGraphToolsViewModelBase"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        protected CompositeGraphToolsViewModelBase(CompositeGraphToolsModelBase model) : base(model)
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <returns>The view representing this ViewModel.</returns>
        public override object CreateView()
        {
            Canvas view = new Canvas();
            view.Children.Add(new Border
            {
                Visibility = Visibility.Visible,
                BorderBrush = new SolidColorBrush(SMColors.GrayLight),
                BorderThickness = new Thickness(1.0),
                Width = Width,
                Height = Height
            });

            // Separators are drawn at fixed x offsets of 32 and 153; AddSeparator skips any offset
            // that is not inside the current Width.
            AddSeparator(view, 32.0);
            AddSeparator(view, 153.0);
            // A weak handler, so the view does not keep this view model alive. Buttons are only
            // found once the canvas is loaded.
            WeakEventManager<Canvas, RoutedEventArgs>.AddHandler(view, "Loaded", ViewLoadedActions);
            return view;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Adds the separator.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="pixelsFromLeft">The pixels from left.</param>
        private void AddSeparator(Canvas view, double pixelsFromLeft)
        {
            if (Width > pixelsFromLeft)
            {
                view.Children.Add(new Border()
                {
                    Visibility = Visibility.Visible,
                    BorderBrush = new SolidColorBrush(SMColors.GrayLight),
                    Margin = new Thickness { Top = 3.0, Bottom = 3.0 },
                    BorderThickness = new Thickness { Right = 1.0 },
                    Width = pixelsFromLeft,
                    Height = Height - 2 * 3.0
                });
            }
        }

        private Graph GraphView()
        {
            return GraphViewModel?.ProxiedElement as Graph;
        }

        /// <summary>
        /// Add children to the list of associated children for this element.
        /// </summary>
        /// <param name="infos">The list of reparenting information for a model to parent to the container.</param>
        public override void AddChildren(IEnumerable<ReparentingInformation> infos)
        {
            // Children are parented only under composition reparenting; other styles ignore the
            // request.
            if (ReparentingStyle == ReparentingStyle.Composition)
            {
                DesignerSurfaceProperties.ParentInfosToElement(infos, Element);
            }
        }

        /// <summary>
        /// Performs actions after the view is loaded.
        /// </summary>
        private void ViewLoadedActions(object sender, RoutedEventArgs e)
        {
            DesignerEditControlViewModel designerViewModel = DesignerEditControl.GetDesigner(this);
            // A view that is not hosted in a designer gets no button wiring.
            if (designerViewModel == null)
            {
                return;
            }

            CompositeGraphToolsModelBase toolsModel = ToolsModel;

            InitializeButtonViewModel(designerViewModel, toolsModel.HoldButtonModel);
            InitializeButtonViewModel(designerViewModel, toolsModel.PanButtonModel);
            InitializeButtonViewModel(designerViewModel, toolsModel.ZoomHorizontalButtonModel);
            InitializeButtonViewModel(designerViewModel, toolsModel.ZoomVerticalButtonModel);
            InitializeButtonViewModel(designerViewModel, toolsModel.ResetButtonModel);
            // Runs after the standard buttons so derived classes see them already set up.
            InitializeMappingButtonViewModels(designerViewModel, GraphViewModel);

            ViewLoadedActionsHelper();
        }

        /// <summary>
        /// Initializes a given button control.
        /// </summary>
        /// <param name="designerViewModel">the designer view model</param>
        /// <param name="buttonModel">model which needs to be initialized.</param>
        private void InitializeButtonViewModel(DesignerEditControlViewModel designerViewModel, ComposableBooleanButtonModel buttonModel)
        {
            if (designerViewModel.TryGetViewModelForModel(buttonModel) is ComposableBooleanButtonViewModel buttonViewModel)
            {
                InitializeButtonViewModel(buttonViewModel);
            }
        }

        /// <summary>
        /// Initializes the button view model.
        /// </summary>
        /// <param name="buttonViewModel">The button view model.</param>
        protected void InitializeButtonViewModel(ComposableBooleanButtonViewModel buttonViewModel)
        {
            WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(buttonViewModel, "PropertyChanged", ChildViewModelPropertyChanged);
            // Tool buttons cannot be selected in the designer, and their values are driven by
            // commands rather than the model.
            buttonViewModel.Selectable = false;
            buttonViewModel.ViewValueReflectsToModel = false;
        }

        /// <summary>
        /// Helper function for ViewLoadedActions to initialize some variables.
        /// </summary>
        private void ViewLoadedActionsHelper()
        {
            // Commands are reapplied whenever a button raises "View", because a recreated platform
            // button loses its Command.
            SetButtonCommand(HoldButton, ExecuteHold, CanExecuteHold, new HoldUsageData(GraphModel));
            SetButtonCommand(PanButton, ExecutePan, CanExecuteIfPaused);
            SetButtonCommand(ZoomHorizontalButton, ExecuteZoomHorizontal, CanExecuteIfPaused);
            SetButtonCommand(ZoomVerticalButton, ExecuteZoomVertical, CanExecuteIfPaused);
            SetButtonCommand(ResetButton, ExecuteReset, CanExecuteReset);
            SetMappingButtonCommands();
        }

        /// <summary>
        /// Sets the button command.
        /// </summary>
        /// <param name="button">The button.</param>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        /// <param name="usageData">The usage data.</param>
        protected static void SetButtonCommand(BooleanButton button, ShellRelayCommand.ExecuteHandler execute, ShellRelayCommand.CanExecuteHandler canExecute = null, IUsageDataObject usageData = null)
        {
            if (button != null)
            {
                // For example, "PART_ZoomHorizontalButton" becomes the label "ZoomHorizontal".
                string label = button.Name.Replace("PART_", string.Empty).Replace("Button", string.Empty);
                // The usage object rides on CommandParameter so the command can log it when it
                // runs.
                button.CommandParameter = usageData;
                button.Command = new ShellRelayCommand(execute, canExecute) { LabelTitle = label };
            }
        }

        private void ChildViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only view recreation matters here; other property changes are ignored.
            if (e.PropertyName == "View")
            {
                ViewLoadedActionsHelper();
            }
        }

        internal BooleanButton HoldButton
        {
            get { return FindButtonByName("PART_HoldButton"); }
        }

        internal BooleanButton PanButton
        {
            get { return FindButtonByName("PART_PanButton"); }
        }

        internal BooleanButton ZoomHorizontalButton
        {
            get { return FindButtonByName("PART_ZoomHorizontalButton"); }
        }

        internal BooleanButton ZoomVerticalButton
        {
            get { return FindButtonByName("PART_ZoomVerticalButton"); }
        }

        internal BooleanButton ResetButton
        {
            get { return FindButtonByName("PART_ResetButton"); }
        }

        /// <summary>
        /// Finds the button based on its name.
        /// </summary>
        /// <param name="name">the name of the button.</param>
        /// <returns>the boolean button.</returns>
        protected BooleanButton FindButtonByName(string name)
        {
            Canvas view = Canvas;
            if (view == null)
            {
                return null;
            }

            // Returns null until the canvas exists or when no button has that name.
            return view.FindVisualChild<BooleanButton>(c => c.Name == name);
        }
        #endregion

        /// <summary>
        /// When overridden in a derived class, the foreground base view uri of the element.
        /// </summary>
        protected override NationalInstruments.SourceModel.ResourceUri ForegroundUri => new ResourceUri(typeof(NationalInstruments.Controls.SourceModel.GraphToolsModel), "Resources/FrontPanel/NeutralGraphTools");

        /// <summary>
        /// Adds a default configuration panel header viz to the command presentation context.
        /// This should be called from the CreateCommandContent of derived value.
        /// </summary>
        /// <param name="context"> The command presentation context. </param>
        public override void AddConfigurationPanelHeaderContent(ICommandPresentationContext context)
        {
            context.AddConfigurationHeaderContent(
                iconCommand: IconCommand,
                titleCommand: PanelCommonCommands.HeaderTypeNameCommand);
        }

        /// <summary>
        /// Creates the command content for this view model.
        /// </summary>
        /// <param name="context"> The command presentation context. </param>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            using (context.AddConfigurationPaneHeaderContent())
            {
                AddConfigurationPanelHeaderContent(context);
            }
        }

        #region CommandingElement overrides

        /// <summary>
        /// Handle changes to the underlying model.
        /// </summary>
        /// <param name="modelElement">The model that was modified.</param>
        /// <param name="propertyName">The name of the property that was modified.</param>
        /// <param name="transactionItem">The transaction item that can be used.</param>
        public override void ModelPropertyChanged(Element modelElement,
            string propertyName, TransactionItem transactionItem)
        {
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);
            if (propertyName == "CompositeGraphToolsEnabled")
            {
                // Toggling the tools resets the graph's default interaction to match the current
                // hold state.
                ResetGraphInteraction();
            }
        }

        /// <summary>
        /// Resets the graph interaction.
        /// </summary>
        private void ResetGraphInteraction()
        {
            var graphView = GraphView();
            if (graphView == null)
            {
                return;
            }

            // While data is held, horizontal zoom becomes the default; while live, interaction is
            // turned off.
            graphView.DefaultInteraction = GraphModel.HoldingData ? GraphInteraction.ZoomHorizontal : GraphInteraction.None;
        }

        /// <summary>
        /// Updates the state of the mapping button.
        /// </summary>
        /// <param name="mappingButtonModels">The mapping button models to update.</param>
        protected void UpdateMappingButtonEnabled(params ComposableBooleanButtonModel[] mappingButtonModels)
        {
            // At least one button is required because the first button's transaction manager is
            // used for all of them.
            Log.Assert(1847161929u,
                mappingButtonModels.Length > 0,
                "UpdateMappingButtonEnabled requires at least one mapping button.");

            using (var transaction = mappingButtonModels[0].TransactionManager.BeginTransaction("Updating mapping button state",
                        TransactionPurpose.FastPersistent))
            {
                foreach (var mappingButtonModel in mappingButtonModels)
                {
                    // Every button gets the same enabled state from the tools model.
                    mappingButtonModel.Enabled = ToolsModel.MappingButtonEnabled;
                }

                transaction.CommitAndDiscardUnsafely();
            }
        }

        /// <summary>
        /// Determines whether executing Hold Command as part of ComposableCommand execution is possible.
        /// </summary>
        /// <param name="parameter"> A command parameter object. </param>
        /// <param name="host"> A composition host. </param>
        /// <param name="site">  The active document associated with the command. </param>
        /// <returns> True if enabled, false if disabled. </returns>
        internal bool CanExecuteHold(ICommandParameter parameter,
            ICompositionHost host, DocumentEditSite site)
        {
            return true;
        }

        /// <summary>
        /// Executes Hold Command as part of ComposableCommand Handler.
        /// </summary>
        /// <param name="parameter"> A command parameter. </param>
        /// <param name="host"> A composition host. </param>
        /// <param name="site"> The active document edit site associated with the command. </param>
        internal void ExecuteHold(ICommandParameter parameter,
            ICompositionHost host, DocumentEditSite site)
        {
            using (var transaction = ToolsModel.TransactionManager.BeginTransaction("Hold graph data",
                        TransactionPurpose.FastPersistent))
            {
                // Hold is a toggle; pan, zoom and reset are enabled only while the graph holds its
                // data.
                GraphModel.HoldingData = !GraphModel.HoldingData;
                transaction.CommitAndDiscardUnsafely();
            }
        }

        /// <summary>
        /// Determines whether executing command is possible.
        /// </summary>
        /// <param name="parameter"> A command parameter object. </param>
        /// <param name="host"> A composition host. </param>
        /// <param name="site">  The active document associated with the command. </param>
        /// <returns> True if enabled, false if disabled. </returns>
        internal bool CanExecuteIfPaused(ICommandParameter parameter,
            ICompositionHost host, DocumentEditSite site)
        {
            return GraphModel.HoldingData;
        }

        /// <summary>
        /// Determines whether executing Reset Command as part of ComposableCommand execution is possible.
        /// </summary>
        /// <param name="parameter"> A command parameter object. </param>
        /// <param name="host"> A composition host. </param>
        /// <param name="site">  The active document associated with the command. </param>
        /// <returns> True if enabled, false if disabled. </returns>
        internal bool CanExecuteReset(ICommandParameter parameter,
            ICompositionHost host, DocumentEditSite site)
        {
            // Reset also needs the graph model to report CanReset.
            return GraphModel.HoldingData && GraphModel.CanReset;
        }

        /// <summary>
        /// Executes Reset Command as part of ComposableCommand Handler.
        /// </summary>
        /// <param name="parameter"> A command parameter. </param>
        /// <param name="host"> A composition host. </param>
        /// <param name="site"> The active document edit site associated with the command. </param>
        internal void ExecuteReset(ICommandParameter parameter,
            ICompositionHost host, DocumentEditSite site)
        {
            GraphViewModel?.ResetRange();
        }

        /// <summary>
        /// Executes Zoom Horizontal Command as part of ComposableCommand Handler.
        /// </summary>
        /// <param name="parameter"> A command parameter. </param>
        /// <param name="host"> A composition host. </param>
        /// <param name="site"> The active document edit site associated with the command. </param>
        internal void ExecuteZoomHorizontal(ICommandParameter parameter,
            ICompositionHost host, DocumentEditSite site)
        {
            // The model selection is changed in its own transaction, and then the views are set
            // directly, because the buttons do not push values back to the model.
            SelectButtonDeselectOthers(ToolsModel.ZoomHorizontalButtonModel);
            ZoomHorizontalButton.Value = true;
            PanButton.Value = false;
            ZoomVerticalButton.Value = false;
            // Assumes the graph view exists; a null here throws, unlike in ResetGraphInteraction.
            GraphView().DefaultInteraction = GraphInteraction.ZoomHorizontal;
        }

        /// <summary>
        /// Executes Zoom Vertical Command as part of ComposableCommand Handler.
        /// </summary>
        /// <param name="parameter"> A command parameter. </param>
        /// <param name="host"> A composition host. </param>
        /// <param name="site"> The active document edit site associated with the command. </param>
        internal void ExecuteZoomVertical(ICommandParameter parameter,
            ICompositionHost host, DocumentEditSite site)
        {
            SelectButtonDeselectOthers(ToolsModel.ZoomVerticalButtonModel);
            ZoomVerticalButton.Value = true;
            PanButton.Value = false;
            ZoomHorizontalButton.Value = false;
            GraphView().DefaultInteraction = GraphInteraction.ZoomVertical;
        }

        /// <summary>
        /// Executes Pan Command as part of ComposableCommand Handler.
        /// </summary>
        /// <param name="parameter"> A command parameter. </param>
        /// <param name="host"> A composition host. </param>
        /// <param name="site"> The active document edit site associated with the command. </param>
        internal void ExecutePan(ICommandParameter parameter,
            ICompositionHost host, DocumentEditSite site)
        {
            SelectButtonDeselectOthers(ToolsModel.PanButtonModel);
            PanButton.Value = true;
            ZoomVerticalButton.Value = false;
            ZoomHorizontalButton.Value = false;
            GraphView().DefaultInteraction = GraphInteraction.Pan;
        }

        /// <summary>
        /// Executes the mapping.
        /// </summary>
        /// <param name="mappingButton">The mapping button.</param>
        /// <param name="mappingControl">The mapping control.</param>
        protected void ExecuteMapping(BooleanButton mappingButton, IMappingControl mappingControl)
        {
            ShowChannelSelectionPopup(mappingButton, mappingControl);
        }

        /// <summary>
        /// Selects the button and deselects other buttons part of the visual tree.
        /// </summary>
        /// <param name="button">The button.</param>
        private void SelectButtonDeselectOthers(ComposableBooleanButtonModel button)
        {
            using (var transaction = ToolsModel.TransactionManager.BeginTransaction("select button",
                        TransactionPurpose.FastPersistent))
            {
                ToolsModel.SelectButtonDeselectOthers(button);
                transaction.CommitAndDiscardUnsafely();
            }
        }
        #endregion
    }
}
