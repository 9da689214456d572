namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using NationalInstruments.CBSCommon;
    using NationalInstruments.CBSCommon.Controls.Factories;
    using NationalInstruments.Controls;
    using NationalInstruments.Controls.Design;
    using NationalInstruments.Controls.Internal;
    using NationalInstruments.Controls.Primitives;
    using NationalInstruments.Controls.Rendering;
    using NationalInstruments.Controls.SourceModel;
    using NationalInstruments.Core;
    using NationalInstruments.DataTypes;
    using NationalInstruments.Design;
    using NationalInstruments.Hmi.Core.Commands;
    using NationalInstruments.Hmi.Core.Controls.Mapping;
    using NationalInstruments.Hmi.Core.Controls.Models;
    using NationalInstruments.Hmi.Core.Controls.Tools;
    using NationalInstruments.Hmi.Core.Screen;
    using NationalInstruments.Hmi.Core.SystemReflection;
    using NationalInstruments.PanelCommon.Design;
    using NationalInstruments.Restricted;
    using NationalInstruments.Shell;
    using NationalInstruments.SourceModel;
    using DesignerSelectionMode = NationalInstruments.Shell.DesignerSelectionMode;
    using Graph = NationalInstruments.Controls.Graph;

    /// <devdoc>
    ///   <para>
    ///   ViewModel of a graph with fast update
    ///   </para>
    /// </devdoc>
    public abstract partial class HmiGraphViewModel
        : CartesianGraphViewModel,
          IDesignerParentAdornerProvider,
          IControlContextMenuHelper,
          ISourceModelDataSink
    {
        /// <summary>
        /// Graph interaction used when the user is actually interracting with
        /// a plot. The graph does not have built-in graph interaction that
        /// accomplishes this, and we don't want to use the default HMI graph
        /// interactions.
        /// </summary>
        internal sealed class SelectPlotGraphInteraction : GraphInteraction
        {
            /// <inheritdoc />
            public override System.Windows.Input.Cursor Cursor
            {
                get { return Cursors.Arrow; }
            }

            /// <inheritdoc />
            public override GraphInteractionTriggers Triggers
            {
                get { return GraphInteractionTriggers.None; }
            }

            /// <inheritdoc />
            public override bool AcceptsModifier(ModifierKeys modifiers)
            {
                return false;
            }

            /// <inheritdoc />
            public override void Execute(IInteractiveGraph graph, GraphInteractionArgs args)
            {
            }

            /// <summary>
            /// Select plot graph interaction singleton.
            /// </summary>
            public static readonly SelectPlotGraphInteraction Instance = new SelectPlotGraphInteraction();
        }

        /// <summary>
        /// Provides colors for deselected plots
        /// </summary>
        internal static readonly Color DeselectedColor = Color.FromRgb(222, 224, 231);

        internal static readonly Brush DeselectedBrush = new SMSolidColorBrush(DeselectedColor).ToBrush();

        private readonly CondensingActionCollator _collator;

        internal sealed class MouseMoveAction : ICondensableAction
        {
            private readonly Point _mouseScreenPositionRelativeToGraph;
            private readonly HmiGraphViewModel _graphViewModel;

            public MouseMoveAction(Point mouseScreenPositionRelativeToGraph, HmiGraphViewModel viewModel)
            {
                _mouseScreenPositionRelativeToGraph = mouseScreenPositionRelativeToGraph;
                _graphViewModel = viewModel;
            }

            /// <summary>
            /// Condensing keeps only the newest action, so queued mouse moves shrink down to the
            /// last position.
            /// </summary>
            public ICondensableAction Condense(ICondensableAction nextAction)
            {
                // We simply take the next action.
                return nextAction;
            }

            public async Task RunActionAsync()
            {
                IScheduledActivityManager scheduledActivityManager;
                // Host is read under the model read lock so the lookup is not interleaved with
                // model changes while the action runs later on.
                using (((Element)_graphViewModel.Model).AcquireModelReadLock())
                {
                    //Making sure Host is not null when MouseMoveAction/RunActionAsync happens
                    scheduledActivityManager = _graphViewModel.Host.GetSharedExportedValue<ScheduledActivityManager>();
                }

                // Hit testing touches the rendered graph, so it runs as a UI activity after the
                // collator delay.
                await scheduledActivityManager.RunUIActivityAsync(
                    AsyncTaskPriority.High,
                    "Check rendered plots",
                    () =>
                    {
                        var graph = _graphViewModel.ProxiedElement as Graph;
                        // The action can run after the view model has left the visual tree or lost
                        // its graph; then nothing is updated.
                        if (!_graphViewModel.IsAttachedToVisualTree || graph is null)
                        {
                            // Sometimes we'll process a MouseMoveAction once we're no longer attached to a graph.
                            // In such a situation, we should not move ahead.
                            return;
                        }

                        var nearestPlot = _graphViewModel.LookForRenderedPlot(graph, _mouseScreenPositionRelativeToGraph);
                        // No match gives null, which UpdatePlotSelections treats as clearing the
                        // hover and popup.
                        var nearestPlotViewModel = _graphViewModel.AllComponents.OfType<HmiGraphPlotViewModel>()
                            .FirstOrDefault(vm => vm.PlotElement.Equals(nearestPlot));

                        _graphViewModel.UpdatePlotSelections(nearestPlotViewModel);
                    });
            }
        }

        /// <summary>
        /// Custom factory for ErrorCheckBox so that we can ensure the VisualMargin
        /// property remains set.
        /// </summary>
        private sealed class MarginPreservingErrorCheckBoxFactory : ErrorCheckBoxFactory
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="MarginPreservingErrorCheckBoxFactory"/> class.
            /// </summary>
            public MarginPreservingErrorCheckBoxFactory()
                : base(new CheckBoxFactory(), errorStateActive: false)
            {
                IsForConfigurationPane = true;
            }

            /// <summary>
            /// Do not set the visual margin.
            /// </summary>
            /// <param name="element">The check box.</param>
            /// <param name="command">The command to which the check box will be bound.</param>
            protected override void SetVisualMargin(FrameworkElement element, ICommandEx command)
            {
            }
        }

        private const int PlotSelectionBuffer = 5;

        /// <summary>
        /// Gets the strategy to use for determining whether or not to show data in this plot.
        /// </summary>
        public abstract IGraphDataStrategy DataStrategy
        {
            get;
        }

        /// <summary>
        /// Helper method to assist plot command factories in creating contextual menu commands.
        /// </summary>
        /// <param name="context">The command context provided by the command factory.</param>
        public abstract void GraphPartsCommandContentHelper(ICommandPresentationContext context);

        /// <summary>
        /// Model information about the closest plot to the mouse position
        /// </summary>
        internal PlotPopupInfo NearestPlotPopupInfo { get; }

        private ObservableCollection<string> _channels;

        private IReadOnlySelectable _hoverSelection;

        private object _dataSource;

        private int _axisCount;

        /// <summary>
        /// The plots that are currently selected.
        /// </summary>
        protected internal readonly IList<Plot> SelectedPlots;

        private IDisplayDataStrategy _displayDataStrategy;

        private PlatformDispatcherTimer _popupUpdateTimer;

        internal IReadOnlySelectable HoverSelection
        {
            get
            {
                return _hoverSelection;
            }
            set
            {
                if (value != _hoverSelection)
                {
                    // The old hover is soft-deselected before the new one is soft-selected, so at
                    // most one plot shows the hover adorner.
                    _hoverSelection?.ReadOnlyDeselect();

                    _hoverSelection = value;

                    _hoverSelection?.ReadOnlySelect(DesignerSelectionMode.SoftSelect);
                }
            }
        }

        private Graph _graph;

        /// <inheritdoc/>
        protected override void InitializeView(GraphBase graph)
        {
            base.InitializeView(graph);

            if (Model.PlotHighlightingEnabled)
            {
                RegisterPlotAreaMouseEvents();
            }
        }

        /// <inheritdoc/>
        protected override void OnAddedToVisualTree()
        {
            base.OnAddedToVisualTree();
            // The flag is set before the popup is added, and cleared on removal before the popup
            // goes, so queued mouse actions can tell when the view is gone.
            IsAttachedToVisualTree = true;
            AddPlotPopupInfoToVisualTree();
        }

        /// <inheritdoc/>
        public override void PreRemovedFromVisualTree()
        {
            // Handlers are removed first so no mouse event reaches a popup that is being removed.
            UnregisterPlotAreaMouseEvents();
            IsAttachedToVisualTree = false;
            RemovePlotPopupInfoFromVisualTree();
            base.PreRemovedFromVisualTree();
        }

        /// <summary>
        /// Gets a value indicating whether this ViewModel is attached to the visual tree.
        /// </summary>
        public bool IsAttachedToVisualTree { get; private set; }

        private void RegisterPlotAreaMouseEvents()
        {
            // Removing first keeps handlers from being attached twice when highlighting is turned
            // on more than once.
            UnregisterPlotAreaMouseEvents();

            WeakEventManager<Graph, MouseEventArgs>.AddHandler(_graph, nameof(_graph.PlotAreaMouseMove), PlotAreaMouseMove);
            WeakEventManager<Graph, MouseEventArgs>.AddHandler(_graph, nameof(_graph.PlotAreaMouseLeave), PlotAreaMouseLeave);
            WeakEventManager<Graph, MouseEventArgs>.AddHandler(_graph, nameof(_graph.PlotAreaMouseEnter), PlotAreaMouseEnter);
        }

        private void UnregisterPlotAreaMouseEvents()
        {
            WeakEventManager<Graph, MouseEventArgs>.RemoveHandler(_graph, nameof(_graph.PlotAreaMouseMove), PlotAreaMouseMove);
            WeakEventManager<Graph, MouseEventArgs>.RemoveHandler(_graph, nameof(_graph.PlotAreaMouseLeave), PlotAreaMouseLeave);
            WeakEventManager<Graph, MouseEventArgs>.RemoveHandler(_graph, nameof(_graph.PlotAreaMouseEnter), PlotAreaMouseEnter);
        }

        private void PlotAreaMouseEnter(object sender, MouseEventArgs e)
        {
            MouseEnter(sender);
        }

        /// <summary>
        /// Meant to be subscribed to the PlotAreaMouseEnter event of a graph
        /// Deferring the creation of the plot array until now means that we only have to calculate the array when required
        /// </summary>
        /// <param name="sender">The Graph that sends this event</param>
        protected internal void MouseEnter(object sender)
        {
            // Starts the collator so delayed hit tests can run while the mouse is over the plot
            // area.
            _collator.Start();
            var graph = (Graph)sender;
            // While data is held the graph keeps its normal interaction, so the user can still
            // work with held data.
            if (!HoldingData)
            {
                // This new interaction is used to distinguish normal mouse interactions from
                // plot selection movements.
                graph.DefaultInteraction = SelectPlotGraphInteraction.Instance;
            }
        }

        private void PlotAreaMouseLeave(object sender, MouseEventArgs e)
        {
            MouseLeave(sender);
        }

        /// <summary>
        /// Meant to be subscribed to the PlotAreaMouseLeave event of a graph
        /// Deferring the creation of the plot array until now means that we only have to calculate the array when required
        /// </summary>
        /// <param name="sender">The Graph that sends this event</param>
        protected internal void MouseLeave(object sender)
        {
            // We manually stop the condensing action collator in this case because we know that we are in a "destructive" position in the UI.
            // When we remove the plot information content control we may not have a chance to run new UI events (including processing the
            // nearest point after the mouse finishes moving).  Therefore, we take away the option in this situation.
            _collator.Stop();

            StopPopupUpdateTimer();

            var plotViewModels = AllComponents.OfType<HmiGraphPlotViewModel>();
            var graph = (Graph)sender;
            // Make sure we're bound
            if (!plotViewModels.Any() || graph.DataSource is null)
            {
                return;
            }

            HoverSelection = null;
            NearestPlotPopupInfo.CollapsePlotPopupInfo();
        }

        private void StopPopupUpdateTimer()
        {
            if (_popupUpdateTimer != null)
            {
                _popupUpdateTimer.Dispose();
                _popupUpdateTimer = null;
            }
        }

        private void StartPopupUpdateTimer()
        {
            StopPopupUpdateTimer();
            // Once a plot is hovered its popup is rebuilt every second, so the shown info follows
            // live data.
            _popupUpdateTimer = new PlatformDispatcherTimer(TimeSpan.FromSeconds(1), UpdateNearestPlotPopupInfo);
            _popupUpdateTimer.Start();
        }

        private void UpdateNearestPlotPopupInfo(object sender, EventArgs e)
        {
            // The timer callback checks the hover again, because it may have changed since the
            // timer started.
            if (Model.PlotHighlightingEnabled && HoverSelection is HmiGraphPlotViewModel nearestPlotViewModel)
            {
                var plotInfo = BuildPlotInfo(nearestPlotViewModel);
                NearestPlotPopupInfo.UpdatePlotPopupInfo(plotInfo);
            }
        }

        private void PlotAreaMouseMove(object sender, MouseEventArgs e)
        {
            var graph = (Graph)sender;
            var mouseScreenPositionRelativeToPlotArea = graph.GetPlotAreaPosition(e);
            var mouseScreenPositionRelativeToGraph = e.GetPosition(graph);
            MouseMove(sender, mouseScreenPositionRelativeToPlotArea, mouseScreenPositionRelativeToGraph);
        }

        /// <summary>
        /// Meant to be called when the mouse moves over the plot area of a graph.
        /// Finds the plot nearest to the mouse and updates the plot selections.
        /// </summary>
        /// <param name="sender">The Graph that sends this event</param>
        /// <param name="mouseScreenPositionRelativeToPlotArea">The mouse position relative to the plot area.</param>
        /// <param name="mouseScreenPositionRelativeToGraph">The mouse position relative to the graph.</param>
        protected internal void MouseMove(object sender, Point mouseScreenPositionRelativeToPlotArea, Point mouseScreenPositionRelativeToGraph)
        {
            var graph = (Graph)sender;
            // Highlighting is skipped while any element holds mouse capture, such as during a
            // drag, or when the graph has no data bound.
            if (System.Windows.Input.Mouse.Captured != null || graph.DataSource is null || !Model.PlotAreaHighlightingEnabled)
                return;

            // Fast path: find the nearest plot value in the model.
            var nearestPlotViewModel = FindNearestPlotValue(_graph, mouseScreenPositionRelativeToPlotArea);

            if (nearestPlotViewModel is null)
            {
                // Stop all procedures to show popup immediately.
                StopPopupUpdateTimer();
                // Slow path: perform a direct hit test on the rendered plots.
                // Adding this action to the action collator means that we only do a direct hit test after the mouse has
                // stopped moving (within the condensing period of 300 milliseconds). This is done to preserve performance.
                _collator.AddAction(this, new MouseMoveAction(mouseScreenPositionRelativeToGraph, this));
                // Resetting restarts the 300 ms wait, so the hit test runs only once the mouse has
                // been still that long.
                _collator.Reset();
            }
            else
            {
                // A fast-path hit makes any pending slow lookup stale, so the collator is stopped
                // before it can override this result.
                _collator.Stop();
                UpdatePlotSelections(nearestPlotViewModel);
            }
        }

        /// <summary>
        /// Highlights the plots that are currently displayed, and rendered in the plot area.
        /// </summary>
        protected void HighlightPlots()
        {
            if (GraphElement?.Plots is null || SelectedPlots is null)
            {
                return;
            }

            var plotViewToHmiPlot = GetHmiPlots()
                .Select(GetPlotViewForModel)
                .Where(mv => mv.plotView is not null)
                .ToList();

            foreach ((var plotModel, var plotView) in plotViewToHmiPlot)
            {
                // An empty selection means nothing is dimmed; otherwise only the selected plots
                // keep their colour.
                bool selected = !SelectedPlots.Any() || SelectedPlots.Contains(plotView);
                // The cast needs the renderer to be a PlotRendererGroup; a null renderer leaves
                // the plot unchanged.
                var plotRenderers = ((PlotRendererGroup)plotView.Renderer)?.PlotRenderers;
                if (plotRenderers is null)
                {
                    continue;
                }

                SetPlotColor(plotModel, plotView, plotRenderers, selected);
            }
        }

        private (HmiGraphPlotModel plotModel, Plot plotView) GetPlotViewForModel(HmiGraphPlotModel plotModel, int index)
        {
            // If no plot view model exists yet, the view plot at the same index is used, so model
            // and view plot order are assumed to match.
            var plotView = GetGraphPlotViewModel(plotModel)?.PlotElement;
            if (plotView is null)
            {
                GraphElement.Plots.TryGetItem(index, out plotView);
            }

            return (plotModel, plotView);
        }

        /// <summary>
        /// Lists the brush properties recolored for each renderer type; the first entry is read to
        /// learn the current colour, and renderer types not listed are never recolored.
        /// </summary>
        private static readonly Dictionary<Type, DependencyProperty[]> _rendererBrushProperties =
          new Dictionary<Type, DependencyProperty[]>
          {
              [typeof(LinePlotRenderer)] =
                new DependencyProperty[] { LinePlotRenderer.StrokeProperty },
              [typeof(AreaPlotRenderer)] =
                new DependencyProperty[] { AreaPlotRenderer.FillProperty },
              [typeof(BarPlotRenderer)] =
                new DependencyProperty[] { BarPlotRenderer.FillProperty, BarPlotRenderer.StrokeProperty },
              [typeof(PointPlotRenderer)] =
                new DependencyProperty[] { PointPlotRenderer.FillProperty, PointPlotRenderer.StrokeProperty },
          };

        private static void SetPlotColor(
            HmiGraphPlotModel plotModel,
            Plot plotView,
            PlotRendererCollection plotRenderers,
            bool selected)
        {
            foreach (var plotRenderer in plotRenderers)
            {
                if (_rendererBrushProperties.TryGetValue(plotRenderer.GetType(), out var brushProperties))
                {
                    // The cast assumes the first listed property holds a SolidColorBrush; any
                    // other brush type makes it throw.
                    var rendererBrush = (SolidColorBrush)plotRenderer.GetValue(brushProperties[0]);
                    var brushToSet = TryGetUpdatedPlotBrush(plotModel, rendererBrush, selected);
                    if (brushToSet is null)
                    {
                        continue;
                    }

                    // Selected plots are raised above dimmed ones so the highlighted trace is not
                    // hidden.
                    plotView.ZIndex = selected ? 1 : 0;

                    foreach (var property in brushProperties)
                    {
                        plotRenderer.SetValue(property, brushToSet);
                    }
                }
            }
        }

        private static Brush TryGetUpdatedPlotBrush(HmiGraphPlotModel plotModel, SolidColorBrush brush, bool selected)
        {
            // Skipping plots that are already grey avoids setting the brush again on every
            // selection change.
            if (brush is null || PlotAlreadyDeselected(brush, selected))
            {
                return null;
            }

            if (!selected)
            {
                return DeselectedBrush;
            }

            // The colour comes from the model's renderer brush, which can be null; then the caller
            // leaves the renderer unchanged.
            var brushColor = plotModel.Renderer.GetRendererBrush()?.ToBrush();
            return brushColor;
        }

        private static bool PlotAlreadyDeselected(SolidColorBrush brush, bool selected)
        {
            return brush.Color.Equals(DeselectedColor) && !selected;
        }

        private IPlot LookForRenderedPlot(Graph graph, Point mouseScreenPositionRelativeToGraph)
        {
            // Rendered mode checks the pixels actually drawn instead of data values; this is the
            // slow path for plots the value search missed.
            graph.HitTestMode = PlotHitTestMode.Rendered;

            foreach (var pointInRange in GetPointsNearScreenPosition(mouseScreenPositionRelativeToGraph))
            {
                // Probe points from the cross pattern can fall outside the plot area, so those are
                // skipped before hit testing.
                if (!IsInsidePlotArea(graph, pointInRange))
                {
                    continue;
                }

                // GetPlotAt can throw IndexOutOfRangeException for some probe points; that point
                // is skipped and the search goes on.
                try
                {
                    var nearestPlot = graph.GetPlotAt(pointInRange);
                    if (nearestPlot is not null)
                    {
                        return nearestPlot;
                    }
                }
                catch (IndexOutOfRangeException)
                {
                }
            }
            return null;
        }

        internal bool IsInsidePlotArea(Graph graph, Point point)
        {
            // An empty size means the plot area is not laid out, so no point counts as inside.
            var plotAreaSize = graph.GetPlotAreaSize();
            if (plotAreaSize.IsEmpty)
            {
                return false;
            }

            var left = graph.PlotAreaMargin.Left;
            var top = graph.PlotAreaMargin.Top;
            // Turns the size into right and bottom edges measured from the graph origin, e.g. left
            // margin 40 and width 200 give an x range of 40 to 240.
            plotAreaSize.Width += left;
            plotAreaSize.Height += top;

            return (point.X >= left) && (point.X <= plotAreaSize.Width) &&
                   (point.Y >= top) && (point.Y <= plotAreaSize.Height);
        }

        /// <summary>
        /// Probes form a cross: the point itself, then for each distance 1 to PlotSelectionBuffer
        /// one step down, right, up and left, giving 1 + 4×5 = 21 points, nearest first.
        /// </summary>
        private static List<Point> GetPointsNearScreenPosition(Point screenPositionRelativeToGraph)
        {
            var points = new List<Point>() { screenPositionRelativeToGraph };

            var x = screenPositionRelativeToGraph.X;
            var y = screenPositionRelativeToGraph.Y;

            for (int i = 1; i <= PlotSelectionBuffer; i++)
            {
                points.Add(new Point(x, y + i));
                points.Add(new Point(x + i, y));
                points.Add(new Point(x, y - i));
                points.Add(new Point(x - i, y));
            }

            return points;
        }

        /// <summary>
        /// Updates the HoverSelection adorner, popup, and popup update timer
        /// </summary>
        /// <param name="nearestPlotViewModel">The plot closest to the current mouse position</param>
        protected internal void UpdatePlotSelections(HmiGraphPlotViewModel nearestPlotViewModel)
        {
            HoverSelection = nearestPlotViewModel;
            if (nearestPlotViewModel is null)
            {
                NearestPlotPopupInfo.CollapsePlotPopupInfo();
                StopPopupUpdateTimer();
                return;
            }

            var plotInfo = BuildPlotInfo(nearestPlotViewModel);
            // The popup and its refresh timer run only when plot highlighting is on; the hover
            // selection is set either way.
            if (Model.PlotHighlightingEnabled)
            {
                NearestPlotPopupInfo.UpdatePlotPopupInfo(plotInfo);
                StartPopupUpdateTimer();
            }
        }

        /// <summary>
        /// If overridden, builds the list of information about a plot to show on the hover popup.
        /// </summary>
        /// <param name="nearestPlotViewModel">The view model of the plot to be described.</param>
        protected virtual IList<string> BuildPlotInfo(HmiGraphPlotViewModel nearestPlotViewModel)
        {
            // By default, popup has no body content.
            return null;
        }

        private HmiGraphPlotViewModel FindNearestPlotValue(IQueryableGraph graph, Point mouseScreenPosition)
        {
            // The search runs in relative coordinates, and the hit is converted back to screen
            // pixels so the buffer check is in pixels.
            Point relativeMousePosition = graph.ScreenToRelative(mouseScreenPosition);
            GraphQueryArgs args = new GraphQueryArgs(PlotsToSearch.Any);
            PlotValue nearestPlotValue = graph.FindNearestValue(graph.GetDefaultPlot(), relativeMousePosition, args);
            if (nearestPlotValue is null)
            {
                return null;
            }

            // Make sure we're actually within the desired search buffer
            Point nearestPointScreenPosition = graph.RelativeToScreen(nearestPlotValue.GetRelativePosition());
            // Euclidean distance: with a buffer of 5, a value 3 px right and 4 px down is exactly
            // 5 away and still accepted.
            if (Point.Subtract(mouseScreenPosition, nearestPointScreenPosition).Length > PlotSelectionBuffer)
            {
                return null;
            }

            // The hard cast assumes every value from a Cartesian graph comes with a
            // CartesianPlotObserver.
            CartesianPlotObserver plotObserver = (CartesianPlotObserver)nearestPlotValue.PlotObserver;
            Plot nearestPlot = plotObserver.Plot;
            return AllComponents.OfType<HmiGraphPlotViewModel>().FirstOrDefault(vm => vm.PlotElement.Equals(nearestPlot));
        }

        /// <summary>
        /// Adds the plot information control to the graph, this needs to be done when the view model is
        /// added to the visual tree
        /// </summary>
        internal void AddPlotPopupInfoToVisualTree()
        {
            NearestPlotPopupInfo.AddToVisualTree(_graph);
        }

        private void RemovePlotPopupInfoFromVisualTree()
        {
            NearestPlotPopupInfo.RemoveFromVisualTree(_graph);
        }

        /// <summary>
        /// Gets a list of all allowed data types to map to this graph
        /// </summary>
        /// <remarks>
        /// Defaults to {DoubleAnalogWaveform, XY, and BooleanArray1D}
        /// </remarks>
        protected internal virtual IReadOnlyList<NIType> AllowedMappingDataTypes
        {
            get
            {
                return new ReadOnlyCollection<NIType>(new List<NIType>
                                                          {
                                                              NITypes.DoubleAnalogWaveform,
                                                              CustomTypes.XY,
                                                              NITypes.BooleanArray1D,
                                                          });
            }
        }

        /// <summary>
        /// Gets a list of every capability required of the client to support the Mapped Control type.
        /// </summary>
        protected internal IReadOnlyList<ICapability> RequiredCapabilities
        {
            get { return new[] { HmiCapabilities.Graph }; }
        }

        /// <summary>
        /// Gets the upper limit on Plot History Length that the graph can display. This is measured in seconds or 86400 seconds (24 hours) by default.
        /// </summary>
        public virtual double MaxVisibility
        {
            get
            {
                return 86400;
            }
        }

        /// <summary>
        /// Base constructor for HmiGraphViewModels. Initializes SelectedPlots and Channels.
        /// </summary>
        protected HmiGraphViewModel(Element model) : base(model)
        {
            NearestPlotPopupInfo = new PlotPopupInfo();

            _channels = new ObservableCollection<string>();
            SelectedPlots = new List<Plot>();
            _displayDataStrategy = new VisibleGraphDisplayDataStrategy();

            // This collator is used to manage asynchronous tasks that respond to the MouseMove event for this ViewModel.
            // This allows the ViewModel to do heavier checks for the nearest plot without worrying about consuming too much performance.
            _collator = new CondensingActionCollator(Host, 300);

            // Existing plots are observed and their channels listed in plot order, which
            // ComponentAdded and the rename handling rely on.
            using (AcquireReadLock())
            {
                foreach (var plot in Model.HmiPlots)
                {
                    plot.AddObserver(this);
                    _channels.Add(plot.Channel);
                }
            }

            // Connected is not passed on through ModelPropertyChanged, so a weak property-changed
            // handler forwards it.
            WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(Model, nameof(Model.PropertyChanged), GraphNonPersistedPropertyChanged);
        }

        internal void InitializeForTest(IDisplayDataStrategy displayDataStrategy)
        {
            _displayDataStrategy = displayDataStrategy;
            OnInitialized();
        }

        /// <inheritdoc/>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            InitializeDataStrategy();
            InitializePlotSelectionDelegates();
        }

        /// <summary>
        /// Initializes the data strategy for when and how often we should push data to a graph.
        /// </summary>
        protected internal virtual void InitializeDataStrategy() { }

        private void InitializePlotSelectionDelegates()
        {
            if (!Model.PlotHighlightingEnabled)
            {
                return;
            }

            foreach (var plot in GetHmiPlots())
            {
                var plotViewModel = GetGraphPlotViewModel(plot);
                if (plotViewModel is null)
                {
                    continue;
                }

                plotViewModel.PlotSelection += OnPlotSelected;
            }
        }

        private void GraphNonPersistedPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Model.Connected))
            {
                this.NotifyPropertyChanged(nameof(Connected));
            }
        }

        /// <summary>
        /// Gets a value indicating whether Plots are allowed to have multiple
        /// Channels per instance.
        /// </summary>
        public virtual bool IsMultiChannelSelection
        {
            get { return true; }
        }

        /// <summary>
        /// Indexes the first plot, so this needs the graph to have at least one plot.
        /// </summary>
        internal bool DefaultPlotActive => Model.HmiPlots[0].IsDefaultPlot;

        /// <summary>
        /// Public access to Model.HoldingData.
        /// </summary>
        public bool HoldingData => Model.HoldingData;

        /// <summary>
        /// Determines whether or not this graph should display its data.
        /// </summary>
        public bool DisplayData => _displayDataStrategy.ShouldDisplayData(Model, GraphElement);

        /// <summary>
        /// Acquires a read lock on the graph view model. Dispose of the returned disposable to release the lock.
        /// </summary>
        /// <remarks>If the model is already locked by the same thread, no operation is performed.</remarks>
        public IDisposable AcquireReadLock()
        {
            return Model.AcquireModelReadLock();
        }

        /// <summary>
        /// ViewModel of the channel string of an hmi plot.
        /// </summary>
        public ObservableCollection<string> Channels => _channels;

        /// <summary>
        /// This member is obsolete. Use <see cref="GetHmiPlots" /> method.
        /// </summary>
        [Obsolete("Use HmiGraphViewModel.GetHmiPlots() method.", true)]
        public IList<HmiGraphPlotModel> Plots => (IList<HmiGraphPlotModel>)GetHmiPlots();

        /// <summary>
        /// Gets the hmi plot models in this graph.
        /// </summary>
        public IReadOnlyList<HmiGraphPlotModel> GetHmiPlots()
        {
            using (Model.AcquireModelReadLock())
            {
                return Model.HmiPlots.ToList();
            }
        }

        /// <summary>
        /// Gets the hmi plot model at the specified index.
        /// </summary>
        /// <param name="index">The index of the hmi plot model to retrieve.</param>
        /// <returns>The hmi plot model at the specified index.</returns>
        public HmiGraphPlotModel GetHmiPlotAt(int index)
        {
            using (Model.AcquireModelReadLock())
            {
                return Model.HmiPlots[index];
            }
        }

        /// <summary>
        /// Gets the count of hmi plot models in the graph.
        /// </summary>
        /// <returns>The count of hmi plot models in this graph.</returns>
        public int GetHmiPlotCount()
        {
            using (Model.AcquireModelReadLock())
            {
                return Model.HmiPlots.Count;
            }
        }

        /// <summary>
        /// Find the first hmi plot matching the specified filter.
        /// </summary>
        /// <param name="predicate">The filter predicate.</param>
        /// <returns>The HmiPlotModel that matched the filter.</returns>
        /// <exception cref="InvalidOperationException">No HmiPlotModel matched the filter.</exception>
        public HmiGraphPlotModel GetFirstHmiPlot(Func<HmiGraphPlotModel, bool> predicate)
        {
            using (Model.AcquireModelReadLock())
            {
                return Model.HmiPlots.First(predicate);
            }
        }

        /// <summary>
        /// Returns the first HmiPlotModel the collection or null if the collection is empty.
        /// </summary>
        public HmiGraphPlotModel GetFirstHmiPlotOrDefault()
        {
            return GetFirstHmiPlotOrDefault(_ => true);
        }

        /// <summary>
        /// Returns the first HmiPlotModel the collection matched by the specified filter, or null if the collection is empty.
        /// </summary>
        public HmiGraphPlotModel GetFirstHmiPlotOrDefault(Func<HmiGraphPlotModel, bool> predicate)
        {
            using (Model.AcquireModelReadLock())
            {
                return Model.HmiPlots.FirstOrDefault(predicate);
            }
        }

        /// <summary>
        /// Gets the connection state of this graph.
        /// </summary>
        public bool Connected => Model.Connected;

        /// <summary>
        /// Report a message with the model message scope or create one if it doesn't exist.
        /// </summary>
        /// <remarks>If the message category name matches the message it will be reported in the appropriate category.</remarks>
        public void ReportMessage(Message messageToReport)
        {
            Host.GetSharedExportedValue<IScheduledActivityManager>().RunUIActivityAsync("Report messages", () =>
                {
                    var isUnique = Model.MessageScope.AllMessages.All(m => m.Message.FormattedText != messageToReport.FormattedText);
                    if (isUnique == false)
                    {
                        return;
                    }

                    messageToReport.ReportingElement = Model;
                    Model.ReportMessage(messageToReport);
                })
                .IgnoreAwait("ReportMessage");
        }

        /// <summary>
        /// Clears the MessageScope for the specified category.
        /// </summary>
        /// <param name="category">The category of messages to clear from the shared MessageScope.</param>
        public void ClearMessageCategory(string category)
        {
            Host.GetSharedExportedValue<IScheduledActivityManager>().RunUIActivityAsync("Clear messages", () =>
                {
                    Model.MessageScope.AllMessages.ClearBy(m => m.Category == category);
                })
                .IgnoreAwait("ClearMessageCategory");
        }

        /// <summary>
        /// Raised when data is dropped.
        /// </summary>
        public event EventHandler<EventArgs> DataDropped;

        /// <summary>
        /// Raises the DataDropped event.
        /// </summary>
        public virtual void OnDataDropped()
        {
            DataDropped?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets the Model of the ViewModel as an HmiGraphModel.
        /// </summary>
        public HmiGraphModel Model => (HmiGraphModel)base.Model;

        /// <inheritdoc />
        public Element GraphModelElement => Model;

        /// <summary>
        /// Gets and sets up the data that is bound to the view. The DataSource is set on the Graph by overriding CreateView and DataSourceChanged.
        /// </summary>
        public object DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                // Reference equality: setting the same object again does not reach the view.
                if (value == _dataSource)
                {
                    return;
                }

                _dataSource = value;
                UpdateViewDataSource();
            }
        }

        private void UpdateViewDataSource()
        {
            var graphBase = (GraphBase)ProxiedElement;
            // Before CreateView there is no graph; the value is kept and applied when the view is
            // created.
            if (graphBase != null)
            {
                graphBase.DataSource = DataSource;
            }
        }

        /// <inheritdoc />
        public override object CreateView()
        {
            // The graph is kept in _graph; mouse event registration and the popup both use it, so
            // CreateView has to run before them.
            var graph = (Graph)base.CreateView();
            _graph = graph;

            //Stops background processing for graph components of type SimpleBoundGraphCursor
            graph.SetValue(GraphConfiguration.UseBackgroundProcessingProperty, false);
            // Setting this off makes the graph map data without index data.
            graph.PreferIndexData = false;

            // Applies the margin the graph already wants before the listener starts, so the model
            // does not miss the starting value.
            UpdatePlotAreaMargin(graph.DesiredPlotAreaMargin);

            // From here on every change to the graph's desired margin is copied into the model.
            _desiredPlotAreaMarginListener = new DependencyPropertyListener(graph, Graph.DesiredPlotAreaMarginProperty);
            _desiredPlotAreaMarginListener.Changed += OnDesiredPlotAreaMarginChanged;

            //Stops updates from not happening when the graph is not visible. SWTS #424743.
            graph.SetValue(GraphConfiguration.ProcessUpdatesWhenUnloadedProperty, true);

            // The view may be created after DataSource was set, so the current value is pushed on
            // creation too; later changes go through UpdateViewDataSource.
            graph.DataSource = DataSource;
            return graph;
        }

        private void OnDesiredPlotAreaMarginChanged(object sender, DependencyPropertyListenerChangedEventArgs e)
        {
            UpdatePlotAreaMargin((Thickness)e.NewValue);
        }

        private DependencyPropertyListener _desiredPlotAreaMarginListener;

        private void UpdatePlotAreaMargin(Thickness newValue)
        {
            // Runs as its own top-level transaction because this is reached from view callbacks
            // (creation and margin changes) outside any user transaction.
            TransactionManager.TransactTopLevel("updating plot area margin", TransactionPurpose.FixCorruption, () => UpdatePlotAreaMarginCore(newValue));
        }

        private void UpdatePlotAreaMarginCore(Thickness newValue)
        {
            // The current implementation of the final bounds processing means that if the desired margin is anything other
            // than the visual margin the graph view model will react poorly, changing the model's PlotAreaMargin so that the
            // desired margin becomes the visual margin. The algorithms here do some pretty complicated stuff to make sure
            // the model plays nicely in quite a lot of edge cases.
            // For some extra fun, we need to actively ignore the value of the plot area margin until the moment the axes
            // are removed, because we frequently hit various deadlocks resulting from a hideous chain of messages and cached
            // dependency properties on the graph. The axis removed is just a convenient "safe point" to re-enable the mutation
            // of the margin.
            Model.PlotAreaMargin = WasAxisRemoved()
                ? SafeMax(newValue, new Thickness(0, (double)Model.PlotAreaMargin.Top, 0, 0))
                : SafeMax(newValue, (Thickness)Model.PlotAreaMargin);
        }

        private bool WasAxisRemoved()
        {
            // Side effect: each call records the current axis count, so a removal is reported once
            // and the next call compares against the new count.
            int oldCount = _axisCount;
            _axisCount = Model.Axes.Count;
            return _axisCount < oldCount;
        }

        private static Thickness SafeMax(Thickness a, Thickness b)
        {
            return new Thickness(SafeMax(a.Left, b.Left), SafeMax(a.Top, b.Top), SafeMax(a.Right, b.Right), SafeMax(a.Bottom, b.Bottom));
        }

        /// <summary>
        /// NaN means unset, so the other side wins; Math.Max alone would return NaN, e.g.
        /// SafeMax(NaN, 4) = 4 and SafeMax(3, 4) = 4.
        /// </summary>
        private static double SafeMax(double a, double b)
        {
            if (double.IsNaN(a))
            {
                return b;
            }

            if (double.IsNaN(b))
            {
                return a;
            }

            return Math.Max(a, b);
        }

        /// <summary>
        /// Base hook method for derived classes that do not support default zoom.
        /// </summary>
        protected override void OnPlotAreaMouseLeftButtonUp()
        {
            // Don't zoom.
        }

        /// <summary>
        /// Base hook method for derived classes that do not support default zoom.
        /// </summary>
        protected override void OnPlotAreaMouseLeftButtonDown()
        {
            // Don't zoom.
        }

        /// <summary>
        /// Gets the resource to use as the control's foreground.
        /// </summary>
        protected override ResourceUri ForegroundUri
        {
            get { return new ResourceUri(typeof(CartesianGraphViewModel), "Resources/FrontPanel/NeutralChart"); }
        }

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            // This MUST be first.  No really, configuration pane commands must be added first.
            using (context.AddConfigurationPaneHeaderContent())
            {
                this.AddConfigurationPanelHeaderContent(context);
            }

            using (context.AddConfigurationPaneContent())
            {
                // The mapping control is shown only when exactly one item is selected.
                if (context.Selection.Count() == 1)
                {
                    using (context.AddGroup(Commands.MappingCommands.DataSourcesGroupCommand))
                    {
                        // Create the mapping control
                        var mappingControl = CreateMappingControl();

                        // Add a command to go with it
                        context.Add(Commands.MappingCommands.SetDataSourceCommand, new MultipleMappingVisualFactory(mappingControl));
                    }
                }

                using (context.AddGroup(HmiGraphCommands.VisualStyleCommand))
                {
                    context.Add(GraphPlotCommands.DefaultCartesianPlotStyleCommand, GalleryFactory.ForConfigurationPane);
                    context.Add(GraphCommands.IsAntiAliasedCommand, CheckBoxFactory.ForConfigurationPane);
                    // This factory leaves the check box's visual margin as it is.
                    context.Add(HmiGraphCommands.EnablePlotHighlightingCommand, new MarginPreservingErrorCheckBoxFactory());
                }

                HistoryGroupContentHelper(context);

                GraphPartsCommandContentHelper(context);
            }
        }

        internal IMappingControl CreateMappingControl()
        {
            // The provider reads the selected channels through a callback, so it always sees the
            // current list.
            var control = Host.GetSharedExportedValue<IMappingControlProvider>().CreateMappingControl(() => SelectedChannels, MappingControlOptions);
            // Make sure we know when a new control is selected.
            WeakEventManager<IMappingControl, SelectedNodesEventArgs>.AddHandler(control, nameof(control.SelectedNodesChanged), SelectedChannelsChanged);

            return control;
        }

        /// <summary>
        /// Gets the options that determine the behavior of the <see cref="IMappingControl"/> created on UI click.
        /// </summary>
        protected virtual MappingControlOptions MappingControlOptions
        {
            get
            {
                return new MappingControlOptions
                {
                    AllowMultipleSelections = IsMultiChannelSelection,
                    SupportedTypes = AllowedMappingDataTypes,
                    RequiredCapabilities = RequiredCapabilities,
                };
            }
        }

        /// <summary>
        /// Helper method to assist plot command factories in creating contextual menu commands for the graph Chart History group.
        /// </summary>
        /// <param name="context">The command context provided by the command factory.</param>
        protected virtual void HistoryGroupContentHelper(ICommandPresentationContext context)
        {
            using (context.AddGroup(HmiGraphCommands.DataHistoryGroupCommand))
            {
                // The base history group removes the chart history length command; derived graphs
                // can override this.
                context.Remove(HmiGraphCommands.ChartHistoryLengthCommand);
            }
        }

        internal List<string> SelectedChannels => Model.HmiPlots.Select(p => p.Channel).ToList();

        private HmiGraphPlotViewModel GetGraphPlotViewModel(HmiGraphPlotModel model)
        {
            return EditControl?.FindOrCreateViewModelForModel(null, model) as HmiGraphPlotViewModel;
        }

        internal void SelectedChannelsChanged(object sender, SelectedNodesEventArgs e)
        {
            SetCurrentPlots(e.SelectedNodes);
        }

        private void SetCurrentPlots(IList<string> plots)
        {
            GraphElement?.BeginInit();
            int changedPlotsCount;
            // Adding, removing and re-highlighting plots happens in one transaction, inside
            // BeginInit/EndInit so the graph updates once at the end.
            using (var transaction = Model.TransactionManager.BeginTransaction("Setting current plots"))
            {
                Model.TransactionManager.ActiveCompositeTransaction
                    .AddTag(new BasicTag("AutoUpdateGraphTag"));

                ICollection<string> plotsNeededExist;
                ICollection<HmiGraphPlotModel> plotsToRemove;
                MatchPlotsToChannels(Model.HmiPlots, plots, out plotsNeededExist, out plotsToRemove);

                // The count is taken before changes are made; usage is logged only when at least
                // one plot was added or removed.
                changedPlotsCount = plotsNeededExist.Count + plotsToRemove.Count;

                foreach (var channel in plotsNeededExist)
                {
                    Model.AddPlot(channel);
                }
                RemovePlotsInsideTransaction(plotsToRemove);

                HighlightPlots();

                // After a mapping change a graph still on its default plot is marked as not
                // resettable.
                if (DefaultPlotActive)
                {
                    Model.CanReset = false;
                }

                transaction.Commit();
            }

            GraphElement?.EndInit();

            if (changedPlotsCount > 0)
            {
                CeipHelper.CeipLogSelectedPlotsChanged(this);
            }
        }

        private void RemovePlotsInsideTransaction(ICollection<HmiGraphPlotModel> plotsToRemove)
        {
            foreach (var plot in plotsToRemove)
            {
                // Derived classes are notified before the plot leaves the model, so they can still
                // read it.
                PlotRemoved(plot);
                Model.RemovePlot(plot);
            }
            // Cursors must not keep references to plots that were removed.
            RemovePlotReferencesFromCursors(plotsToRemove);
        }

        /// <summary>
        /// Deletes a plot model from the graph.
        /// </summary>
        /// <param name="plotModel">
        /// The model that will be deleted. The model must be a child of this graph.
        /// </param>
        public void DeletePlot(HmiGraphPlotModel plotModel)
        {
            using (var transaction = TransactionManager.BeginTransaction("Delete Plot"))
            {
                RemovePlotsInsideTransaction(new[] { plotModel });

                // Unlike the other helpers, a missing plot view model makes this throw.
                var plotView = GetGraphPlotViewModel(plotModel).PlotElement;
                SelectedPlots.RemoveWhere(p => Equals(p, plotView));
                HighlightPlots();

                transaction.Commit();
            }
        }

        internal virtual void ResetRange()
        {
            // The CanReset change is committed and discarded, so it does not stay in undo history.
            using (var transaction = Model.TransactionManager.BeginTransaction("set can reset", TransactionPurpose.FixCorruption))
            {
                Model.CanReset = false;
                transaction.CommitAndDiscardUnsafely();
            }

            foreach (var hmiAxis in Axes.Cast<HmiGraphAxisViewModel>())
            {
                hmiAxis?.ResetRange();
            }
        }

        /// <summary>
        /// Gets the lower limit on X values in the graph.
        /// </summary>
        public virtual double LowerBound => double.NegativeInfinity;

        /// <summary>
        /// Gets the upper limit on X values in the graph.
        /// </summary>
        public virtual double UpperBound => double.PositiveInfinity;

        /// <summary>
        /// Subscribes to selection changes of the given plot when plot highlighting is enabled.
        /// </summary>
        protected virtual void EnablePlotSelection(HmiGraphPlotModel plot)
        {
            if (!Model.PlotHighlightingEnabled)
            {
                return;
            }

            var plotViewModel = GetGraphPlotViewModel(plot);
            if (plotViewModel is not null)
            {
                plotViewModel.PlotSelection += OnPlotSelected;
            }
        }

        private void DisablePlotSelection(HmiGraphPlotModel plot)
        {
            var plotViewModel = GetGraphPlotViewModel(plot);
            if (plotViewModel is null)
            {
                return;
            }

            plotViewModel.PlotSelection -= OnPlotSelected;
            SelectedPlots.RemoveWhere(p => Equals(p, plotViewModel.PlotElement));
        }

        /// <summary>
        /// Disables plot selection for all child plots.
        /// </summary>
        protected void DisableAllPlotSelection()
        {
            foreach (var plot in GetHmiPlots())
            {
                var plotViewModel = GetGraphPlotViewModel(plot);
                if (plotViewModel is null)
                {
                    continue;
                }

                plotViewModel.PlotSelection -= OnPlotSelected;
            }
            SelectedPlots.Clear();
            HighlightPlots();
        }

        private void OnPlotSelected(object sender, PlotSelectionChangeEventArgs e)
        {
            var plot = (Plot)e.Plot;
            // A SoftSelectName selection adds the plot; any other selection state removes it.
            // Adding does not check for duplicates, and removal clears every copy.
            if (e.SelectionType == PlotSelectionState.SoftSelectName)
            {
                SelectedPlots.Add(plot);
            }
            else
            {
                SelectedPlots.RemoveWhere(p => Equals(p, plot));
            }
            HighlightPlots();
        }

        private void RemovePlotReferencesFromCursors(ICollection<HmiGraphPlotModel> plotsToRemove)
        {
            if (GraphBaseModel is ICursorGraphModel graphModel)
            {
                foreach (var cursor in graphModel.Cursors)
                {
                    // Cursors are reassigned only when they refer to a removed plot, which avoids
                    // needless property changes.
                    if (cursor.AllowablePlots.Intersect(plotsToRemove).Any())
                    {
                        cursor.AllowablePlots = cursor.AllowablePlots.Except(plotsToRemove).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the X axis in the graph.
        /// </summary>
        public HmiGraphAxisModel HorizontalAxis
        {
            get
            {
                return GraphModel.Axes.OfType<HmiGraphAxisModel>()
                            .FirstOrDefault(model => model.Orientation == SMOrientation.Horizontal);
            }
        }

        /// <summary>
        /// Notifies derived classes that a plot has been removed from the model.
        /// </summary>
        /// <param name="plot">The plot that has been removed.</param>
        protected virtual void PlotRemoved(HmiGraphPlotModel plot)
        {
        }

        /// <inheritdoc />
        public bool ShowHighlightRect => true;

        /// <inheritdoc />
        public IEnumerable<Adorner> GetDragOverAdorners(IEnumerable<ReparentingInformation> infos)
        {
            return null;
        }

        /// <inheritdoc />
        public IEnumerable<Adorner> GetBoundsChangeAdorners(IEnumerable<ReparentingInformation> infos)
        {
            return null;
        }

        /// <summary>
        /// Defines what reparenting should do after the drag site.
        /// </summary>
        public ReparentingStyle ReparentingStyle => ReparentingStyle.LeaveLogical;

        /// <inheritdoc />
        public virtual bool CanAddChildren(IEnumerable<ReparentingInformation> infos)
        {
            return false;
        }

        /// <inheritdoc />
        public virtual bool CanRemoveChildren(IEnumerable<ReparentingInformation> infos)
        {
            return false;
        }

        /// <inheritdoc />
        public virtual void AddChildren(IEnumerable<ReparentingInformation> infos)
        {

        }

        /// <inheritdoc />
        public virtual void RemoveChildren(IEnumerable<ReparentingInformation> infos)
        {

        }

        /// <inheritdoc />
        public virtual void UpdatePositions(IEnumerable<ReparentingInformation> infos)
        {

        }

        /// <inheritdoc />
        public void FinishPlacement(IEnumerable<ReparentingInformation> infos)
        {
            foreach (var info in infos)
            {
                // Each placed element is detached from its visual parent, so the graph does not
                // hold it as a visual child.
                var viewModel = (IViewElementViewModel)info.ViewModel;
                (viewModel.ViewElement.GetParent() as IViewElementParent)
                    ?.RemoveChild(viewModel.ViewElement);
            }
        }

        /// <summary>
        /// Gets the offset applied on top of the paste location for graphs.
        /// </summary>
        public SMPoint PastePositionOffset => default(SMPoint);

        /// <inheritdoc />
        protected override CartesianAxisModel CreateAxis()
        {
            return HmiGraphAxisModel.Create(ElementCreateInfo.ForNew);
        }

        /// <inheritdoc />
        protected override void InitializeAxis(CartesianAxisModel axisModel)
        {
            base.InitializeAxis(axisModel);
            (axisModel as HmiGraphAxisModel)?.InitializeDefaults();
        }

        private int FindPlotIndexNearComponentIndex(HmiGraphPlotModel plot, int componentIndex)
        {
            // Clamping to the last plot index keeps the start in range when the component index
            // counts non-plot children too, e.g. component index 7 with 3 plots starts the search
            // at 2.
            var startingPlotIndex = Math.Min(componentIndex, Model.HmiPlots.Count - 1);
            // The loop walks backwards until it meets the plot, so the plot must already be in
            // HmiPlots at or below the start index; otherwise the index runs negative and the
            // indexer throws.
            while (Model.HmiPlots[startingPlotIndex] != plot)
            {
                startingPlotIndex--;
            }
            return startingPlotIndex;
        }

        /// <inheritdoc/>
        public override void ComponentAdded(Element owner, Element newComponent, int insertedAtIndex, TransactionItem transactionItem)
        {
            if (newComponent is HmiGraphPlotModel plot)
            {
                plot.AddObserver(this);
                // DataBoundGraph can report plots out of the order between observers notification.
                // Calculate insert index closest to the inserted plot model.
                var channelInsertedAtIndex = FindPlotIndexNearComponentIndex(plot, insertedAtIndex);
                // Channels is kept in the same order as HmiPlots, so the channel goes in at the
                // plot's own index rather than the raw component index.
                _channels.Insert(channelInsertedAtIndex, plot.Channel);

                EnablePlotSelection(plot);
            }

            // Base handling needs an edit control to build component view models; without one only
            // the channel and observer bookkeeping above is done.
            if (EditControl is not null)
            {
                base.ComponentAdded(owner, newComponent, insertedAtIndex, transactionItem);
            }
        }

        /// <inheritdoc/>
        public override void ComponentRemoved(Element owner, Element oldComponent, TransactionItem transactionItem)
        {
            if (oldComponent is HmiGraphPlotModel plot)
            {
                // Undoes the AddObserver made on add, so a removed plot no longer notifies this
                // view model.
                plot.RemoveObserver(this);
                // Remove drops only the first matching string, so with duplicate channels one
                // entry still stays behind.
                _channels.Remove(plot.Channel);

                DisablePlotSelection(plot);
            }

            // Matches ComponentAdded: the base removal runs only when an edit control exists.
            if (EditControl is not null)
            {
                base.ComponentRemoved(owner, oldComponent, transactionItem);
            }
        }

        /// <inheritdoc/>
        public override void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            switch (propertyName)
            {
                case nameof(HmiGraphModel.HoldingData):
                    this.NotifyPropertyChanged(nameof(HoldingData));
                    NotifyAxesOfHoldingDataChanged();
                    // The hold axis update runs only once the axis views exist.
                    UpdateAxisBasedOnHoldingState();
                    break;
                case nameof(HmiGraphPlotModel.Channel):
                    if (modelElement is HmiGraphPlotModel &&
                        transactionItem is PropertyExpressionReplaceValueTransactionItem change)
                    {
                        // Which value should we use to find the old name? In some scenarios, we need to find the old name
                        // from the new value, and vice versa.
                        string oldName = transactionItem.State != TransactionState.Commit ? (string)change.OldValue : (string)change.NewValue;
                        // Now find the thing to replace.
                        string newName = transactionItem.State == TransactionState.Commit ? (string)change.OldValue : (string)change.NewValue;
                        // The transaction state decides which side of the change is already in
                        // Channels: outside a commit (undo/redo) the old value is the one still
                        // listed, while on commit the entry was already renamed, so the names are
                        // swapped to keep Channels in step with the model.
                        int changeIndex = Channels.FindIndex(x => x.Equals(oldName));
                        // FindIndex returns -1 when no entry matches, and assigning at -1 throws,
                        // so Channels must already hold the name being replaced.
                        Channels[changeIndex] = newName;
                    }
                    break;
                case nameof(HmiGraphModel.PlotHighlightingEnabled):
                    // Switching highlighting on or off turns mouse tracking and plot selection
                    // subscriptions on or off together.
                    if (((HmiGraphModel)modelElement).PlotHighlightingEnabled)
                    {
                        RegisterPlotAreaMouseEvents();

                        GetHmiPlots().ForEach(EnablePlotSelection);
                    }
                    else
                    {
                        UnregisterPlotAreaMouseEvents();

                        DisableAllPlotSelection();
                    }
                    break;
            }

            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);
        }

        private void NotifyAxesOfHoldingDataChanged()
        {
            foreach (var axisViewModel in AllComponents.OfType<HmiGraphAxisViewModel>())
            {
                axisViewModel.OnHoldingDataChanged(Model.HoldingData);
            }
        }

        /// <summary>
        /// Hook for updating the axis when the holding is updated.
        /// </summary>
        private void UpdateAxisBasedOnHoldingState()
        {
            if (IsViewInitialized)
            {
                UpdateAxisBasedOnHoldingStateCore();
            }
        }

        /// <summary>
        /// The core function for the updating axis based on holding property. This is separated to allow easier unit testing.
        /// </summary>
        protected virtual void UpdateAxisBasedOnHoldingStateCore()
        {
            foreach (var axis in AxisViewModels)
            {
                axis.OnHeld(Model.HoldingData);
            }
        }

        /// <summary>
        /// The view counts as initialized once the first axis has a view; with no axes it does not.
        /// </summary>
        private bool IsViewInitialized => Axes.FirstOrDefault()?.ProxiedElement is not null;

        private List<HmiGraphAxisViewModel> AxisViewModels => Axes.Cast<HmiGraphAxisViewModel>().ToList();

        /// <inheritdoc />
        protected override void AddComponentToGraph(IUIViewModel componentViewModel)
        {
            if (GraphElement is not null)
            {
                base.AddComponentToGraph(componentViewModel);
            }
        }

        /// <inheritdoc />
        protected override void RemoveComponentFromGraph(IUIViewModel componentViewModel)
        {
            if (GraphElement is null)
            {
                return;
            }

            base.RemoveComponentFromGraph(componentViewModel);
        }

        /// <inheritdoc/>
        public virtual IEnumerable<ShellCommandInstance> CreateContextMenuCommands()
        {
            var commands = new List<ShellCommandInstance>();
            commands.AddRange(HmiGraphCommands.GraphContextMenuCommands);
            return commands;
        }

        /// <inheritdoc/>
        public virtual IEnumerable<string> FilterContextMenuCommands()
        {
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Gets whether or not the graph should display its mapping control.
        /// </summary>
        protected bool ShowMappingControl { get; set; } = false;

        /// <inheritdoc/>
        public override void Placed(PlacementReleaseEventArgs args)
        {
            base.Placed(args);
            var newViewModels = args.NewItems.Where(x => x.GetType() != typeof(LabelViewModel));
            var plots = Model.HmiPlots;

            // The mapping control is shown only right after placement of five non-label items when
            // no plot has a channel set yet.
            ShowMappingControl = (newViewModels.Count() == 5) && plots.All(x => !ChannelUtilities.IsSet(x.Channel));
        }
    }
}
