/*
 * A graph view model for the FFT graph that keeps DecimatedGraphViewModel's view and popup
 * formatting but swaps in a PowerSpectrumGraphDataStrategy. DataStrategy, MaxPeak,
 * FrequencyOfMaxPeak and BuildPlotInfo all read the strategy field, so InitializeDataStrategy must
 * run before any of them is used. The configuration pane gains frequency, averaging and Y-axis
 * groups on top of the base content. A change in holding state pushes the model's HoldingData to
 * every Y axis and captures the current range for the axes' restriction checks.
 */
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.DataTypes;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.SourceModel;
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Controls.Commands;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls;
using NationalInstruments.CBSCommon.MeasurementValueFormatter;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// This class represents a FFTGraphViewModel.
    /// </summary>
    public class FFTGraphViewModel : DecimatedGraphViewModel
    {
        /// <summary>
        /// This is set only in InitializeDataStrategy and is null until then.
        /// </summary>
        private PowerSpectrumGraphDataStrategy _powerSpectrumGraphStrategy;
        /// <summary>
        /// The typed copy lets HoldingData be read without casting Model.
        /// </summary>
        private readonly FFTGraphModel _model;

        /// <summary>
        /// Data types that the FFT Graph accepts as mapped data
        /// </summary>
        protected internal override IReadOnlyList<NIType> AllowedMappingDataTypes{
            get{
                // Only double analog waveforms can be mapped; each get returns a new array.
                return new[] {NITypes.DoubleAnalogWaveform};
            }
        }
        /// <summary>
        /// Constructs a new instance of the FFTGraphViewModel.
        /// </summary>
        /// <param name="model">The model</param>
        public FFTGraphViewModel(FFTGraphModel model) : base(model)
        {
            _model = model;
        }
        
        /// <inheritdoc />
        protected override CartesianAxisModel CreateAxis()
        {
            // This returns the FFT axis model instead of the decimated axis model created by the
            // base class.
            return FFTGraphAxisModel.Create(ElementCreateInfo.ForNew);
        }

        /// <inheritdoc />
        protected internal override void InitializeDataStrategy()
        {
            // This replaces the base initialization rather than extending it, so only the power
            // spectrum strategy is created.
            _powerSpectrumGraphStrategy = new PowerSpectrumGraphDataStrategy();
            _powerSpectrumGraphStrategy.Initialize(this);
        }

        /// <summary>
        /// Gets the frequency of maximum peak for plots.
        /// </summary>
        public IReadOnlyList<double> FrequencyOfMaxPeak => _powerSpectrumGraphStrategy.FrequencyOfMaximum;

        /// <summary>
        /// Gets the maximum peak for plots.
        /// </summary>
        public IReadOnlyList<double> MaxPeak => _powerSpectrumGraphStrategy.DisplayedMaximum;

        /// <inheritdoc />
        protected override IList<string> BuildPlotInfo(HmiGraphPlotViewModel nearestPlotViewModel)
        {
            var popupContentList = new List<string>();
            var label = nearestPlotViewModel.PlotElement.Label.ToString();
            popupContentList.Add(label);
            var plotModel = nearestPlotViewModel.PlotModel;
            // The channel's position in Channels selects its entry in the strategy's per-channel
            // lists.
            var channelIndex = Channels.IndexOf(plotModel.Channel);
            // BuildPopupInfoString sets the formatter's units on each call, so the decibel and
            // hertz units don't carry over between lines.
            var maxString = BuildPopupInfoString(LocalizedStrings.PlotInfo_Peak, MaxPeak[channelIndex], LocalizedStrings.PlotInfo_DecibelUnit);
            popupContentList.Add(maxString);
            var freqOfMaxString = BuildPopupInfoString(LocalizedStrings.PlotInfo_PeakHz, FrequencyOfMaxPeak[channelIndex], LocalizedStrings.PlotInfo_HertzUnit);
            popupContentList.Add(freqOfMaxString);
            return popupContentList;
        }

        /// <inheritdoc />
        public override IGraphDataStrategy DataStrategy => _powerSpectrumGraphStrategy;

        /// <inheritdoc />
        public override bool IsMultiChannelSelection => false;

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);

            using (context.AddConfigurationPaneContent())
            {
                using (context.AddGroup(HmiGraphCommands.VisualStyleCommand))
                {
                    // The default plot style gallery is swapped for the negative-infinity plot
                    // style gallery.
                    context.Remove(GraphPlotCommands.DefaultCartesianPlotStyleCommand);
                    context.Add(GraphPlotCommands.NegativeInfinityPlotStyleCommand, GalleryFactory.ForConfigurationPane);
                }
                using (context.AddGroup(FFTGraphCommands.FrequencySettingGroupCommand))
                {
                    context.Add(FFTGraphCommands.WindowTypeCommand, ChoiceComboBoxFactory.ForConfigurationPane);
                    // The lower bound of the frequency resolution box comes from the model's
                    // FrequencyResolutionMin, and the box has no practical upper bound.
                    context.Add(FFTGraphCommands.FrequencyResolutionCommand, new NumericTextBoxFactory(NITypes.Double,
                        NationalInstruments.Controls.Range.Create<double>(((FFTGraphModel)Model).FrequencyResolutionMin, double.MaxValue),
                        1.0, true, Unit.Hertz.ToAbbreviation()));
                }
                using (context.AddGroup(FFTGraphCommands.AveragingGroupCommand))
                {
                    context.Add(FFTGraphCommands.AveragingTypeCommand, ChoiceComboBoxFactory.ForConfigurationPane);
                    // The average-number box takes UInt32 input with no explicit range.
                    context.Add(FFTGraphCommands.AverageNumberCommand, new NumericTextBoxFactory(NITypes.UInt32));
                    context.Add(FFTGraphCommands.WeightingTypeCommand, ChoiceComboBoxFactory.ForConfigurationPane);
                }
                using (context.AddGroup(FFTGraphCommands.YAxisGroupCommand))
                {
                    context.Add(FFTGraphCommands.DbOnCommand, CheckBoxFactory.ForConfigurationPane);
                }
                // The visual style group is opened a second time to remove plot highlighting.
                using (context.AddGroup(HmiGraphCommands.VisualStyleCommand))
                {
                    context.Remove(HmiGraphCommands.EnablePlotHighlightingCommand);
                }
            }
        }

        /// <inheritdoc />
        protected override void HistoryGroupContentHelper(ICommandPresentationContext context)
        {
        }

        /// <inheritdoc />
        protected override void UpdateAxisBasedOnHoldingStateCore()
        {
            // foreach casts each Y axis view model to DecimatedGraphAxisViewModel, so any other
            // type throws.
            foreach (DecimatedGraphAxisViewModel axis in YAxisViewModels)
            {
                axis.OnHeld(_model.HoldingData);
            }

            if (_model.HoldingData)
            {
                // The range is captured only when holding starts; releasing the hold leaves the
                // last captured value in place.
                TimeAxisRangeWhenHeld = Range;
            }
        }

        /// <inheritdoc />
        public override IEnumerable<string> FilterContextMenuCommands()
        {
            var commandList = base.FilterContextMenuCommands().ToList();
            // The add-Y-axis command is appended by its string id.
            commandList.Add("NI.ControlCommands:ScaleLegendAddYAxis");
            return commandList;
        }
    }
}
