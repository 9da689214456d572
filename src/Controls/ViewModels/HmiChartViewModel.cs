/*
 * A chart view model that drives a ChartDataStrategy and, through IChartDataSink, gives it the
 * model's history length, message clearing and stream checks. InitializeDataStrategy creates the
 * strategy before calling the base initialization. The configuration pane gets a history group
 * whose length is capped by HistoryLengthCap. Soft selection builds a mapping-control adorner that
 * forwards node selections to SelectedChannelsChanged, and places it ahead of the base adorners.
 */
using NationalInstruments.Core;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.Commands;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;
using NationalInstruments.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using NationalInstruments.Controls;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using NationalInstruments.Controls.Rendering;
using NationalInstruments.Hmi.Core.Controls.Mapping;
using NationalInstruments.DataTypes;
using NationalInstruments.CBSCommon.MeasurementValueFormatter;
using NationalInstruments.Controls.Primitives;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// This class represents a HmiChartViewModel.
    /// </summary>
    public class HmiChartViewModel : HmiGraphViewModel, IChartDataSink, INotifyPropertyChanged
    {
        private readonly HmiChartModel _model;

        /// <summary>
        /// Constructs a new instance of the HmiChartViewModel.
        /// </summary>
        public HmiChartViewModel(HmiChartModel model)
            : base(model)
        {
            _model = model;
        }

        /// <inheritdoc />
        public override IGraphDataStrategy DataStrategy
            => ChartDataStrategy;

        /// <inheritdoc />
        protected ChartDataStrategy ChartDataStrategy { get; set; }

        /// <inheritdoc />
        protected internal override void InitializeDataStrategy()
        {
            // The strategy is assigned before base.InitializeDataStrategy runs, so anything the
            // base reads through DataStrategy sees it.
            ChartDataStrategy = new ChartDataStrategy();
            ChartDataStrategy.Initialize(this);
            base.InitializeDataStrategy();
        }

        /// <inheritdoc />
        public uint HistoryLength => _model.HistoryLength;
        /// <inheritdoc />
        public const uint HistoryLengthCap = 10000000;

        /// <inheritdoc />
        public void ClearChannelConfigurationMessages()
        {
            _model.ClearChannelConfigurationMessages();
        }

        /// <inheritdoc />
        protected override CartesianAxisModel CreateAxis()
        {
            return HmiChartAxisModel.Create(ElementCreateInfo.ForNew);
        }

        /// <inheritdoc />
        protected override void HistoryGroupContentHelper(ICommandPresentationContext context)
        {
            using (context.AddGroup(HmiGraphCommands.DataHistoryGroupCommand))
            {
                // History length is limited to the range 1 to 10,000,000. The visible range runs
                // from MinimumTimeAxisVisibilityRange to 100000.0.
                context.Add(HmiGraphCommands.ChartHistoryLengthCommand, new NumericTextBoxFactory(NITypes.UInt32, Range.Create<uint>(1, HistoryLengthCap)));
                context.Add(HmiGraphCommands.ChartVisibleRangeCommand, new NumericTextBoxFactory(NITypes.Double, Range.Create<double>(HmiGraphCommands.MinimumTimeAxisVisibilityRange, 100000.0)));
            }
        }

        /// <inheritdoc />
        public override void GraphPartsCommandContentHelper(ICommandPresentationContext context)
        {
            GraphCommands.AddGraphPartCommandsContent(context, titles: true, scale: true, legend: true, scaleLegend: true);
        }

        /// <inheritdoc />
        protected override void PlotRemoved(HmiGraphPlotModel plot)
        {
            // A removed plot's data is cleared only when the run-time provider isn't connected;
            // while it is connected, the data is kept.
            if (Host.ActiveRunTimeServiceProvider().Status != RunTimeProviderStatus.Connected)
            {
                ChartDataStrategy.ClearData(plot);
            }
        }

        /// <inheritdoc />
        public void CheckForInvalidStreams()
        {
            _model.CheckForInvalidStreams();
        }

        /// <inheritdoc />
        public override IEnumerable<Adorner> GetSoftSelectAdorners()
        {
            var softSelectAdorners = new Collection<Adorner>();
            // A null model yields an empty collection, and the base adorners aren't added either.
            if (Model == null)
            {
                return softSelectAdorners;
            }

            // The channel names are supplied through the GetChannelNames delegate, which returns
            // SelectedChannels when called.
            var mappingControl = Host.GetSharedExportedValue<IMappingControlProvider>()
                .CreateMappingControl(GetChannelNames, MappingControlOptions);

            // WeakEventManager holds the handler weakly, so the mapping control's event doesn't
            // keep this view model alive.
            WeakEventManager<IMappingControl, SelectedNodesEventArgs>.AddHandler(
                mappingControl, nameof(IMappingControl.SelectedNodesChanged), SelectedChannelsChanged);

            var visualToAdorn = VisualToAdorn;
            var adorner = Host.GetSharedExportedValue<IMappingControlProvider>()
                .CreateMappingSoftSelectAdorner(visualToAdorn, Placement.Underlay, mappingControl, this);
            if (adorner != null)
            {
                softSelectAdorners.Add(adorner);
                // ShowMappingControl is reset before the control is opened, so later adorner
                // builds don't reopen it; this happens only while the chart is selected.
                if (ShowMappingControl && (adorner is MappingButtonAdorner) && IsSelected)
                {
                    ShowMappingControl = false;
                    ((MappingButtonAdorner) adorner).OpenMappingControl();
                }
            }

            // The mapping adorner comes before the base adorners in the returned collection.
            softSelectAdorners.AddRange(base.GetSoftSelectAdorners());

            return softSelectAdorners;
        }

        /// <summary>
        /// The visual is looked up again each time it is read.
        /// </summary>
        PlatformVisual VisualToAdorn => DesignerNodeHelpers.GetVisualForViewModel(this);

        private IList<string> GetChannelNames()
        {
            return SelectedChannels;
        }
    }
}
