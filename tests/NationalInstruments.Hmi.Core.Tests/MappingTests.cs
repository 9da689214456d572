/*
 * Checks how MappingControlOptions chooses channel nodes from the host's channels, filtering by
 * required capability, supported type and excluded name. It also checks that the composed host
 * supplies the alias-browser provider.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using NationalInstruments.DataTypes;
using NationalInstruments.Hmi.Core.Controls.Mapping;
using NationalInstruments.Hmi.Core.SystemReflection;
using Xunit;

namespace NationalInstruments.Hmi.Core.Tests
{
    public class MappingTests
    {
        [Fact]
        public void BrowserOfANumericInputOffersTheWritableNumericChannels()
        {
            var host = HostCatalog.Compose();
            // The options a numeric control's view model gives the browser (it cannot load here: WPF).
            var options = new MappingControlOptions { RequiredCapabilities = new[] { HmiCapabilities.Control }, SupportedTypes = new[] { NITypes.Double } };

            // GetNodesDelegate is not set here, so this uses the default query. For a double
            // control it expects only Throttle and Gear, in that order.
            var nodes = options.GetNodesDelegate(host, options);

            Assert.IsType<AliasBrowserMappingControlProvider>(host.GetSharedExportedValue<IMappingControlProvider>());
            Assert.Equal(new[] { "Throttle", "Gear" }, nodes.Select(n => n.Name));
        }

        [Fact]
        public void NodeQueryNeedsAnyRequiredCapabilityASupportedTypeAndNoExcludedName()
        {
            var host = HostCatalog.Compose();
            // With two required capabilities, a node that has either one qualifies.
            var either = new MappingControlOptions { RequiredCapabilities = new[] { HmiCapabilities.Control, HmiCapabilities.Indicator }, SupportedTypes = new[] { NITypes.Double, NITypes.String } };
            either.ExcludedNodeNames.Add("Gear");
            // No required capabilities means no capability filter, so only type and excluded name
            // decide. Operator is excluded, which leaves DoorOpen.
            var unfiltered = new MappingControlOptions { SupportedTypes = new[] { NITypes.Boolean, NITypes.String }, ExcludedNodeNames = new HashSet<string> { "Operator" } };

            // Gear is excluded, and the remaining names come back in the host's channel order.
            Assert.Equal(new[] { "EngineSpeed", "OilTemperature", "Throttle", "Vibration", "Operator" }, MappingControlOptions.DefaultGetNodesDelegate(host, either).Select(n => n.Name));
            Assert.Equal(new[] { "DoorOpen" }, MappingControlOptions.DefaultGetNodesDelegate(host, unfiltered).Select(n => n.Name));
        }
    }
}
