/*
 * Opens a screen file through the composed host, connects the runtime and renders, then checks how
 * channel-bound controls read, write, report errors, pick up channel metadata, and keep their
 * bindings through replacement, alias renames and moves. Every test starts from
 * OpenConnectedAsync. Tests that write a tag value through ITagService render again before they
 * assert. The order that every test relies on is: open the document, connect the runtime, then
 * render.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Host;
using NationalInstruments.Composition;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Controls;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using Xunit;

namespace NationalInstruments.Hmi.Core.Tests
{
    /// <summary>Screens opened by the host from a file, their controls bound to the simulated system's channels.</summary>
    public class ScreenTests
    {
        /// <summary>
        /// Wraps the control markup in an 800 by 600 ScreenSurface under a Screen root that
        /// declares both namespaces, and writes it to a new temp file that the host then opens.
        /// Connecting comes after opening so the loaded controls are present to bind. The three
        /// render passes come before any test reads a value.
        /// </summary>
        private static async Task<(ScreenDocument Document, CompositionHost Host)> OpenConnectedAsync(string controls)
        {
            var host = HostCatalog.Compose();
            var path = Path.GetTempFileName();
            File.WriteAllText(path, $"<Screen xmlns='{CoreConstants.ConfigurationBasedSoftwareNamespace}' xmlns:p='{LabelModel.PanelNamespace}'><ScreenSurface Left='0' Top='0' Width='800' Height='600'>{controls}</ScreenSurface></Screen>");
            var document = await ScreenDocument.OpenAsync(path, host);
            await host.ActiveRunTimeServiceProvider().ConnectAsync();
            await document.RenderAsync(3);
            return (document, host);
        }

        /// <summary>
        /// Takes the first match in breadth-first order, so the outermost or earliest control of
        /// type T wins; First throws if the screen has none.
        /// </summary>
        private static T Control<T>(ScreenDocument document) => document.Screen.GetDescendantsBreadthFirst().OfType<T>().First();

        /// <summary>
        /// Returns the first IChannelControlModel service the control exposes; the tests read and
        /// write channel values through it.
        /// </summary>
        private static IChannelControlModel ChannelOf(Element control) => control.QueryService<IChannelControlModel>().First();

        /// <summary>
        /// Wraps the double in a tag and returns the pending write, which the caller must await.
        /// </summary>
        private static Task WriteAsync(CompositionHost host, string channel, double value) =>
            host.GetRunTimeService<ITagService>().SetTagValueAsync(channel, TagFactory.CreateTag(value));

        /// <summary>
        /// Keeps only messages in the screen's message scope whose reporting element is this
        /// control, and returns just their categories.
        /// </summary>
        private static string[] Categories(ScreenDocument document, Element control) =>
            document.Screen.MessageScope.AllMessages.Where(m => m.Message.ReportingElement == control).Select(m => m.Message.Category).ToArray();

        [Fact]
        public async Task NumericControlShowsItsChannelValueOnceConnected()
        {
            var (document, host) = await OpenConnectedAsync("<ChannelSlider Channel='Throttle' /><ChannelGauge />");
            await WriteAsync(host, "Throttle", 12.5);
            // Renders after the tag write so the slider's value is read after the write has
            // finished.
            await document.RenderAsync(2);

            Assert.Equal(12.5, ChannelOf(Control<ChannelSliderModel>(document)).ChannelValue);
            var unbound = Control<ChannelGaugeModel>(document);
            // With no channel, the gauge shows 0 and raises no message, so an empty binding is not
            // an error.
            Assert.Equal(0.0, ChannelOf(unbound).ChannelValue);
            Assert.Empty(Categories(document, unbound));
            // The cast reaches DefaultChannelValue. With no channel bound, ChannelValue returns
            // that default, so setting 7.5 reads back as 7.5.
            var unboundChannel = (ChannelControlModelImplementation<ChannelGaugeModel>)ChannelOf(unbound);
            unboundChannel.DefaultChannelValue = 7.5;
            Assert.Equal(7.5, unboundChannel.ChannelValue);
        }

        [Fact]
        public async Task ComposableButtonLeavesItsValueToItsContainer()
        {
            var (document, _) = await OpenConnectedAsync("<ComposableButton />");

            Assert.False(Control<ComposableBooleanButtonModel>(document).SerializeValueProperty);
        }

        [Fact]
        public async Task ControlWritesItsNewValueToWritableChannelsOnly()
        {
            var (document, host) = await OpenConnectedAsync("<ChannelSlider Channel='Throttle' /><ChannelGauge Channel='EngineSpeed' />");
            var gauge = Control<ChannelGaugeModel>(document);

            // The slider writes 55 to Throttle. The gauge tries to write 1 to EngineSpeed, which
            // the runtime refuses.
            ChannelOf(Control<ChannelSliderModel>(document)).SetChannelValue(55.0);
            ChannelOf(gauge).SetChannelValue(1.0);
            await document.RenderAsync(2);

            Assert.Equal(55.0, (await host.GetRunTimeService<ITagService>().GetTagValueAsync("Throttle")).TagToDouble());
            // The refused write to EngineSpeed surfaces as a SetChannelException message on the
            // gauge rather than as a thrown exception.
            Assert.Contains("SetChannelException", Categories(document, gauge));
        }

        [Fact]
        public async Task UnknownChannelReportsAConnectionError()
        {
            var (document, _) = await OpenConnectedAsync("<ChannelGauge Channel='NoSuchChannel' />");

            // A channel name the runtime cannot resolve is reported on the control with the
            // ConnectionException category.
            Assert.Contains("ConnectionException", Categories(document, Control<ChannelGaugeModel>(document)));
        }

        [Fact]
        public async Task LedIsTrueByItsRangeBehaviour()
        {
            var (document, host) = await OpenConnectedAsync("<ChannelLED Channel='Gear' />");
            var led = Control<ChannelBooleanLedModel>(document);
            var range = (IBooleanRangeBehavior)led;
            // Bounds are 0.5 to 2.5, and each case below is judged against them.
            range.LowerChannelBound = 0.5;
            range.UpperChannelBound = 2.5;

            // Sets the mode, writes Gear, renders one frame, then returns the LED's shown value.
            async Task<object> ShownAsync(BooleanRangeBehaviorState behavior, double value)
            {
                range.BooleanRangeBehavior = behavior;
                await WriteAsync(host, "Gear", value);
                await document.RenderAsync(1);
                return ChannelOf(led).ChannelValue;
            }

            // 2 lies inside 0.5 to 2.5 and shows true; 3 lies outside, so it shows false in this
            // mode and true under TrueOutsideBounds.
            Assert.Equal(true, await ShownAsync(BooleanRangeBehaviorState.TrueInsideBounds, 2));
            Assert.Equal(false, await ShownAsync(BooleanRangeBehaviorState.TrueInsideBounds, 3));
            Assert.Equal(true, await ShownAsync(BooleanRangeBehaviorState.TrueOutsideBounds, 3));
            // Under TrueNotEqualTo, a Gear of 0 shows false and a Gear of 1 shows true.
            Assert.Equal(false, await ShownAsync(BooleanRangeBehaviorState.TrueNotEqualTo, 0));
            Assert.Equal(true, await ShownAsync(BooleanRangeBehaviorState.TrueNotEqualTo, 1));
        }

        [Fact]
        public async Task RingSelectorFillsFromItsChannelsEnumValues()
        {
            var (document, _) = await OpenConnectedAsync("<ChannelRingSelector />");
            var ring = Control<ChannelRingSelectorModel>(document);

            // No render follows the assignment, so setting Channel alone repopulates
            // SelectorInfos.
            ring.QueryService<IChannelBoundModel>().First().Channel = "Gear";
            // Display names follow the enum order, and the last entry, Third, carries the value 3.
            Assert.Equal(new[] { "Neutral", "First", "Second", "Third" }, ring.SelectorInfos.Select(i => i.DisplayValue));
            Assert.Equal(3.0, ring.SelectorInfos.Last().Value);

            ring.QueryService<IChannelBoundModel>().First().Channel = "Throttle";
            // Binding to a channel with no enum values leaves the selector empty.
            Assert.Empty(ring.SelectorInfos);
        }

        [Fact]
        public async Task ArrayViewerGetsTheChannelsArray()
        {
            var (document, _) = await OpenConnectedAsync("<ChannelArrayViewer Channel='CylinderPressures' />");

            // The value arrives as a double array of four entries, each asserted to lie between 0
            // and 80.
            var shown = Assert.IsType<double[]>(ChannelOf(Control<ChannelArrayViewerModel>(document)).ChannelValue);
            Assert.Equal(4, shown.Length);
            Assert.All(shown, value => Assert.InRange(value, 0, 80));
        }

        [Fact]
        public async Task TimestampTextBoxShowsTheChannelsTimeInItsFormat()
        {
            // The second box has no channel and no DisplayFormat attribute.
            var (document, _) = await OpenConnectedAsync("<ChannelTimeStampTextBox Channel='Clock' DisplayFormat='Long' /><ChannelTimeStampTextBox />");
            var boxes = document.Screen.GetDescendantsBreadthFirst().OfType<ChannelTimestampTextBoxModel>().ToList();

            Assert.Equal(TimestampDisplayFormat.Long, boxes[0].DisplayFormat);
            // Without the attribute the box falls back to Short.
            Assert.Equal(TimestampDisplayFormat.Short, boxes[1].DisplayFormat);
            var shown = Assert.IsType<PrecisionDateTime>(ChannelOf(boxes[0]).ChannelValue);
            // The bound time must lie at most 5 seconds before the current time.
            Assert.InRange((PrecisionDateTime.Now - shown).TotalSeconds, 0, 5);
            // An unbound timestamp box shows PrecisionDateTime.MinValue.
            Assert.Equal(PrecisionDateTime.MinValue, ChannelOf(boxes[1]).ChannelValue);
            // The converter writes Long as "Long", the same text the markup uses.
            Assert.Equal("Long", new TimestampTextBoxDisplayFormatConverter().Serialize(TimestampDisplayFormat.Long));
        }

        [Fact]
        public async Task ReplacingAControlKeepsItsChannelAndRange()
        {
            var (document, host) = await OpenConnectedAsync("<ChannelGauge Channel='Throttle' Minimum='5' Maximum='50' /><ChannelKnob />");
            var gauge = Control<ChannelGaugeModel>(document);
            var knob = Control<ChannelKnobModel>(document);
            // The knob's direction is set first, so the test can check that the transfer leaves it
            // alone.
            knob.Directionality = Directionality.Output;

            // Copies the gauge's channel and range onto the knob without removing either control.
            document.Screen.ScreenSurface.TransferProperties(gauge, knob, null);

            Assert.Equal("Throttle", knob.QueryService<IChannelBoundModel>().First().Channel);
            // Minimum and Maximum compare as boxed doubles, 5 and 50.
            Assert.Equal(new object[] { 5.0, 50.0 }, new[] { knob.Minimum, knob.Maximum });
            Assert.Equal(Directionality.Output, knob.Directionality);

            gauge.QueryService<IChannelBoundModel>().First().Channel = "EngineSpeed";
            document.Screen.ScreenSurface.Replace(gauge, knob);
            // After the gauge is rebound to EngineSpeed, Replace leaves the knob with an empty
            // channel instead of Throttle.
            Assert.Equal(string.Empty, knob.QueryService<IChannelBoundModel>().First().Channel);
        }

        [Fact]
        public async Task ChannelUnitsReachABoundNumericControl()
        {
            var (document, _) = await OpenConnectedAsync("<ChannelGauge />");
            var gauge = Control<ChannelGaugeModel>(document);

            // Binding the channel alone pulls its unit, rpm, into the annotation and its name into
            // the panel label.
            gauge.QueryService<IChannelBoundModel>().First().Channel = "EngineSpeed";

            Assert.Equal("rpm", gauge.UnitAnnotation);
            Assert.Equal("EngineSpeed", gauge.ToPanelControl().Label.Text);
        }

        [Fact]
        public async Task AliasRenameRewritesTheBoundChannelsOfAScreen()
        {
            var (document, host) = await OpenConnectedAsync("<ChannelGauge Channel='Throttle' /><ChannelSlider Channel='Throttle' /><ChannelTank Channel='OilTemperature' />");
            // Mono lacks WPF's WeakEventManager<,>, which the service needs when its screen loads, so the envoy detached
            // it; attached to the loaded screen, it serves renames.
            var service = new ScreenReflectionService();
            service.Attach(document.Envoy);
            // The service is also added to the envoy's services after it is attached.
            document.Envoy.Services.Add(service);

            // Renames the alias Throttle to Pedal through the host's shared rename helper.
            await host.GetSharedExportedValue<IRenameHelper>().UserAliasRenamedAsync(host, "Throttle", "Pedal");

            // Collects the channel of every bound element breadth-first and skips elements that
            // have none.
            var channels = document.Screen.GetDescendantsBreadthFirst().Select(e => e.GetChannelBoundModel()?.Channel).Where(c => c != null);
            // Both Throttle bindings become Pedal, and OilTemperature stays untouched.
            Assert.Equal(new[] { "Pedal", "Pedal", "OilTemperature" }, channels);
        }

        [Fact]
        public async Task ContainerGrowsToHoldAChildMovedOutOfIt()
        {
            // The canvas sits at 10,10 and is 100 by 100; the gauge sits at its origin and is 50
            // by 50.
            var (document, _) = await OpenConnectedAsync("<ScreenSurfaceCanvas Left='10' Top='10' Width='100' Height='100'><ChannelGauge Left='0' Top='0' Width='50' Height='50' /></ScreenSurfaceCanvas>");
            var canvas = Control<ScreenSurfaceCanvasModel>(document);
            var gauge = Control<ChannelGaugeModel>(document);

            // The move runs as a user transaction, and the container only adjusts once it commits.
            using (var transaction = document.Screen.TransactionManager.BeginTransaction("Move", TransactionPurpose.User))
            {
                gauge.Left = 80;
                gauge.Top = -20;
                transaction.Commit();
            }

            // The gauge's right edge, 80+50=130, passes the width of 100, so the width grows to
            // 130. Its top of -20 lifts the canvas top from 10 to -10 and grows the height to 120.
            Assert.Equal(new SMRect(10, -10, 130, 120), canvas.Bounds);
            // Because the canvas moved up by 20, the gauge's top becomes 0 and its left stays 80.
            Assert.Equal(new SMRect(80, 0, 50, 50), gauge.Bounds);
        }

    }
}
