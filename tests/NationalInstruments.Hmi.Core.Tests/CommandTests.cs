/*
 * Checks the configuration-pane and context-menu commands against real control models loaded from
 * a screen file. Each test writes a small screen to a temporary file and opens it through
 * ScreenDocument with a host from HostCatalog. It wraps the loaded elements in ElementViewModel as
 * the selection and drives commands through ShellCommandInstance's CanExecute and Execute.
 * CanExecute is also how the commands report their state: it writes IsChecked, Chosen, Choices,
 * Visible or Text into the parameter passed in, and the tests read those values back after calling
 * it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Host;
using NationalInstruments.Controls;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using Xunit;

namespace NationalInstruments.Hmi.Core.Tests
{
    /// <summary>The configuration-pane commands run on controls selected as the editor selects them: their view models.</summary>
    public class CommandTests
    {
        /// <summary>
        /// Wraps the markup in a Screen whose ScreenSurface is 800 by 600 at the origin, writes it
        /// to a new temporary file and opens it as a document. It returns the surface's components
        /// as a list, and the tests index that list in the order the controls appear in the markup
        /// string.
        /// </summary>
        private static async Task<List<Element>> OpenAsync(string controls)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, $"<Screen xmlns='{CoreConstants.ConfigurationBasedSoftwareNamespace}'><ScreenSurface Left='0' Top='0' Width='800' Height='600'>{controls}</ScreenSurface></Screen>");
            var document = await ScreenDocument.OpenAsync(path, HostCatalog.Compose());
            return document.Screen.ScreenSurface.Components.ToList();
        }

        /// <summary>
        /// Builds the selection the way the editor presents it, one ElementViewModel per model in
        /// argument order; called with no models it gives an empty selection.
        /// </summary>
        private static IViewModel[] Select(params Element[] models) => models.Select(m => (IViewModel)new ElementViewModel(m)).ToArray();

        /// <summary>
        /// Each call wraps the command in a new ShellCommandInstance and passes a new
        /// DocumentEditSite, with null in the host argument.
        /// </summary>
        private static bool CanRun(ICommandEx command, ICommandParameter parameter, IEnumerable<IViewModel> selection) =>
            new ShellCommandInstance(command).CanExecute(parameter, selection, null, new DocumentEditSite());

        /// <summary>
        /// Runs Execute directly without calling CanRun first, so any refusal seen after a Run is
        /// made by the command while it executes.
        /// </summary>
        private static void Run(ICommandEx command, ICommandParameter parameter, IEnumerable<IViewModel> selection) =>
            new ShellCommandInstance(command).Execute(parameter, selection, null, new DocumentEditSite());

        /// <summary>
        /// Reads a checkable command's state by letting CanExecute fill a fresh parameter. The bool
        /// that CanExecute returns is ignored, so this reports only what the command wrote into
        /// IsChecked.
        /// </summary>
        private static bool? Checked(ICommandEx command, IEnumerable<IViewModel> selection)
        {
            var parameter = new CheckableCommandParameter();
            CanRun(command, parameter, selection);
            return parameter.IsChecked;
        }

        /// <summary>LEDs that are indicators: a control (input) always reads its channel as true when not zero.</summary>
        private static async Task<List<ChannelBooleanLedModel>> IndicatorLedsAsync(int count)
        {
            // Repeats the LED tag count times, so a count of 2 gives two ChannelLED elements;
            // every component is cast, so the markup must hold LEDs only.
            var leds = (await OpenAsync(string.Concat(Enumerable.Repeat("<ChannelLED />", count)))).Cast<ChannelBooleanLedModel>().ToList();
            leds.ForEach(led => led.Directionality = Directionality.Output);
            return leds;
        }

        [Fact]
        public async Task BooleanRangeBehaviourIsSetOnTheSelectedLeds()
        {
            var leds = await IndicatorLedsAsync(2);
            var selection = Select(leds.ToArray());

            // The mode command is run with an unset parameter and still selects TrueOutsideBounds
            // on every selected LED.
            Run(BooleanCommands.TrueOutsideBounds, new CheckableCommandParameter(), selection);
            Run(BooleanCommands.LowerBoundCommand, new ValueCommandParameter { Value = -2.0 }, selection);
            Run(BooleanCommands.ToggleLatchCommand, new CheckableCommandParameter { IsChecked = true }, selection);

            Assert.All(leds, led => Assert.Equal(BooleanRangeBehaviorState.TrueOutsideBounds, led.BooleanRangeBehavior));
            Assert.All(leds, led => Assert.Equal(-2.0, led.LowerChannelBound));
            Assert.All(leds, led => Assert.True(led.CanLatch));
            // After the run, CanExecute reports the chosen mode as checked and the other mode as
            // unchecked, read from the models.
            Assert.True(Checked(BooleanCommands.TrueOutsideBounds, selection));
            Assert.False(Checked(BooleanCommands.TrueInsideBounds, selection));
        }

        [Fact]
        public async Task BoundsAreRefusedAcrossEachOtherAndShownOnlyInTheirModes()
        {
            var led = (await IndicatorLedsAsync(1)).Single();
            var selection = Select(led);
            // A valid pair is set first (upper 10, lower 2), so each later edit is checked against
            // an existing opposite bound.
            Run(BooleanCommands.UpperBoundCommand, new ValueCommandParameter { Value = 10.0 }, selection);
            Run(BooleanCommands.LowerBoundCommand, new ValueCommandParameter { Value = 2.0 }, selection);

            // A lower bound of 11 would pass the upper bound of 10, and an upper bound of 1 would
            // fall below the lower bound of 2. Both runs are expected to leave the pair at (2, 10)
            // without throwing.
            Run(BooleanCommands.LowerBoundCommand, new ValueCommandParameter { Value = 11.0 }, selection);
            Run(BooleanCommands.UpperBoundCommand, new ValueCommandParameter { Value = 1.0 }, selection);
            Assert.Equal((2.0, 10.0), (led.LowerChannelBound, led.UpperChannelBound));

            // In TrueEqualTo mode the single bound command is offered and the lower bound command
            // is not.
            led.BooleanRangeBehavior = BooleanRangeBehaviorState.TrueEqualTo;
            // The same parameter instance is kept so it can be checked again after a refused
            // CanExecute.
            var single = new ValueCommandParameter();
            Assert.True(CanRun(BooleanCommands.SingleBoundCommand, single, selection));
            Assert.False(CanRun(BooleanCommands.LowerBoundCommand, new ValueCommandParameter(), selection));
            Run(BooleanCommands.SingleBoundCommand, new ValueCommandParameter { Value = 3.0 }, selection);
            Assert.Equal(3.0, led.SingleChannelBound);

            // Once the LED is read-only, the single bound command is refused and the parameter's
            // Value is expected to be null.
            led.Directionality = Directionality.ReadOnly;
            Assert.False(CanRun(BooleanCommands.SingleBoundCommand, single, selection));
            Assert.Null(single.Value);
        }

        [Fact]
        public async Task ControlsSwitchBetweenControlAndIndicator()
        {
            var models = await OpenAsync("<ChannelGauge /><ChannelLED />");
            var selection = Select(models.ToArray());
            // The choice parameter is reached through the command class rather than passed in, so
            // the command runs with a null parameter and reads Chosen from this object.
            var choice = (ChoiceCommandParameter)ConfigurationBasedSoftwareControlIndicatorCommands.ControlIndicatorCommandParameter;

            // Out is set on the shared choice before the run; both the gauge and the LED become
            // indicators.
            choice.Chosen = Directionality.Out;
            Run(ConfigurationBasedSoftwareControlIndicatorCommands.ControlIndicatorCommand, null, selection);
            Assert.Equal(new[] { Directionality.Out, Directionality.Out }, models.Select(m => ((UIModel)m).Directionality).ToArray());
            // CanExecute on a selection that agrees writes their common directionality back into
            // the shared choice.
            Assert.True(CanRun(ConfigurationBasedSoftwareControlIndicatorCommands.ControlIndicatorCommand, null, selection));
            Assert.Equal(Directionality.Out, choice.Chosen);

            // For an indicator the context menu holds exactly one command. Running it makes the
            // gauge a control (InOut), after which the menu offers SetControlToIndicatorCommand
            // instead.
            var toControl = ConfigurationBasedSoftwareControlIndicatorCommands.GetContextMenuCommands((UIModel)models[0]).Single();
            toControl.Execute(null, Select(models[0]), null, new DocumentEditSite());
            Assert.Equal(Directionality.InOut, ((UIModel)models[0]).Directionality);
            Assert.Equal(ConfigurationBasedSoftwareControlIndicatorCommands.SetControlToIndicatorCommand, ConfigurationBasedSoftwareControlIndicatorCommands.GetContextMenuCommands((UIModel)models[0]).Single().Command);
        }

        [Fact]
        public async Task ControlIndicatorChoiceIsEmptyForMixedOrUndirectedSelections()
        {
            var models = await OpenAsync("<ChannelGauge /><ChannelSlider /><HmiChart />");
            var choice = (ChoiceCommandParameter)ConfigurationBasedSoftwareControlIndicatorCommands.ControlIndicatorCommandParameter;
            ((UIModel)models[0]).Directionality = Directionality.InOut;
            ((UIModel)models[1]).Directionality = Directionality.Out;

            // A control and an indicator together can still take the command, but the shared
            // choice becomes Invalid because they have no common value.
            Assert.True(CanRun(ConfigurationBasedSoftwareControlIndicatorCommands.ControlIndicatorCommand, null, Select(models[0], models[1])));
            Assert.Equal(Directionality.Invalid, choice.Chosen);
            // The chart is refused by the command and gets no context-menu commands.
            Assert.False(CanRun(ConfigurationBasedSoftwareControlIndicatorCommands.ControlIndicatorCommand, null, Select(models[2])));
            Assert.Empty(ConfigurationBasedSoftwareControlIndicatorCommands.GetContextMenuCommands((UIModel)models[2]));
        }

        [Fact]
        public async Task NumericDisplayFormatSetsRadixAndRepresentation()
        {
            var boxes = (await OpenAsync("<ChannelNumericTextBox /><ChannelNumericTextBox />")).Cast<NumericControlModel>().ToList();
            var selection = Select(boxes.ToArray());
            var choice = new ChoiceCommandParameter();

            // For two boxes as loaded, CanExecute fills six choices and picks
            // FloatingPointDecimal.
            Assert.True(CanRun(DisplayFormatCommands.SetDisplayFormatCommand, choice, selection));
            Assert.Equal(6, choice.Choices.Count());
            Assert.Equal(NumericTextBoxDisplayFormat.FloatingPointDecimal, choice.Chosen);

            // One format choice sets two properties on each box: Hexadecimal gives value type
            // Int64 and radix Hexadecimal.
            choice.Chosen = NumericTextBoxDisplayFormat.Hexadecimal;
            Run(DisplayFormatCommands.SetDisplayFormatCommand, choice, selection);
            Assert.All(boxes, box => Assert.Equal((NITypes.Int64, RadixBase.Hexadecimal), (box.ValueType, box.Radix)));
            // CanExecute maps the boxes' current settings back to a format, so Chosen reads
            // Hexadecimal again.
            CanRun(DisplayFormatCommands.SetDisplayFormatCommand, choice, selection);
            Assert.Equal(NumericTextBoxDisplayFormat.Hexadecimal, choice.Chosen);

            // SystemInternational puts the boxes back on Double with decimal radix, and reading
            // back still yields SystemInternational.
            choice.Chosen = NumericTextBoxDisplayFormat.SystemInternational;
            Run(DisplayFormatCommands.SetDisplayFormatCommand, choice, selection);
            Assert.All(boxes, box => Assert.Equal((NITypes.Double, RadixBase.Decimal), (box.ValueType, box.Radix)));
            CanRun(DisplayFormatCommands.SetDisplayFormatCommand, choice, selection);
            Assert.Equal(NumericTextBoxDisplayFormat.SystemInternational, choice.Chosen);
        }

        [Fact]
        public async Task DisplayFormatIsOfferedOnlyForOneNumericFamily()
        {
            var models = await OpenAsync("<ChannelNumericTextBox /><ChannelNumericTextBox /><ChannelLED />");
            var choice = new ChoiceCommandParameter { Chosen = NumericTextBoxDisplayFormat.Octal };
            // Only the first box is set to Octal, so the two boxes now differ.
            Run(DisplayFormatCommands.SetDisplayFormatCommand, choice, Select(models[0]));

            // With the second box still at its loaded format, the pair is refused and the choice
            // list comes back empty.
            Assert.False(CanRun(DisplayFormatCommands.SetDisplayFormatCommand, choice, Select(models[0], models[1])));
            Assert.Empty(choice.Choices);
            // A box together with an LED is refused, and the choice is hidden as well.
            Assert.False(CanRun(DisplayFormatCommands.SetDisplayFormatCommand, choice, Select(models[1], models[2])));
            Assert.False(choice.Visible);

            // With the second box set to Binary, the pair is offered again even though the formats
            // differ, and Chosen reports DoesNotMatch.
            choice.Chosen = NumericTextBoxDisplayFormat.Binary;
            Run(DisplayFormatCommands.SetDisplayFormatCommand, choice, Select(models[1]));
            Assert.True(CanRun(DisplayFormatCommands.SetDisplayFormatCommand, choice, Select(models[0], models[1])));
            Assert.Equal(NumericTextBoxDisplayFormat.DoesNotMatch, choice.Chosen);
        }

        [Fact]
        public async Task FftSettingsAreSetOnTheSelectedGraphs()
        {
            var graph = (FFTGraphModel)(await OpenAsync("<FFTGraph />")).Single();
            // The editor gives a graph its axes through the graph's own axis factory.
            var axis = (FFTGraphAxisModel)graph.CreateAxis(new ElementCreateInfo(graph.Host));
            axis.Orientation = SMOrientation.Vertical;
            graph.Axes.Add(axis);
            var selection = Select(graph);
            // The window choice is the Parameter of the command instance itself, reached by
            // casting. WindowTypeCommand is therefore run with a null parameter and reads Chosen
            // from here.
            var windows = (ChoiceCommandParameter)((ShellCommandInstance)FFTGraphCommands.WindowTypeCommand).Parameter;

            // Checking auto scale sets the axis adjuster to FitExactly, and reading it back
            // reports checked.
            Run(FFTGraphAxisCommands.SetAxisAutoScaleCommand, new CheckableCommandParameter { IsChecked = true }, Select(axis));
            Assert.Equal(RangeAdjuster.FitExactly, axis.Adjuster);
            Assert.True(Checked(FFTGraphAxisCommands.SetAxisAutoScaleCommand, Select(axis)));

            windows.Chosen = WindowType.BlackmanHarris;
            Run(FFTGraphCommands.WindowTypeCommand, null, selection);
            // The average count is given as an unsigned value, 8u, to match AverageNumber.
            Run(FFTGraphCommands.AverageNumberCommand, new ValueCommandParameter { Value = 8u }, selection);
            Run(FFTGraphCommands.FrequencyResolutionCommand, new ValueCommandParameter { Value = 0.5 }, selection);
            Run(FFTGraphCommands.DbOnCommand, new CheckableCommandParameter { IsChecked = false }, selection);

            Assert.Equal((WindowType.BlackmanHarris, 8u, 0.5, false), (graph.WindowType, graph.AverageNumber, graph.FrequencyResolution, graph.DbOn));
            // After the graph-level runs the adjuster is FitLoosely, so auto scale reads unchecked
            // again.
            Assert.False(Checked(FFTGraphAxisCommands.SetAxisAutoScaleCommand, Select(axis)));
            Assert.Equal(RangeAdjuster.FitLoosely, axis.Adjuster);
            // Each choice carries a display label next to its enum value.
            Assert.Equal("Blackman-Harris", windows.Choices.Single(c => Equals(c.Value, WindowType.BlackmanHarris)).Label);
            // Clearing Chosen and calling CanExecute restores it from the selected graph's
            // WindowType.
            windows.Chosen = null;
            CanRun(FFTGraphCommands.WindowTypeCommand, null, selection);
            Assert.Equal(WindowType.BlackmanHarris, windows.Chosen);
        }

        [Fact]
        public async Task AxisShowsTheDateAndLegendFollowsItsGraph()
        {
            // The chart is 300 high and holds one axis; the legend starts at 100 high.
            var models = await OpenAsync("<HmiChart Height='300'><HmiGraphAxis /></HmiChart><HmiChartPlotLegend Height='100' />");
            var chart = (HmiChartModel)models[0];
            var axis = chart.Components.OfType<HmiGraphAxisModel>().Single();
            var legend = (HmiGraphPlotLegendModel)models[1];
            // The legend is tied to the chart in code, not in the markup.
            legend.Graph = chart;

            Assert.False(Checked(HmiAxisCommands.ShowDateFormatCommand, Select(axis)));
            Run(HmiAxisCommands.ShowDateFormatCommand, new CheckableCommandParameter { IsChecked = true }, Select(axis));
            Run(HmiGraphPlotLegendCommands.LegendHeightFollowsGraphCommand, new CheckableCommandParameter { IsChecked = true }, Select(legend));

            // Showing the date swaps in the shared HorizontalTimeFormatWithDate presenter, which
            // is checked by reference.
            Assert.Same(HmiGraphAxisModel.HorizontalTimeFormatWithDate, axis.MajorDivisions.LabelPresenter);
            Assert.True(Checked(HmiAxisCommands.ShowDateFormatCommand, Select(axis)));
            // Following the graph copies the chart's height of 300 onto the legend, replacing its
            // 100.
            Assert.Equal((true, 300f), (legend.LegendHeightFollowsGraph, legend.Height));
        }

        [Fact]
        public async Task DataSourceShowsTheChannelsOfTheSelection()
        {
            var models = await OpenAsync("<ChannelGauge Channel='Throttle' /><HmiChart /><XYGraph />");
            var chart = (HmiGraphModel)models[1];
            var xy = (XYGraphModel)models[2];
            // The chart gets EngineSpeed then Throttle, and the XY graph gets Throttle then
            // EngineSpeed; the X and Y readings below depend on this order.
            foreach (var (graph, channel) in new[] { (chart, "EngineSpeed"), (chart, "Throttle"), (xy, "Throttle"), (xy, "EngineSpeed") })
            {
                // Plots as a loaded graph holds them (adding one through the graph picks a WPF colour).
                var plot = (HmiGraphPlotModel)graph.CreatePlot(new ElementCreateInfo(graph.Host));
                plot.Channel = channel;
                graph.Plots.Add(plot);
            }

            string Text(ICommandEx command, params Element[] selected)
            {
                // The text starts as "previous", so each result shows that CanExecute overwrote
                // it.
                var text = new TextCommandParameter { Text = "previous" };
                CanRun(command, text, Select(selected));
                return text.Text;
            }

            // The gauge on Throttle together with the chart reads Throttle, while the chart alone,
            // with two channels, reads the MultipleSourcesMapped string.
            Assert.Equal("Throttle", Text(MappingCommands.SetDataSourceCommand, models[0], chart));
            Assert.Equal(Resources.LocalizedStrings.MultipleSourcesMapped, Text(MappingCommands.SetDataSourceCommand, chart));
            // For the XY graph the X and Y commands report Throttle and EngineSpeed, the order in
            // which its plots were added.
            Assert.Equal(new[] { "Throttle", "EngineSpeed" }, new[] { Text(MappingCommands.SetXDataSourceCommand, xy), Text(MappingCommands.SetYDataSourceCommand, xy) });
            // An empty selection sets both texts to the empty string.
            Assert.Equal(new[] { "", "" }, new[] { Text(MappingCommands.SetXDataSourceCommand), Text(MappingCommands.SetYDataSourceCommand) });

            var bound = models[0].GetChannelBoundModel();
            var wasBound = bound.IsLabelBoundToChannel;
            // The checked state mirrors the gauge's current label binding, whatever its loaded
            // value.
            Assert.Equal(wasBound, Checked(MappingCommands.ChannelLabelCommand, Select(models[0])));
            // Run with a null parameter, the command flips the gauge's label binding even with the
            // chart also selected.
            Run(MappingCommands.ChannelLabelCommand, null, Select(models[0], chart));
            Assert.Equal(!wasBound, bound.IsLabelBoundToChannel);
            // A chart alone is refused.
            Assert.False(CanRun(MappingCommands.ChannelLabelCommand, new CheckableCommandParameter(), Select(chart)));
        }

        [Fact]
        public async Task MinimumAndMaximumMustStayApart()
        {
            // Gauge range 0 to 10, slider range 5 to 50; the LED has no range.
            var models = await OpenAsync("<ChannelGauge Minimum='0' Maximum='10' /><ChannelSlider Minimum='5' Maximum='50' /><ChannelLED />");
            var gauge = (NumericControlModel)models[0];
            // Builds the property data model that edits the given symbol across the selection;
            // setting its Value applies the min/max rules.
            PropertySymbolDataModel Edit(PropertySymbol property, params Element[] selected) =>
                MinMaxPropertySymbolDataModel.GetCreator().AttemptToCreate(selected, property, typeof(double), true);

            // Minimum 5, then maximum 8, are accepted.
            Edit(NumericControlModel.MinimumSymbol, gauge).Value = 5.0;
            Edit(NumericControlModel.MaximumSymbol, gauge).Value = 8.0;
            Assert.Equal(new object[] { 5.0, 8.0 }, new[] { gauge.Minimum, gauge.Maximum });

            // Each edit here is expected to be refused. Minimum 8 would equal the maximum, and
            // maximum 4 would fall below 5. Minimum 9 for gauge and slider passes the gauge's
            // maximum of 8, so the slider also keeps 5. A selection that includes the LED is
            // refused even for a minimum of 1.
            Edit(NumericControlModel.MinimumSymbol, gauge).Value = 8.0;
            Edit(NumericControlModel.MaximumSymbol, gauge).Value = 4.0;
            Edit(NumericControlModel.MinimumSymbol, gauge, models[1]).Value = 9.0;
            Edit(NumericControlModel.MinimumSymbol, gauge, models[2]).Value = 1.0;
            Assert.Equal(new object[] { 5.0, 8.0, 5.0 }, new[] { gauge.Minimum, gauge.Maximum, ((NumericControlModel)models[1]).Minimum });
        }

        [Fact]
        public async Task TimestampFormatIsSetAndChecked()
        {
            // The second box loads as Long, and an LED is included in the selection.
            var boxes = (await OpenAsync("<ChannelTimeStampTextBox /><ChannelTimeStampTextBox DisplayFormat='Long' /><ChannelLED />")).ToList();
            var selection = Select(boxes.ToArray());

            // The test expects Short to read as checked for this mixed selection.
            Assert.True(Checked(TimestampTextBoxCommands.SetTimestampFormatShortCommand, selection));
            // The LED in the selection does not stop the command; both boxes become Date.
            Run(TimestampTextBoxCommands.SetTimestampFormatDateCommand, new CheckableCommandParameter(), selection);

            Assert.All(boxes.Take(2), box => Assert.Equal(TimestampDisplayFormat.Date, ((ChannelTimestampTextBoxModel)box).DisplayFormat));
            Assert.True(Checked(TimestampTextBoxCommands.SetTimestampFormatDateCommand, selection));
            Assert.False(Checked(TimestampTextBoxCommands.SetTimestampFormatLongCommand, selection));
        }

        [Fact]
        public async Task RingValuesAreEditedByHandOnlyWhileNotTakenFromTheChannel()
        {
            var rings = (await OpenAsync("<ChannelRingSelector Channel='Gear' /><ChannelRingSelector Channel='Gear' PopulateEnumWithChannelInfo='False' />")).Cast<ChannelRingSelectorModel>().ToList();
            // The loaded default is read rather than assumed.
            var wasPopulated = rings[0].PopulateEnumWithChannelInfo;

            Assert.Equal(wasPopulated, Checked(RingCommands.PopulateRingWithChannelDataCommand, Select(rings[0])));
            // With a plain parameter each ring's flag is flipped: the first becomes the opposite
            // of its default, and the second, loaded False, becomes true.
            Run(RingCommands.PopulateRingWithChannelDataCommand, new CheckableCommandParameter(), Select(rings.ToArray()));

            Assert.Equal(new[] { !wasPopulated, true }, rings.Select(r => r.PopulateEnumWithChannelInfo));
            // Editing values by hand is offered only when a ring is not filled from its channel.
            Assert.False(CanRun(RingCommands.EditRingValuesCommand, null, Select(rings[1])));
            Assert.Equal(wasPopulated, CanRun(RingCommands.EditRingValuesCommand, null, Select(rings[0])));
            // An empty selection is refused.
            Assert.False(CanRun(RingCommands.PopulateRingWithChannelDataCommand, new CheckableCommandParameter(), Select()));
        }
    }
}
