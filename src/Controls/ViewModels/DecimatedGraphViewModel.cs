using NationalInstruments.Core;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.Commands;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.ApplicationSettings;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.SourceModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using NationalInstruments.CBSCommon.MeasurementValueFormatter;
using NationalInstruments.Controls.Primitives;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Represents an engine history based graph view model.
    /// </summary>
    public class DecimatedGraphViewModel : StreamingGraphViewModel, IDecimatedGraphDataSink
    {
        private DecimatedStreamingGraphDataStrategy _decimatedStreamingGraphDataManager;

        /// <summary>
        /// Gets the maximum visibility
        /// </summary>
        public override double MaxVisibility => EngineHistoryApplicationSettings.GetFullResolutionBufferLength(Host);

        /// <summary>
        /// One formatter is shared by all popup strings; BuildPopupInfoString overwrites its units
        /// each call.
        /// </summary>
        private readonly DoubleValueFormatter _formatter =
            DoubleValueFormatter.CreateDefault(new UnscaledCustomUnits(string.Empty));

        /// <summary>
        /// Constructs a new instance of the DecimatedGraphViewModel.
        /// </summary>
        /// <param name="model">The model</param>
        public DecimatedGraphViewModel(DecimatedGraphModel model) : base(model) { }

        /// <inheritdoc />
        public override object CreateView()
        {
            var graph = (Graph)base.CreateView();
            // The rendered graph stops processing updates while it is not loaded.
            graph.SetValue(GraphConfiguration.ProcessUpdatesWhenUnloadedProperty, false);
            return graph;
        }

        /// <inheritdoc />
        protected override CartesianAxisModel CreateAxis()
        {
            return DecimatedGraphAxisModel.Create(ElementCreateInfo.ForNew);
        }

        /// <inheritdoc />
        protected internal override void InitializeDataStrategy()
        {
            // IsLongTerm is read once here, so a subclass override must return its final value
            // before initialization.
            _decimatedStreamingGraphDataManager = new DecimatedStreamingGraphDataStrategy
            {
                IsLongTerm = IsLongTerm
            };
            _decimatedStreamingGraphDataManager.Initialize(this);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a long term view model.
        /// </summary>
        protected virtual bool IsLongTerm { get; }

        /// <summary>
        /// Gets the lower bound for plots.
        /// </summary>
        public override double LowerBound => _decimatedStreamingGraphDataManager.LowerBound;

        /// <summary>
        /// Gets the upper bound for plots.
        /// </summary>
        public override double UpperBound => _decimatedStreamingGraphDataManager.UpperBound;

        /// <summary>
        /// Gets the minimum values for plots.
        /// </summary>
        public IReadOnlyList<double> MinValue => _decimatedStreamingGraphDataManager.DisplayedMinimum;

        /// <summary>
        /// Gets the maximum values for plots.
        /// </summary>
        public IReadOnlyList<double> MaxValue => _decimatedStreamingGraphDataManager.DisplayedMaximum;

        /// <inheritdoc />
        public override IGraphDataStrategy DataStrategy => _decimatedStreamingGraphDataManager;

        /// <summary>
        /// Gets the width of the plot area
        /// </summary>
        public double PlotAreaWidth => ((DecimatedGraphModel)Model).PlotAreaWidth;

        /// <inheritdoc/>
        public override void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            // The model's change is re-raised under the view model's own property name so bindings
            // to PlotAreaWidth refresh.
            if (propertyName == nameof(PlotAreaWidth))
            {
                NotifyPropertyChanged(nameof(PlotAreaWidth));
            }

            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);
        }

        /// <inheritdoc />
        protected override void PlotRemoved(HmiGraphPlotModel plot)
        {
            // When the last remaining plot is being removed, the whole backing buffer and data
            // source are dropped instead of one plot's data.
            if (GetHmiPlotCount() <= 1)
            {
                // If there are no longer any plots
                _decimatedStreamingGraphDataManager?.ClearBackingBuffer();
                DataSource = null;
            }
            else
            {
                _decimatedStreamingGraphDataManager?.ClearData(plot);
            }
        }

        /// <inheritdoc/>
        protected override IList<string> BuildPlotInfo(HmiGraphPlotViewModel nearestPlotViewModel)
        {
            //Get Name
            var popupContentList = new List<string>();
            var label = nearestPlotViewModel.PlotElement.Label.ToString();
            popupContentList.Add(label);

            // Get the plot's model's units, and use that to set the units of the formatter
            var plotModel = (HmiGraphPlotModel)nearestPlotViewModel.Model;
            // A channel not found in Channels gives -1 and the min and max lookups throw.
            var channelIndex = Channels.IndexOf(plotModel.Channel);
            var units = plotModel.NotificationService.Units;

            //Get Max
            var maxString = BuildPopupInfoString(LocalizedStrings.PlotInfo_Max, MaxValue[channelIndex], units);
            popupContentList.Add(maxString);
            //Get Min
            var minString = BuildPopupInfoString(LocalizedStrings.PlotInfo_Min, MinValue[channelIndex], units);
            popupContentList.Add(minString);

            return popupContentList;
        }

        /// <summary>
        /// Builds a formatted string that specifies a value along with a label and a unit
        /// </summary>
        protected string BuildPopupInfoString(string label, double value, string unit)
        {
            // Units are set on the shared formatter just before formatting, so each call shows its
            // own unit.
            _formatter.Units = new UnscaledCustomUnits(unit);
            var formattedValue = _formatter.FormatValueWithUnit(value, new ValuePresenterArgs(null, CultureInfo.CurrentCulture));

            // For example label "Max" and formatted value "5 V" give "Max 5 V".
            var formattedString = label + " " + formattedValue;
            return formattedString;
        }
    }
}
