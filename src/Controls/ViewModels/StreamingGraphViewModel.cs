/*
 * Runtime view model for a streaming graph. It acts as its own time axis and is handed to its
 * StreamingGraphDataStrategy at initialization. The first horizontal axis is the time axis. Its
 * range comes from the live Axis view when that can be read, and from the axis model otherwise.
 * Model range changes are raised as Range notifications and view range changes as TimeAxisStart
 * notifications. The view model observes each axis model from construction, and as axes are added
 * or removed, so axis property changes reach ModelPropertyChanged. Holding data snapshots the time
 * range, and releasing it copies the model range back onto the view axis.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.Primitives;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.ApplicationSettings;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// The runtime view model for a streaming graph.
    /// </summary>
    [DiagnosticsName("StreamingGraphViewModel")]
    public class StreamingGraphViewModel : HmiGraphViewModel, IStreamingGraphDataSink, ITimeAxis
    {
        private StreamingGraphDataStrategy _streamingGraphDataStrategy;
        private readonly StreamingGraphModel _model;

        /// <inheritdoc />
        public StreamingGraphViewModel(StreamingGraphModel model)
            : base(model)
        {
            _model = model;
            // Axes present at construction are subscribed here. ComponentAdded and
            // ComponentRemoved keep the observed set in step with later changes.
            foreach (var axis in model.Axes)
            {
                axis.AddObserver(this);
            }
        }

        /// <inheritdoc />
        protected override void InitializeView(GraphBase graph)
        {
            base.InitializeView(graph);
            // A weak handler means the axis raising RangeChanged does not keep this view model
            // alive through the subscription.
            WeakEventManager<Axis<double>, ValueChangedEventArgs<Range<double>>>.AddHandler(ViewTimeAxis, nameof(Axis<double>.RangeChanged), TimeAxisRangeChanged);
        }

        /// <inheritdoc/>
        public override IEnumerable<string> FilterContextMenuCommands()
        {
            return new List<string>()
            {
                ScaleLegendCommandHost.ScaleLegendAddAxisCommandId,
                ScaleLegendCommandHost.ScaleLegendAddXAxisCommandId,
                GraphContextMenuManager.GraphToolsVisibilityCommandId,
                GraphContextMenuManager.ScaleLegendVisibilityCommandId
            };
        }

        /// <inheritdoc/>
        public override void GraphPartsCommandContentHelper(ICommandPresentationContext context)
        {
            GraphCommands.AddGraphPartCommandsContent(context, true, true, false, false);
        }

        private void TimeAxisRangeChanged(object sender, ValueChangedEventArgs<Range<double>> e)
        {
            // Only TimeAxisStart is raised here, because that getter reads the view axis minimum
            // whenever a view axis exists.
            NotifyPropertyChanged(nameof(TimeAxisStart));
        }

        /// <inheritdoc />
        protected internal override void InitializeDataStrategy()
        {
            var dataStrategy = new StreamingGraphDataStrategy();
            SetDataStrategy(dataStrategy);
        }

        internal void SetDataStrategyForTesting(StreamingGraphDataStrategy strategy)
        {
            // The test hook goes through the same path, so an injected strategy is initialized
            // exactly like the default one.
            SetDataStrategy(strategy);
        }

        private void SetDataStrategy(StreamingGraphDataStrategy strategy)
        {
            // The strategy is stored before Initialize receives this view model, so DataStrategy
            // already returns it during initialization.
            _streamingGraphDataStrategy = strategy;

            _streamingGraphDataStrategy.Initialize(this);
        }

        /// <inheritdoc />
        public override IGraphDataStrategy DataStrategy => _streamingGraphDataStrategy;

        /// <summary>
        /// This is null when there is no horizontal axis view model or when its proxied element is
        /// not an Axis&lt;double&gt;.
        /// </summary>
        internal Axis<double> ViewTimeAxis => TimeAxisViewModel?.ProxiedElement as Axis<double>;

        private IEnumerable<DecimatedGraphAxisViewModel> AxisViewModels => Axes.Cast<DecimatedGraphAxisViewModel>().ToList();

        /// <summary>
        /// With several horizontal axes, only the first one counts as the time axis.
        /// </summary>
        private HmiGraphAxisViewModel TimeAxisViewModel => (HmiGraphAxisViewModel)Axes.FirstOrDefault(a => ((HmiGraphAxisModel)a.Model).Orientation == SMOrientation.Horizontal);

        /// <summary>
        /// Vertical axes are treated as Y axes. The cast throws if one of them is not a
        /// DecimatedGraphAxisViewModel.
        /// </summary>
        internal IEnumerable<DecimatedGraphAxisViewModel> YAxisViewModels => Axes.Where(axis => ((HmiGraphAxisModel)axis.Model).Orientation == SMOrientation.Vertical).Cast<DecimatedGraphAxisViewModel>().ToList();

        /// <inheritdoc />
        public ITimeAxis TimeAxis => this;

        /// <summary>
        /// This is the model-side counterpart of TimeAxisViewModel: the first horizontal axis in
        /// the model, or null if there is none.
        /// </summary>
        private HmiGraphAxisModel TimeAxisModel => _model.Axes.FirstOrDefault(a => a.Orientation == SMOrientation.Horizontal) as HmiGraphAxisModel;

        /// <inheritdoc />
        public IRange TimeAxisRangeWhenHeld { get; protected set; }

        /// <inheritdoc />
        public IRange Range
        {
            get
            {
                var axis = ViewTimeAxis;
                // The live view range is used only when Host.CheckAccess() succeeds. Otherwise, or
                // when there is no view axis, the model range is returned, or null when there is
                // no horizontal axis model.
                if (axis != null && Host.CheckAccess())
                {
                    return axis.Range;
                }
                return (IRange)TimeAxisModel?.Range;
            }
            set
            {
                // Setting Range does nothing when the graph has no horizontal axis model.
                if (TimeAxisModel == null)
                {
                    return;
                }

                TimeAxisModel.Range = value;
            }
        }

        /// <inheritdoc />
        public double TimeAxisStart
        {
            get
            {
                var axis = ViewTimeAxis;

                // The fallback order is view minimum, then model minimum, then -1 when no
                // horizontal axis exists at all.
                if (axis != null)
                {
                    return axis.Range.Minimum;
                }
                if (TimeAxisModel != null)
                {
                    return (double)TimeAxisModel.Range.GetMinimum();
                }
                return -1d;
            }
        }

        /// <inheritdoc />
        public virtual double BufferLength => EngineHistoryApplicationSettings.GetFullResolutionBufferLength(Host);

        /// <inheritdoc />
        protected override void UpdateAxisBasedOnHoldingStateCore()
        {
            base.UpdateAxisBasedOnHoldingStateCore();
            // While data is held, the current Range is kept in TimeAxisRangeWhenHeld. On release,
            // the view axis is reset to the model range, which requires both a view time axis and
            // a horizontal axis model.
            if (_model.HoldingData)
            {
                TimeAxisRangeWhenHeld = (IRange)Range;
            }
            else
            {
                ViewTimeAxis.Range = (Range<double>)TimeAxisModel.Range;
            }
        }

        /// <inheritdoc />
        public override void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);

            // Only a Range change on a horizontal axis model raises Range. Those changes arrive
            // here because this view model observes each axis model.
            if ((modelElement as HmiGraphAxisModel) is { } axisModel && propertyName == nameof(axisModel.Range)
                && axisModel.Orientation == SMOrientation.Horizontal)
            {
                NotifyPropertyChanged(nameof(Range));
            }
        }

        /// <inheritdoc />
        public override void ComponentAdded(Element owner, Element newComponent, int insertedAtIndex, TransactionItem transactionItem)
        {
            base.ComponentAdded(owner, newComponent, insertedAtIndex, transactionItem);

            var axisModel = newComponent as HmiGraphAxisModel;

            // Components that are not axis models are ignored. Added axes are observed just like
            // those present at construction.
            if (!(newComponent is HmiGraphAxisModel))
            {
                return;
            }

            axisModel.AddObserver(this);
        }

        /// <inheritdoc />
        public override void ComponentRemoved(Element owner, Element oldComponent, TransactionItem transactionItem)
        {
            base.ComponentRemoved(owner, oldComponent, transactionItem);

            var axisModel = oldComponent as HmiGraphAxisModel;

            if (!(oldComponent is HmiGraphAxisModel))
            {
                return;
            }

            // Removed axes are unsubscribed so their later changes no longer reach this view
            // model.
            axisModel.RemoveObserver(this);
        }

        /// <inheritdoc />
        public override IEnumerable<Adorner> GetSoftSelectAdorners()
        {
            // Without a model, no adorners are produced and the mapping popup is not considered.
            if (Model == null)
            {
                return Enumerable.Empty<Adorner>();
            }

            var activeAdorners = base.GetSoftSelectAdorners().ToList();
            if (ShowMappingControl)
            {
                // Disable after launching. Only want to launch once
                ShowMappingControl = false;
                // The flag is already cleared at this point. If there is no
                // CompositeGraphToolsModelBase follower, or its view model is not a
                // CompositeGraphToolsViewModelBase, the popup is skipped for good.
                var ctbModel = _model.FollowerControls.OfType<CompositeGraphToolsModelBase>().FirstOrDefault();
                if (EditControl.FindOrCreateViewModelForModel(null, ctbModel) is not CompositeGraphToolsViewModelBase ctbViewModel)
                {
                    return activeAdorners;
                }
                ctbViewModel.ShowChannelSelectionPopup();
            }
            return activeAdorners;
        }

        /// <inheritdoc/>
        protected override void HistoryGroupContentHelper(ICommandPresentationContext context)
        {
            // The history group uses high-speed history units and the chart visible-range command
            // instead of the base content.
            HmiGraphCommands.AddDataHistoryCommand(context, MaxVisibility, Resources.LocalizedStrings.HmiGraphCommands_HighSpeedHistoryLengthUnits,
                HmiGraphCommands.ChartVisibleRangeCommand);
        }
    }
}
