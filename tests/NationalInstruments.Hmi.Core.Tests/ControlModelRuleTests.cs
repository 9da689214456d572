/*
 * Tests the tag registration queue, numeric conversion and channel label rules against a host with
 * its runtime connected. Registration actions are folded pairwise with Condense before they run,
 * and they report through a completion callback or an error callback. A collator runs queued
 * actions by key after Start until StopAndProcessRemainingChangesAsync. The conversion and label
 * checks are plain static calls with worked values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Host;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Services;
using Xunit;

namespace NationalInstruments.Hmi.Core.Tests
{
    /// <summary>The rules that bound controls rest on: registrations that fold together, conversions and labels.</summary>
    public class ControlModelRuleTests
    {
        [Fact]
        public async Task QueuedRegistrationsFoldIntoOne()
        {
            var host = HostCatalog.Compose();
            await host.ActiveRunTimeServiceProvider().ConnectAsync();
            var completed = new List<string>();
            var values = new List<string>();
            Action<ITagValue> callback = value => values.Add(value.ToString());
            // Each action records completions as type, unregistered channel and registered
            // channel, and records errors by channel, into the same list.
            TagRegistrationAction Make(TagRegistrationType type, string channel) =>
                new TagRegistrationAction(host, type, channel, callback, (t, unregistered, registered) => completed.Add($"{t} {unregistered}>{registered}"), (e, channel2) => completed.Add("error " + channel2));

            // Registering and then unregistering the same channel folds into nothing: there is no
            // completion, and after the wait there are still no values.
            await Make(TagRegistrationType.RegisterTag, "Throttle").Condense(Make(TagRegistrationType.UnregisterTag, "Throttle")).RunActionAsync();
            Assert.Empty(completed);
            await Task.Delay(250);
            Assert.Empty(values);

            // Unregistering Gear and registering Throttle folds into one Rebind, reported as
            // "Rebind Gear>Throttle".
            await Make(TagRegistrationType.UnregisterTag, "Gear").Condense(Make(TagRegistrationType.RegisterTag, "Throttle")).RunActionAsync();
            Assert.Equal(new[] { "Rebind Gear>Throttle" }, completed);
            Assert.NotEmpty(values);

            // An unknown channel goes to the error callback instead of the completion callback.
            await Make(TagRegistrationType.RegisterTag, "NoSuchChannel").RunActionAsync();
            Assert.Equal("error NoSuchChannel", completed[1]);
            // A Rebind cannot be built directly, and condensing with null throws.
            Assert.Throws<InvalidOperationException>(() => Make(TagRegistrationType.Rebind, "Throttle"));
            Assert.Throws<InvalidOperationException>(() => Make(TagRegistrationType.RegisterTag, "Throttle").Condense(null));

            // A throwing action queued under one key does not stop a later registration under
            // another key from completing.
            var collator = new CondensingActionCollator(host, 20);
            collator.Start();
            collator.AddAction("gauge", new FailingAction());
            await Task.Delay(200);
            collator.AddAction("knob", Make(TagRegistrationType.RegisterTag, "Gear"));
            await Task.Delay(200);
            Assert.Contains("RegisterTag >Gear", completed);
            await collator.StopAndProcessRemainingChangesAsync();
        }

        private class FailingAction : ICondensableAction
        {
            /// <summary>
            /// Folding hands back the next action, and running always throws.
            /// </summary>
            public ICondensableAction Condense(ICondensableAction nextAction) => nextAction;

            public Task RunActionAsync() => throw new InvalidOperationException();
        }

        [Fact]
        public void ConversionsClampToTheTargetType()
        {
            // Out-of-range doubles clamp to the target's limits: 300 gives 255 as a byte, -5 gives
            // 0, 1e12 gives int.MaxValue and -1e6 gives short.MinValue; 1e15 fits a long exactly.
            Assert.Equal((byte)255, ConversionHelper.ConvertInstance(300.0, typeof(byte), out _));
            Assert.Equal((byte)0, ConversionHelper.ConvertInstance(-5.0, typeof(byte), out _));
            Assert.Equal(int.MaxValue, ConversionHelper.ConvertInstance(1e12, typeof(int), out _));
            Assert.Equal(short.MinValue, ConversionHelper.ConvertInstance(-1e6, typeof(short), out _));
            Assert.Equal(1000000000000000L, ConversionHelper.ConvertInstance(1e15, typeof(long), out _));
            Assert.Equal(true, ConversionHelper.ConvertToRepresentationType(1, DataTypes.NITypes.Boolean));
            // A two-by-one int array flattens to a one-dimensional double array.
            Assert.Equal(new[] { 1.0, 2.0 }, ConversionHelper.ConvertToRepresentationType(new[,] { { 1 }, { 2 } }, DataTypes.NITypes.DoubleArray1D));
            Assert.Equal(3600.0, ConversionHelper.ConvertToDouble(DateTimeExtensions.FromLabVIEWTime(3600)));
        }

        [Fact]
        public void ChannelLabelIsItsLastSegment()
        {
            // A doubled slash does not split: "Dev//A/Chan1" gives Chan1, while "Dev/A//B" gives
            // A/B.
            Assert.Equal("Chan1", ChannelUtilities.ConvertChannelToLabel("Dev//A/Chan1"));
            Assert.Equal("A/B", ChannelUtilities.ConvertChannelToLabel("Dev/A//B"));
            Assert.False(ChannelUtilities.UnsetChannel.IsSet());
            Assert.False(string.Empty.IsSet());
            Assert.True("Throttle".IsSet());
        }
    }
}
