/*
 * Covers several helpers. PathHelper converts between absolute and project-relative paths. The
 * exported ITransferPropertyService instances carry properties from one control model to another.
 * ActionCollator keeps the last action per owner. A reflection scan checks the string tables, and
 * further tests cover waveform timing and stream specification equality.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.DynamicProperties;
using NationalInstruments.FuseControlsImplementation;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Shell;
using Xunit;

namespace NationalInstruments.Hmi.Core.Tests
{
    public class PlugInTests
    {
        [Fact]
        public void PathsInsideTheProjectAreKeptRelative()
        {
            // A fresh folder named by a GUID, so each run starts with nothing in it.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var tool = Path.Combine(folder, "app", "tool.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(tool));
            File.WriteAllText(tool, string.Empty);
            var host = HostCatalog.Compose();
            // Setting the project's storage path makes this folder the project root for
            // PathHelper.
            host.GetSharedExportedValue<IDocumentManager>().ActiveProject.StoragePath = Path.Combine(folder, "cell.proj");

            Assert.Equal(@"app\tool.exe", PathHelper.GetRelativePathIfChildOfProject(host, tool));
            Assert.Equal(Path.GetTempPath(), PathHelper.GetRelativePathIfChildOfProject(host, Path.GetTempPath()));
            Assert.Equal(tool, PathHelper.GetAbsolutePathFromPath(host, @"app\tool.exe"));
            Assert.Equal(@"app\missing.exe", PathHelper.GetAbsolutePathFromPath(host, @"app\missing.exe"));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ReplacingAControlCarriesItsRangeOver()
        {
            // Every exported transfer service is applied in turn, so the test does not depend on
            // which service handles which pair of types.
            var services = HostCatalog.Compose().GetSharedExportedValues<ITransferPropertyService>().ToList();
            var numeric = new NumericControlModel();
            numeric.SetPropertyValue(NumericControlModel.MinimumSymbol, 2.0);
            var expression = new PropertyExpression("Speed * 2");
            numeric.SetPropertyExpression(NumericControlModel.MaximumSymbol, expression);
            var progressBar = new LVProgressBarModel();
            var timestamp = new TimeStampTextBoxModel();

            services.ForEach(s => s.TransferProperties(numeric, progressBar));
            services.ForEach(s => s.TransferProperties(numeric, timestamp));

            Assert.Equal(2.0, progressBar.GetPropertyValue(LVProgressBarModel.MinimumSymbol));
            Assert.Same(expression, progressBar.GetPropertyExpression(LVProgressBarModel.MaximumSymbol));
            // The timestamp box receives no minimum from the numeric control.
            Assert.False(timestamp.IsSet(NumericControlModel.MinimumSymbol));
        }

        [Fact]
        public void CollatorRunsTheLastActionOfEachOwnerOnItsOwnSchedule()
        {
            var runs = new List<string>();
            // Asynchronous and prioritized, with a 100 ms delay before changes are pushed.
            var collator = new ActionCollator(HostCatalog.Compose(), isSynchronous: false, isPrioritized: true, pushingChangesDelay: TimeSpan.FromMilliseconds(100), priorityValue: NationalInstruments.Core.PlatformDispatcherPriority.Send);
            collator.AddAction("gauge", () => runs.Add("gauge 1"));
            // A second action for the same owner replaces the first, so only "gauge 2" runs.
            collator.AddAction("gauge", () => runs.Add("gauge 2"));
            collator.AddAction("led", () => runs.Add("led"));

            // A render pass runs none of these actions.
            collator.ProcessPendingDataChanges(forRender: true);
            Assert.Empty(runs);
            // After two non-render passes each owner's action has run once. The results are sorted
            // because the test does not rely on their run order.
            collator.ProcessPendingDataChanges(forRender: false);
            collator.ProcessPendingDataChanges(forRender: false);

            Assert.Equal(new[] { "gauge 2", "led" }, runs.OrderBy(r => r));
        }

        [Fact]
        public void EveryUiStringIsInTheStringTables()
        {
            // The second table is found by name in the same assembly as LocalizedStrings.
            var tables = new[] { typeof(LocalizedStrings), typeof(LocalizedStrings).Assembly.GetType("NationalInstruments.Hmi.Core.Resources.ContextHelpStrings") };

            // Every static string property, public or not, is read. Any property that is null or
            // empty counts as missing.
            var missing = tables
                .SelectMany(t => t.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(p => p.PropertyType == typeof(string) && string.IsNullOrEmpty((string)p.GetValue(null)))
                .Select(p => p.Name);

            Assert.Empty(missing);
            // ChannelError must hold a {0} placeholder.
            Assert.Contains("{0}", LocalizedStrings.ChannelError);
        }

        [Fact]
        public void WaveformSamplesLieOneIntervalApart()
        {
            // Three samples starting at T0 = 100 with an interval of 0.5 give x values 100, 100.5
            // and 101. From first to last sample spans two intervals, which is 1 s.
            var waveform = new WaveformStreamData("Speed", new[] { 1.0, 2.0, 3.0 }, 100.0, 0.5);

            Assert.Equal(new[] { 100.0, 100.5, 101.0 }, waveform.ToXYData().Item1);
            Assert.Equal(1.0, (waveform.Tf - waveform.T0).TotalSeconds);
        }

        [Fact]
        public void StreamListsCompareByChannelName()
        {
            IList<IStreamItemSpecification> registered = new List<IStreamItemSpecification> { new BaseStreamSpecification("Speed") };
            IList<IStreamItemSpecification> rebuilt = new List<IStreamItemSpecification> { new BaseStreamSpecification("Speed") };

            // Two separately built specifications compare equal when their channel names match,
            // and not when the names differ.
            Assert.True(registered.SequenceEqual(rebuilt));
            Assert.False(registered.SequenceEqual(new List<IStreamItemSpecification> { new BaseStreamSpecification("Torque") }));
        }
    }
}
