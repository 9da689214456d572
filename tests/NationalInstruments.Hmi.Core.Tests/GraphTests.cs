/*
 * Tests graph history settings and graph stream registration against a host built by
 * HostCatalog.Compose. The first test changes a static, process-wide history preference and then
 * sets project-level history lengths, checking which value each axis reports; the preference is
 * restored in a finally block so later tests see the value they started with. The second test
 * writes a one-graph screen to a temporary file, opens it, and counts the messages the graph
 * reports after each committed length change. The third connects the active runtime provider, then
 * runs StreamRegistrationAction instances whose callbacks record each registration and collect the
 * packets that arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Host;
using NationalInstruments.Hmi.Core.ApplicationSettings;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.SourceModel;
using NationalInstruments.Shell;
using Xunit;

namespace NationalInstruments.Hmi.Core.Tests
{
    /// <summary>Graph history settings and the stream registrations that graphs queue.</summary>
    public class GraphTests
    {
        [Fact]
        public void HistoryLengthIsTheProjectsSettingOverTheGlobalPreference()
        {
            var host = HostCatalog.Compose();
            var highSpeedAxis = HighSpeedGraphAxisModel.Create(new ElementCreateInfo(host));
            var longHistoryAxis = LongHistoryLengthGraphAxisModel.Create(new ElementCreateInfo(host));
            var changes = 0;
            host.GetSharedExportedValue<EngineHistoryApplicationSettings>().FullResolutionBufferLengthChanged += (s, e) => changes++;
            // Saved because the preference is static and shared by every test in the process.
            var globalFullResolution = EngineHistoryApplicationSettings.FullResolutionHistoryLengthGlobalPreferenceValue;
            try
            {
                // No project value exists yet, so the high-speed axis reads this global 30 and the
                // long-history axis reads the long-term global preference.
                EngineHistoryApplicationSettings.FullResolutionHistoryLengthGlobalPreferenceValue = 30;
                Assert.Equal(30, highSpeedAxis.MaximumTimeAxisRange);
                Assert.Equal(EngineHistoryApplicationSettings.LongTermHistoryLengthGlobalPreferenceValue, longHistoryAxis.MaximumTimeAxisRange);

                EngineHistoryApplicationSettings.SetFullResolutionBufferLength(host, 90);
                EngineHistoryApplicationSettings.SetLongTermHistoryLength(host, 7200);
                // Setting the same value again is a repeat, so the event count must stay at 1.
                EngineHistoryApplicationSettings.SetFullResolutionBufferLength(host, 90);

                Assert.Equal(90, highSpeedAxis.MaximumTimeAxisRange);
                Assert.Equal(7200, longHistoryAxis.MaximumTimeAxisRange);
                Assert.Equal(1, changes);
                Assert.Equal(30, EngineHistoryApplicationSettings.FullResolutionHistoryLengthGlobalPreferenceValue);
            }
            finally
            {
                EngineHistoryApplicationSettings.FullResolutionHistoryLengthGlobalPreferenceValue = globalFullResolution;
            }
        }

        [Fact]
        public async Task VisibleLengthBeyondTheHistoryIsReportedUntilItFits()
        {
            var host = HostCatalog.Compose();
            var path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(path, $"<Screen xmlns='{CoreConstants.ConfigurationBasedSoftwareNamespace}'><ScreenSurface Left='0' Top='0' Width='800' Height='600'><XYGraph Left='10' Top='10' Width='300' Height='200' /></ScreenSurface></Screen>");
            var screen = (await ScreenDocument.OpenAsync(path, host)).Screen;
            var graph = screen.GetDescendantsBreadthFirst().OfType<XYGraphModel>().Single();
            // Commits the length change in a user transaction, waits 200 ms before counting, then
            // returns how many messages in the screen's scope name this graph as their reporting
            // element.
            async Task<int> ErrorsAfterSettingAsync(double length)
            {
                using (var transaction = screen.TransactionManager.BeginTransaction("history length", TransactionPurpose.User))
                {
                    graph.XYHistoryLength = length;
                    transaction.Commit();
                }
                await Task.Delay(200);
                return screen.MessageScope.AllMessages.Count(m => m.Message.ReportingElement == graph);
            }

            // A length 10 above the maximum raises one message. At 20 above the count is still
            // one, not two, so the message is replaced rather than added. At exactly the maximum
            // the message is cleared.
            Assert.Equal(1, await ErrorsAfterSettingAsync(graph.MaximumAllowedXYHistoryLength + 10));
            Assert.Equal(1, await ErrorsAfterSettingAsync(graph.MaximumAllowedXYHistoryLength + 20));
            Assert.Equal(0, await ErrorsAfterSettingAsync(graph.MaximumAllowedXYHistoryLength));
        }

        [Fact]
        public async Task QueuedStreamRegistrationsFoldIntoOne()
        {
            var host = HostCatalog.Compose();
            // The provider is connected before any streams are registered.
            await host.ActiveRunTimeServiceProvider().ConnectAsync();
            var registered = new List<string>();
            var packets = new List<IStreamPacket>();
            Action<IStreamPacket> callback = packets.Add;
            IList<IStreamItemSpecification> Streams(params string[] channels) => channels.Select(c => (IStreamItemSpecification)new BaseStreamSpecification(c)).ToList();
            // Each action records "type channel,channel" on success and "error" on failure. Every
            // action shares the callback that collects packets.
            StreamRegistrationAction Make(StreamRegistrationType type, IList<IStreamItemSpecification> streams) =>
                new StreamRegistrationAction(host, type, streams, callback, s => registered.Add($"{type} {string.Join(",", s.Select(i => i.StreamItem))}"), (e, s) => registered.Add("error"));

            // A register condensed with an unregister of the same channel cancels out, so neither
            // callback runs and no packets arrive.
            await Make(StreamRegistrationType.RegisterStreams, Streams("EngineSpeed")).Condense(Make(StreamRegistrationType.UnregisterStreams, Streams("EngineSpeed"))).RunActionAsync();
            await Task.Delay(250);
            Assert.Empty(registered);
            Assert.Empty(packets);

            await Make(StreamRegistrationType.RegisterStreams, Streams("EngineSpeed", "Throttle")).RunActionAsync();
            await Task.Delay(250);
            Assert.Equal(new[] { "RegisterStreams EngineSpeed,Throttle" }, registered);
            // The last packet carries one waveform per channel, in the order the channels were
            // requested.
            var waveforms = packets.Last().StreamData.Cast<IWaveformStreamData>().ToList();
            Assert.Equal(new[] { "EngineSpeed", "Throttle" }, waveforms.Select(w => w.Name));
            // Rounding to six places removes floating-point noise: EngineSpeed samples every 0.01
            // s and Throttle every 0.1 s.
            Assert.Equal(new[] { 0.01, 0.1 }, waveforms.Select(w => Math.Round(w.Dt, 6)));
            // Condensing a registration with a NoAction action throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => Make(StreamRegistrationType.RegisterStreams, Streams("EngineSpeed")).Condense(Make(StreamRegistrationType.NoAction, Streams())));
        }
    }
}
