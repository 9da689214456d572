/*
 * Adapts DecimatedGraphViewModel for an XY graph. Only double analog waveforms can be mapped, new
 * axes are XYGraphAxisModel instances, and data handling goes to an XYGraphDataStrategy. When
 * exactly one element is selected, the configuration pane offers separate X and Y data source
 * commands in place of the single one. Plot matching pins the first plot to the first channel
 * before the base matches the rest. The data history group shows a resample rate and an XY history
 * length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeasurementObject = NationalInstruments.Hmi.Core.Controls.Models.XYGraphModel;

using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Controls.Design;
using NationalInstruments.Design;
using NationalInstruments.Controls;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Controls.Graphs;
using System.Windows;
using NationalInstruments.Hmi.Core.Controls.Mapping;
using NationalInstruments.Core;
using NationalInstruments.SourceModel;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.DataTypes;
using System.Collections;
using NationalInstruments.Controls.Graphs.Designer;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Controls.Numerics.Designer;
using NationalInstruments.CBSCommon.MeasurementValueFormatter;
using NationalInstruments.PanelCommon.Design;
using NationalInstruments.Design.Commands;
using NationalInstruments.CBSCommon.Modeling;


namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// View model for the XYGraph
    /// </summary>
    public class XYGraphViewModel : DecimatedGraphViewModel
    {
        /// <summary>
        /// Stays null until InitializeDataStrategy runs, and DataStrategy returns it as it is.
        /// </summary>
        private XYGraphDataStrategy _xyGraphStrategy;

        /// <summary>
        /// Initializes a new instance of the XYGraphViewModel class.
        /// </summary>
        /// <param name="model">The model for the view model.</param>
        public XYGraphViewModel(MeasurementObject model)
            : base(model)
        {
        }

        /// <inheritdoc/>
        protected internal override IReadOnlyList<NIType> AllowedMappingDataTypes
        {
            get
            {
                // A new one-element array is built on every read.
                return new[]
                {
                    NITypes.DoubleAnalogWaveform
                };
            }
        }

        /// <inheritdoc />
        protected override CartesianAxisModel CreateAxis()
        {
            // Each axis the graph creates is an XY axis built for a new element.
            return XYGraphAxisModel.Create(ElementCreateInfo.ForNew);
        }

        /// <inheritdoc />
        protected internal override void InitializeDataStrategy()
        {
            // The strategy is created and then bound to this view model. DataStrategy only returns
            // a usable strategy after both steps.
            _xyGraphStrategy = new XYGraphDataStrategy();

            _xyGraphStrategy.Initialize(this);
        }

        /// <inheritdoc />
        public override IGraphDataStrategy DataStrategy
        {
            get { return _xyGraphStrategy; }
        }

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);

            using (context.AddConfigurationPaneContent())
            {
                // With several elements selected, the data sources group keeps whatever the base
                // added.
                if (context.Selection.HasExactly(1))
                {
                    using(context.AddGroup(MappingCommands.DataSourcesGroupCommand))
                    {
                        // The generic data source command is removed so only the X and Y commands
                        // appear.
                        context.Remove(MappingCommands.SetDataSourceCommand);

                        var xMappingControl = CompositeXYGraphToolsViewModel.CreateXMappingControl(this);
                        context.Add(MappingCommands.SetXDataSourceCommand, new MultipleMappingVisualFactory(xMappingControl));

                        var yMappingControl = CompositeXYGraphToolsViewModel.CreateYMappingControl(this);
                        context.Add(MappingCommands.SetYDataSourceCommand, new MultipleMappingVisualFactory(yMappingControl));

                    }
                }
            }
        }

        /// <inheritdoc />
        protected override IList<string> BuildPlotInfo(HmiGraphPlotViewModel nearestPlotViewModel)
        {
            var plotInfo = new List<string>();

            // The plot info holds a single entry: the nearest plot's label.
            var channelIdentifier = nearestPlotViewModel.PlotElement.Label.ToString();
            plotInfo.Add(channelIdentifier);

            return plotInfo;
        }

        /// <inheritdoc />
        protected internal override void MatchPlotsToChannels(IReadOnlyList<HmiGraphPlotModel> plots, IList<string> channels, out ICollection<string> plotsToAdd, out ICollection<HmiGraphPlotModel> plotsToRemove)
        {
            // Copies are made so the removals below leave the caller's lists untouched.
            List<HmiGraphPlotModel> extraPlots = plots.ToList();
            List<string> extraChannels = channels.ToList();

            if (extraChannels.Count == 0)
            {
                // A placeholder keeps the first plot assigned when there are no channels. Example:
                // plots [P0, P1] with no channels gives P0 the placeholder, and the base receives
                // [P1] and an empty list.
                extraChannels.Add("\"Unset\"");
            }

            // Match the Y-axis first. 
            extraPlots[0].Channel = extraChannels[0];
            // At least one plot is expected. The first plot and channel are dropped so the base
            // matches only the remainder.
            extraPlots.RemoveAt(0);
            extraChannels.RemoveAt(0);

            base.MatchPlotsToChannels(extraPlots, extraChannels, out plotsToAdd, out plotsToRemove);
        }

        /// <inheritdoc/>
        public override void ModelPropertyChanged(SourceModel.Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);

            // These two properties get change notifications on this view model as well.
            if (propertyName == "XYHistoryLength" || propertyName == "ResampleRate")
            {
                NotifyPropertyChanged(propertyName);
            }
        }

        /// <inheritdoc/>
        protected override void HistoryGroupContentHelper(ICommandPresentationContext context)
        {
            using (context.AddGroup(HmiGraphCommands.DataHistoryGroupCommand))
            {
                // The resample rate input accepts 1 to 10000 Hz.
                var range = new NationalInstruments.Controls.Range<double>(1d, 10000d);
                AddNumericPropertyCommand(context, HmiGraphCommands.ResampleRateCommand, range, Unit.Hertz);
            }

            // The XY history length command is shown using MaxVisibility.
            HmiGraphCommands.AddDataHistoryCommand(context, MaxVisibility, LocalizedStrings.HmiGraphCommands_HighSpeedHistoryLengthUnits, HmiGraphCommands.XYGraphHistoryLengthCommand);
        }

        private static void AddNumericPropertyCommand(ICommandPresentationContext context, ICommandEx command, NationalInstruments.Controls.Range<double> range, Unit unit)
        {
            // The factory edits a double within the given range and shows the unit's abbreviation.
            context.Add(command, new NumericTextBoxFactory(NITypes.Double, range)
            {UnitAnnotations = unit.ToAbbreviation()});
        }

        /// <summary>
        /// Override does nothing, because we should never need to set autoscale with the data history.
        /// </summary>
        protected override void UpdateAxisBasedOnHoldingStateCore()
        {
         
        }

        /// <summary>
        /// Filters data history related commands from the base. 
        /// </summary>
        /// <returns>Filtered commands. </returns>
        public override IEnumerable<string> FilterContextMenuCommands()
        {
            // The base list is copied and the add-Y-axis command id is appended as a literal
            // string.
            var filteredCommands = base.FilterContextMenuCommands().ToList();
            filteredCommands.Add("NI.ControlCommands:ScaleLegendAddYAxis");
            return filteredCommands;
        }
    }
}
