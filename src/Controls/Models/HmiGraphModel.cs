using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.Primitives;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.MocCommon;
using NationalInstruments.MocCommon.MS.DataflowEngineAccess;
using NationalInstruments.Services;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using System.Windows;
using NationalInstruments.CommonModel;
using NationalInstruments.CBSCommon;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// HmiGraphModel is the core model for all the HMI graph controls.
    /// </summary>
    public abstract class HmiGraphModel : CartesianGraphModel, IDataEngineStateChangeObserver, IMultipleChannelBoundModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Channels equal to this entry are skipped by UpdateConfigurationMessage, so they are
        /// never checked against the system configuration or reported as invalid.
        /// </summary>
        private static readonly string[] _ignoredChannels = new string[] { "\"Unset\"" };
        /// <summary>
        /// A set, so a channel used by several plots appears once in the reported error. The order
        /// of names in the error text follows the set's enumeration.
        /// </summary>
        private readonly HashSet<string> _invalidChannels = new HashSet<string>();
        /// <summary>
        /// This string is used both as the message category for clearing and reporting, and as the
        /// prefix of the reported error text.
        /// </summary>
        private readonly string _invalidChannelErrorId = LocalizedStrings.ChannelConfigurationMessage_ErrorOnChannel;
        private readonly IReadOnlyList<IGraphPlotNotificationStrategy> _notificationStrategies;
        private readonly GraphAxisUpdateStrategy _axisUpdateStrategy;
        private bool _connected;

        /// <summary>
        /// State bag key for use with <see cref="HoldingData"/>
        /// </summary>
        public const string HoldingDataName = "HoldingData";

        /// <summary>
        /// State bag key for use with <see cref="CanReset"/>
        /// </summary>
        public const string CanResetName = "CanReset";

        /// <summary>
        /// State bag key for use with <see cref="PlotHighlightingEnabled"/>
        /// </summary>
        public const string PlotHighlightingEnabledName = "PlotHighlightingEnabled";

        /// <summary>
        /// Non persisted property symbol for <see cref="HoldingData"/> property.
        /// </summary>
        /// <remarks>Marker for package AddSymbolsAttribute.</remarks>
        public static readonly PropertySymbol HoldingDataSymbol = UIModel.ExposeNonPersistedPropertySymbol<HmiGraphModel>(
            HoldingDataName, false);

        /// <summary>
        /// Non persisted property symbol for <see cref="CanReset"/> property.
        /// </summary>
        /// <remarks>Marker for package AddSymbolsAttribute.</remarks>
        public static readonly PropertySymbol CanResetSymbol = UIModel.ExposeNonPersistedPropertySymbol<HmiGraphModel>(
            CanResetName, false);

        /// <summary>
        /// Persisted property symbol for <see cref="PlotHighlightingEnabled"/> property.
        /// </summary>
        /// <remarks>Marker for package AddSymbolsAttribute.</remarks>
        public static readonly PropertySymbol PlotHighlightingEnabledSymbol = UIModel.ExposePropertySymbol<HmiGraphModel>(
            PlotHighlightingEnabledName, true);


        /// <summary>
        /// Strategy to manage hold data
        /// </summary>
        public virtual IHoldDataStrategy HoldDataStrategy { get; } = new PanZoomHoldDataStrategy();

        /// <summary>
        /// Constructor.
        /// </summary>
        protected HmiGraphModel()
        {
            // HmiPlots is a view over Plots, so an index into one refers to the same plot in the
            // other. RemoveDefaultPlotIfNeeded and RemovePlotAt rely on this.
            HmiPlots = new DerivedList<PlotBaseModel, HmiGraphPlotModel>(Plots);
            _axisUpdateStrategy = new GraphAxisUpdateStrategy(this);
            // NotificationStrategies exposes this list. The axis update strategy is its only entry
            // unless a subclass overrides the property.
            _notificationStrategies = new[] {_axisUpdateStrategy};
        }

        /// <summary>
        /// Gets the plots of this graph.
        /// </summary>
        public IReadOnlyList<HmiGraphPlotModel> HmiPlots { get; }

        /// <inheritdoc />
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility =>
            base.ParsableNamespaceVersionCompatibility
                .Concat(new ParsableNamespaceVersionCompatibility(
                    "http://www.ni.com/ConfigurationBasedSoftware.Core",
                    NamespaceSchema.VersionZero).ToEnumerable());

        /// <summary>
        /// Gets or sets whether this graph is connected at runtime
        /// </summary>
        public bool Connected
        {
            get => _connected;
            set
            {
                // PropertyChanged is raised only on a real change, so repeated connect or
                // disconnect calls do not fire extra notifications.
                if (_connected != value)
                {
                    _connected = value;
                    OnPropertyChanged(nameof(Connected));
                }
            }
        }

        /// <summary>
        /// Gets or sets whether this graph is holding data at runtime
        /// </summary>
        public bool HoldingData
        {
            get => ImmediateValueOrDefault<bool>(HoldingDataSymbol);
            set => SetOrReplaceImmediateValue(HoldingDataSymbol, value);
        }

        /// <summary>
        /// Gets or sets whether this graph can be reset at runtime
        /// </summary>
        public bool CanReset
        {
            get => ImmediateValueOrDefault<bool>(CanResetSymbol);
            set => SetOrReplaceImmediateValue(CanResetSymbol, value);
        }


        /// <summary>
        /// Gets or sets whether plot highlighting enabled at runtime.
        /// </summary>
        public bool PlotHighlightingEnabled
        {
            get => ImmediateValueOrDefault<bool>(PlotHighlightingEnabledSymbol);
            set => SetOrReplaceImmediateValue(PlotHighlightingEnabledSymbol, value);
        }

        /// <summary>
        /// Gets whether plot area highlighting is enabled.
        /// </summary>
        public virtual bool PlotAreaHighlightingEnabled => PlotHighlightingEnabled;

        /// <summary>
        /// Initialize HmiGraphModel.
        /// </summary>
        /// <param name="info">Element creation information.</param>
        protected override void Initialize(IElementCreateInfo info)
        {
            base.Initialize(info);
            // The hold data strategy is initialized after the base, so the base element is set up
            // before the strategy receives this graph.
            HoldDataStrategy.Initialize(info, this);

            if (info.ForParse)
            {
                // Plots are only complete once parsing is finished. The axis strategy is therefore
                // told about them in a post-parse fixup, not here.
                info.FixupRegistrar.RegisterPostParseFixup(this, PostParseFixup);
            }
        }

        private void PostParseFixup(Element element, IElementServices services)
        {
            // Notify the axis update strategy of each plot after parsing.
            foreach (var plot in HmiPlots)
            {
                AxisUpdateStrategy?.PlotAdded(plot);            
            }
        }
    
        /// <summary>
        /// Gets the axis update strategy for the graph
        /// </summary>
        protected virtual GraphAxisUpdateStrategy AxisUpdateStrategy => _axisUpdateStrategy;

        /// <inheritdoc />
        public virtual IReadOnlyList<IGraphPlotNotificationStrategy> NotificationStrategies => _notificationStrategies;

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged which causes mvvm bindings to fire. Any listening objects
        /// should check the supplied property name before assuming it's a valid callback.
        /// </summary>
        /// <param name="propertyName">The name of the property that has changed.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The event is raised on the UI thread and is not awaited. Handlers may run after this
            // method returns, and setters return before listeners see the change.
            this.Host.GetSharedExportedValue<ScheduledActivityManager>()
                .RunUIActivityIfNecessaryAsync("HmiGraphModel.OnPropertyChanged " + propertyName, () => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName))).IgnoreAwait("OnPropertyChanged");
        }

        internal void RegisterSystemConfigurationChangedEvent()
        {
            // A weak handler lets the graph be collected even though the reflector holds the
            // subscription. DisconnectCleanUp removes it again.
            WeakEventManager<ISystemReflector, NodesChangedBatchedEventArgs>.AddHandler(
                Host.ActiveSystemReflector(),
                nameof(ISystemReflector.BatchedSystemConfigurationChanged),
                OnBatchedSystemConfigurationChanged);
        }

        private void OnBatchedSystemConfigurationChanged(object sender, NodesChangedBatchedEventArgs e)
        {
            // The plot list is read under the model read lock, because this event arrives from the
            // system reflector rather than from an edit.
            using (AcquireReadLock())
            {
                if (Host != null && !Host.IsDisposed)
                {
                    CalculateInvalidChannels();
                }
            }
        }

        private void CalculateInvalidChannels()
        {
            var plotInfo = HmiPlots.Where(p => !p.IsDefaultPlot)
                .Select(p => p.Channel)
                .ToList();
            // The set is cleared before re-checking, so channels whose plots were removed since
            // the last check no longer stay in the error.
            _invalidChannels.Clear();
            UpdateConfigurationMessage(plotInfo);
        }

        /// <summary>
        /// Creates a default Y-axis model.
        /// </summary>
        /// <param name="info">The element create information.</param>
        /// <returns>A default Y-axis model.</returns>
        public override CartesianAxisModel CreateAxis(IElementCreateInfo info)
        {
            return HmiGraphAxisModel.Create(info);
        }

        /// <summary>
        /// Creates a plot model.
        /// </summary>
        /// <param name="info">The element create information.</param>
        /// <returns>A plot model.</returns>
        [AddIn("Plot", NonUniformPlotModel.DefaultGroup)]
        public override RenderablePlotModel CreatePlot(IElementCreateInfo info)
        {
            var plotModel = HmiGraphPlotModel.Create(info);
            // Every plot made here starts as a placeholder default plot labelled "Plot".
            // AddPlot(string) turns it into a channel plot.
            plotModel.IsDefaultPlot = true;
            plotModel.Label = "Plot";
            return plotModel;
        }

        /// <summary>
        /// Creates a new <see cref="HmiGraphPlotModel" /> from <paramref name="path"/> and adds it
        /// to the graph.
        /// </summary>
        /// <param name="path">The path of the plot to be created.</param>
        public HmiGraphPlotModel AddPlot(string path)
        {
            var plot = (HmiGraphPlotModel) CreatePlot(new ElementCreateInfo(Host));
            // First throws if the graph has no horizontal or no vertical axis.
            plot.HorizontalScale = Axes.First(a => a.Orientation == SMOrientation.Horizontal);
            plot.VerticalScale = Axes.First(a => a.Orientation == SMOrientation.Vertical);
            plot.IsDefaultPlot = false;
            plot.Channel = path;
            AddPlot(plot);
            return plot;
        }

        /// <summary>
        /// Adds a new <see cref="HmiGraphPlotModel" /> to the graph.
        /// </summary>
        public virtual void AddPlot(HmiGraphPlotModel plot)
        {
            // A lone placeholder is dropped before the real plot is added. With one default plot,
            // adding channel "A" leaves only "A". With two or more plots, nothing is removed.
            RemoveDefaultPlotIfNeeded();
            Plots.Add(plot);

            if (!plot.IsDefaultPlot)
            {
                // Default plots have no channel, so only a channel plot is validated. Only the
                // added channel is checked, and earlier entries in the invalid set stay.
                UpdateConfigurationMessage(new List<string>() { plot.Channel });
            }

            SelectedPlot = plot;
            InitializePlotRenderer(plot);
        }

        /// <summary>
        /// Initializes the plot renderer and sets a default value for properties.
        /// </summary>
        /// <param name="plot">The plot whose renderer is initialized.</param>
        protected virtual void InitializePlotRenderer(HmiGraphPlotModel plot)
        {
            var renderer = plot.Renderer;
            renderer.LineThickness = 1d;
            // The colour is chosen after the plot is in Plots, so the colour helper sees the graph
            // with this plot included.
            renderer.LineStroke = PlotColorHelper.GetHmiGraphPlotColor(this, plot);
        }

        private void RemoveDefaultPlotIfNeeded()
        {
            // The placeholder is removed only when it is the single plot. A default plot next to
            // channel plots stays.
            if (Plots.Count == 1 && HmiPlots[0].IsDefaultPlot)
            {
                Plots.RemoveAt(0);
            }
        }

        /// <summary>
        /// Adds a Y axis to the graph.
        /// </summary>
        /// <returns>The y axis that was added.</returns>
        internal CartesianAxisModel AddYAxis(string label, Range<double> range, RangeAdjuster adjuster)
        {
            var yAxis = (HmiGraphAxisModel) CreateAxis(ElementCreateInfo.ForNew);
            yAxis.InitializeDefaults();
            yAxis.Adjuster = adjuster;
            yAxis.Orientation = SMOrientation.Vertical;
            yAxis.Visibility = SMVisibility.Visible;
            yAxis.Range = range;
            yAxis.Label = label;
            Axes.Add(yAxis);
            return yAxis;
        }

        /// <summary>
        /// Removes the supplied plot
        /// </summary>
        public void RemovePlot(HmiGraphPlotModel plot)
        {
            int index = Plots.IndexOf(plot);
            if (index >= 0)
            {
                RemovePlotAt(index);
            }
        }

        /// <summary>
        /// Removes the plot at the specified index
        /// </summary>
        public void RemovePlotAt(int index)
        {
            // The channel is read before the plot leaves Plots, because afterwards the index
            // points to another plot or is out of range.
            var channel = HmiPlots[index].Channel;
            // Dropping the channel first means the refreshed error no longer names it.
            _invalidChannels.Remove(channel);
            UpdateAndReportChannelConfigurationMessage();
            // A named side effect runs once after the current transaction, so a full re-validation
            // sees the final plot list after several removals.
            TransactionManager.AttachNamedPostTransactionSideEffect(this, "CheckForInvalidStreams", CheckForInvalidStreams);
            Plots.RemoveAt(index);
            // The graph never stays without plots. Removing the last one adds a fresh placeholder
            // default plot.
            if (Plots.Count == 0)
            {
                AddPlot((HmiGraphPlotModel) CreatePlot(new ElementCreateInfo(Host)));
            }
        }

        /// <summary>
        /// Gets the active run-time service provider
        /// </summary>
        protected IRunTimeServiceProvider ActiveRunTimeServiceProvider => Host.ActiveRunTimeServiceProvider();

        /// <inheritdoc />
        public IDisposable AcquireReadLock()
        {
            return AcquireModelReadLock();
        }

        private void UpdateAndReportChannelConfigurationMessage()
        {
            if (Host != null && !Host.IsDisposed)
            {
                this.Host?.GetSharedExportedValue<ScheduledActivityManager>()
                    .RunUIActivityIfNecessaryAsync("HmiGraphModel.ReportChannelConfigurationMessage", () =>
                    {
                        // The report runs later on the UI thread. By then the graph may have been
                        // detached, so nothing is reported unless it is still rooted.
                        if (Rooted)
                        {
                            ClearChannelConfigurationMessages();
                            // Old messages are always cleared first. An empty set leaves the graph
                            // with no channel error at all.
                            if (!_invalidChannels.Any()) return;
                            // The prefix is followed by the channel names joined with ", ". For
                            // example, invalid channels "A" and "B" give the prefix then "A, B".
                            string reportedError = _invalidChannelErrorId + string.Join(", ", _invalidChannels);
                            ReportMessage(MessageSeverity.Error, _invalidChannelErrorId, null, MessageDescriptor.Empty, reportedError);
                        }
                    }).IgnoreAwait("UpdateAndReportChannelConfigurationMessage");
            }
        }

        /// <summary>
        /// Clean errors and warnings in the error list for current graph.
        /// </summary>
        public void ClearChannelConfigurationMessages()
        {
            if (Host != null && !Host.IsDisposed)
            {
                MessageScope?.AllMessages?.ClearMessageByCategoryAndReportingElement(_invalidChannelErrorId, this);
            }
        }

        private void ClearAllMessagesForModel()
        {
            if (Host != null && !Host.IsDisposed)
            {
                MessageScope?.AllMessages?.ClearByReportingElement(this.CreateModelReferenceIdentifier());
            }
        }

        /// <summary>
        /// Checks for unknown and low match channels in the graph model.
        /// </summary>
        public void CheckForInvalidStreams()
        {
            using (AcquireReadLock())
            {
                if (Host != null && !Host.IsDisposed)
                {
                    ClearChannelConfigurationMessages();
                    // Without a system configuration, existing messages are cleared but nothing is
                    // re-validated. The invalid set keeps its previous contents.
                    if (Host.ActiveSystemReflector().SystemConfigurationExists)
                    {
                        var plotInfo = HmiPlots.Where(p => !p.IsDefaultPlot)
                            .Select(p => p.Channel)
                            .ToList();
                        UpdateConfigurationMessage(plotInfo);
                    }
                }
            }

        }

        private void UpdateConfigurationMessage(List<string> channels)
        {
            if (Host == null)
            {
                return;
            }

            var systemReflector = Host.ActiveSystemReflector();
            // Except also removes duplicate channel names, so each channel is looked up once per
            // call.
            foreach (var channel in channels.Except(_ignoredChannels))
            {
                // 1. Channel Does not exist -> Invalid Channel
                // 2. Channel exists but is disabled -> Invalid Channel
                // 3. Channel exists but error -> Invalid Channel
                // 4. Channel exists but not configured -> Invalid Channel
                if (!systemReflector.NodeExists(channel) ||
                    systemReflector.IsDisabled(channel) ||
                    systemReflector.HasError(channel) ||
                    !systemReflector.IsConfigured(channel))
                {
                    // A channel is invalid if any one of the four checks fails. The checks run in
                    // order, and the later ones are skipped once one fails.
                    _invalidChannels.Add(channel);
                }
                else
                {
                    // A channel that has become valid again is removed, so its name leaves the
                    // next reported error.
                    _invalidChannels.Remove(channel);
                }
            }

            // The error is re-reported after every update, even when no channel changed state.
            UpdateAndReportChannelConfigurationMessage();
        }

        /// <inheritdoc />
        public ReadOnlyCollection<string> Channels =>
            new ReadOnlyCollection<string>(HmiPlots
                .Select(p => p.Channel)
                .Where(ChannelUtilities.IsSet)
                .ToList());

        /// <summary>
        /// Adds channels to this model's <see cref="Channels"/>.
        /// </summary>
        /// <param name="channels">Channels to add.</param>
        public void AddChannels(IEnumerable<string> channels)
        {
            // Channels that already have a plot, and repeats within the input, are skipped, so
            // each new channel gets exactly one plot.
            foreach (string path in channels.Except(HmiPlots.Select(p => p.Channel)))
            {
                AddPlot(path);
            }
        }

        /// <summary>
        /// Removes channels from this model's <see cref="Channels"/>.
        /// </summary>
        /// <param name="channels">Channels to remove.</param>
        public void RemoveChannels(IEnumerable<string> channels)
        {
            foreach (var plotToRemove in HmiPlots.Where(p => channels.Contains(p.Channel)).ToList())
            {
                RemovePlot(plotToRemove);
                // Cursors must not keep pointing at a removed plot. The cursor's plot array is
                // rebuilt without it rather than changed in place.
                RemovePlotReferenceFromCursors(plotToRemove);
            }
        }

        private void RemovePlotReferenceFromCursors(HmiGraphPlotModel plotToRemove)
        {
            foreach (var item in Cursors)
            {
                if (item.AllowablePlots.Contains(plotToRemove))
                {
                    item.AllowablePlots = item.AllowablePlots.Where(p => p != plotToRemove).ToArray();
                }
            }
        }

        /// <summary>
        /// Executes post activities after replacing the older model.
        /// </summary>
        /// <param name="oldGraph">Old graph model instance.</param>
        /// <param name="newGraph">New graph model instance.</param>
        public virtual void OnReplacement(HmiGraphModel oldGraph, HmiGraphModel newGraph)
        {
            // The plots are rebuilt on the new graph in the old order. Default plots become new
            // placeholders and channel plots are recreated from their channel. AddPlot drops a
            // lone placeholder when the first channel plot arrives.
            foreach (var plot in oldGraph.HmiPlots)
            {
                if (plot.IsDefaultPlot)
                {
                    newGraph.AddPlot((HmiGraphPlotModel) newGraph.CreatePlot(new ElementCreateInfo(Host)));
                }
                else
                {
                    newGraph.AddPlot(plot.Channel);
                }
            }

            var newLegend = newGraph.FollowerControls.OfType<HmiGraphPlotLegendModel>().FirstOrDefault();
            if (newLegend != null)
            {
                // First throws if the new graph has a legend but the old one does not.
                var oldLegend = oldGraph.FollowerControls.OfType<HmiGraphPlotLegendModel>().First();
                newLegend.LegendHeightFollowsGraph = oldLegend.LegendHeightFollowsGraph;

                // LegendBorderHeight determines how much distance the Legend has
                // between its top/bottom and the contents of the Legend it contains.
                // Subtracting LegendBorderHeight keeps the legend from growing
                // when the graph is replaced.
                newLegend.Height = oldLegend.Height - (float)oldLegend.LegendBorderHeight;
            }
        }

        /// <inheritdoc />
        public Task OnConnectingAsync()
        {
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public virtual Task OnConnectedAsync()
        {
            BaseScreenModel screen;
            // The lock is held only while the screen is looked up. It is released before work is
            // scheduled on the UI thread, which takes the lock again in CheckForInvalidStreams.
            using (AcquireReadLock())
            {
                screen = BaseScreenModel.GetBaseScreen(this);
            }

            // A graph not on a screen is marked connected without validation or subscription to
            // configuration changes.
            if (screen != null)
            {
                this.Host.GetSharedExportedValue<ScheduledActivityManager>()
                    .RunUIActivityIfNecessaryAsync("HmiGraphModel.OnConnectedAsync", () =>
                    {
                        CheckForInvalidStreams();
                        RegisterSystemConfigurationChangedEvent();
                    }).IgnoreAwait("OnConnectedAsync");
            }

            // Connected becomes true right away, possibly before the scheduled validation has run.
            Connected = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Removes event handlers and marks the graph as disconnected
        /// </summary>
        protected virtual void DisconnectCleanUp()
        {
            // This runs on deleting, detaching and disconnecting, so it can run more than once for
            // the same graph.
            WeakEventManager<ISystemReflector, NodesChangedBatchedEventArgs>.RemoveHandler(
                Host.ActiveSystemReflector(),
                nameof(ISystemReflector.BatchedSystemConfigurationChanged),
                OnBatchedSystemConfigurationChanged);
            Connected = false;
        }

        /// <summary>
        /// Invoked prior to the element being deleted.
        /// </summary>
        protected override void OnDeleting()
        {
            // All messages reported by this graph are cleared before deletion, not only the
            // channel configuration ones.
            ClearAllMessagesForModel();
            DisconnectCleanUp();
            // Cleanup runs before the base deletion, while Host is still reachable.
            base.OnDeleting();
        }

        /// <inheritdoc />
        protected override void OnDetaching()
        {
            DisconnectCleanUp();
            base.OnDetaching();
        }

        /// <inheritdoc />
        public virtual Task OnDisconnectingAsync()
        {
            DisconnectCleanUp();
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public Task OnStartAsync()
        {
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public Task OnShutdownAsync()
        {
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public virtual Task OnDisconnectedAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Gets the property type for the given property.
        /// </summary>
        /// <param name="identifier">The property identifier.</param>
        /// <returns>The property type.</returns>
        public override System.Type GetPropertyType(PropertySymbol identifier)
        {
            var name = identifier.Name;
            // Only HoldingData is answered here. CanReset and PlotHighlightingEnabled are resolved
            // by the base.
            if (name == HoldingDataName)
            {
                return typeof(bool);
            }

            return base.GetPropertyType(identifier);
        }

        /// <summary>
        /// Gets the helper used to generate the XAML for this graph.
        /// </summary>
        public override XamlGenerationHelper XamlGenerationHelper => new GraphXamlHelper();
    }
}
