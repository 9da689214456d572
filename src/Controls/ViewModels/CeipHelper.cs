using System;
using System.Collections.Generic;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.SystemReflection;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Logging common events for CEIP compliance.
    /// </summary>
    public static class CeipHelper
    {
        private enum ChannelCountAndVisibleProperty
        {
            ChannelCount,
            VisibleHistory,
            MaxVisibility,
            ExceedsMaxVisibility,
            Graph,
            MinimumSampleRate,
            MaximumSampleRate,
            MeasurementTypes
        }

        /// <summary>
        /// Logs when the selected plots change on a graph.
        /// </summary>
        /// <param name="graphViewModel">
        /// The <see cref="HmiGraphViewModel"/> whose selected plots changed.
        /// </param>
        public static void CeipLogSelectedPlotsChanged(this HmiGraphViewModel graphViewModel)
        {
            // Only XY graphs add sample rate and measurement type data when plot selection
            // changes.
            CeipLogChannelCountAndVisibleRange(graphViewModel, graphViewModel is XYGraphViewModel);
        }

        /// <summary>
        /// Logs when the visible range changes on a graph.
        /// </summary>
        /// <param name="graphViewModel">
        /// The <see cref="HmiGraphViewModel"/> whose visible range changed.
        /// </param>
        public static void CeipLogVisibleRangeChanged(this HmiGraphViewModel graphViewModel)
        {
            CeipLogChannelCountAndVisibleRange(graphViewModel, includeChannelConfiguration: false);
        }

        private static void CeipLogChannelCountAndVisibleRange(HmiGraphViewModel graphViewModel, bool includeChannelConfiguration)
        {
            // Graphs without a horizontal axis are not logged.
            if (graphViewModel.HorizontalAxis == null)
            {
                return;
            }

            var graph = NodeDropUsageEvent.GetNodeIdentifier(graphViewModel);
            double visibleHistory;

            // An XY graph reports its history length; other graphs report the horizontal range
            // maximum.
            if (graphViewModel.Model is XYGraphModel xyGraph)
            {
                visibleHistory = xyGraph.XYHistoryLength;
            }
            else
            {
                visibleHistory = (double)graphViewModel.HorizontalAxis.Range.GetMaximum();
            }

            var properties = new Dictionary<ChannelCountAndVisibleProperty, object>
            {
                [ChannelCountAndVisibleProperty.ChannelCount] = graphViewModel.Channels.Count,
                [ChannelCountAndVisibleProperty.VisibleHistory] = visibleHistory,
                [ChannelCountAndVisibleProperty.MaxVisibility] = graphViewModel.MaxVisibility,
                [ChannelCountAndVisibleProperty.ExceedsMaxVisibility] = visibleHistory > graphViewModel.MaxVisibility,
                [ChannelCountAndVisibleProperty.Graph] = graph
            };

            if (includeChannelConfiguration)
            {
                CeipLogChannelConfiguration(
                    graphViewModel,
                    out var minimumSampleRate,
                    out var maximumSampleRate,
                    out var measurementTypes);

                // The rates start at +∞ and −∞, so min ≤ max holds only if at least one plot had a
                // channel set. Otherwise both rates are left out.
                if (minimumSampleRate <= maximumSampleRate)
                {
                    properties.Add(
                        ChannelCountAndVisibleProperty.MinimumSampleRate,
                        minimumSampleRate);
                    properties.Add(
                        ChannelCountAndVisibleProperty.MaximumSampleRate,
                        maximumSampleRate);
                }

                // Measurement types are only added when a reflector named at least one.
                if (measurementTypes.Count > 0)
                {
                    properties.Add(
                        ChannelCountAndVisibleProperty.MeasurementTypes,
                        measurementTypes);
                }
            }

            CoreEventSource.Log.LogUsage(
                "FLEXLOGGER_CHANNELCOUNTANDVISIBLERANGE",
                properties,
                CeipKeys.ChannelCountAndVisibleRangeOwner);
        }

        private static void CeipLogChannelConfiguration(
            HmiGraphViewModel graphViewModel,
            out double minimumSampleRate,
            out double maximumSampleRate,
            out Dictionary<string, int> measurementTypes)
        {
            minimumSampleRate = double.PositiveInfinity;
            maximumSampleRate = double.NegativeInfinity;
            measurementTypes = new Dictionary<string, int>();

            var reflectors = new List<ICeipReflector>(
                graphViewModel.Host.GetSharedExportedValues<ICeipReflector>());
            foreach (var plot in graphViewModel.Model.HmiPlots)
            {
                var channel = plot.Channel;
                // Plots without a channel are left out of both the rate bounds and the type
                // counts.
                if (!ChannelUtilities.IsSet(channel))
                {
                    continue;
                }

                var sampleRate = plot.SampleRate;
                minimumSampleRate = Math.Min(minimumSampleRate, sampleRate);
                maximumSampleRate = Math.Max(maximumSampleRate, sampleRate);

                if (TryGetMeasurementType(reflectors, channel, out var measurementType))
                {
                    // TryGetValue gives 0 for a new type, so the first hit stores 1. Two
                    // thermocouple channels give {"Thermocouple": 2}.
                    measurementTypes.TryGetValue(measurementType, out var count);
                    measurementTypes[measurementType] = 1 + count;
                }
            }
        }

        private static bool TryGetMeasurementType(
            IReadOnlyCollection<ICeipReflector> reflectors,
            string channel,
            out string type)
        {
            // The first reflector that returns non-blank text wins, so reflector order decides the
            // type.
            foreach (var reflector in reflectors)
            {
                type = reflector.GetMeasurementType(channel);
                if (!string.IsNullOrWhiteSpace(type))
                {
                    return true;
                }
            }
            type = null;
            return false;
        }

        private enum PreferenceChangeProperty
        {
            Preference,
            OldValue,
            NewValue,
        }

        /// <summary>
        /// Logs when the high speed graph default buffer length is changed.
        /// </summary>
        /// <param name="oldValue">The preference's old value.</param>
        /// <param name="newValue">The preference's new value.</param>
        public static void CeipLogHighSpeedGraphBufferLengthChanged(double oldValue, double newValue)
        {
            CeipLogDoublePreferenceChange("HighSpeedGraphBufferLength", oldValue, newValue);
        }

        /// <summary>
        /// Logs when the long history length graph default buffer length is changed.
        /// </summary>
        /// <param name="oldValue">The preference's old value.</param>
        /// <param name="newValue">The preference's new value.</param>
        public static void CeipLogLongHistoryLengthGraphBufferLengthChanged(double oldValue, double newValue)
        {
            CeipLogDoublePreferenceChange("LongHistoryLengthGraphBufferLength", oldValue, newValue);
        }

        /// <summary>
        /// Logs when the long history length graph default buffer resolution is changed.
        /// </summary>
        /// <param name="oldValue">The preference's old value.</param>
        /// <param name="newValue">The preference's new value.</param>
        public static void CeipLogLongHistoryLengthGraphBufferResolutionChanged(double oldValue, double newValue)
        {
            CeipLogDoublePreferenceChange("LongHistoryLengthGraphBufferResolution", oldValue, newValue);
        }

        /// <summary>
        /// Logs when a double-value preference is changed.
        /// </summary>
        /// <param name="preference">The name of the preference.</param>
        /// <param name="oldValue">The preference's old value.</param>
        /// <param name="newValue">The preference's new value.</param>
        public static void CeipLogDoublePreferenceChange(string preference, double oldValue, double newValue)
        {
            // Unchanged values are not logged. Exact double equality is used, so any tiny
            // difference is still logged.
            if (oldValue == newValue)
            {
                return;
            }

            CeipLogPreferenceChangeCore(preference, oldValue, newValue);
        }

        /// <summary>
        /// Logs when a boolean-value preference is changed.
        /// </summary>
        /// <param name="preference">The name of the preference.</param>
        /// <param name="oldValue">The preference's old value.</param>
        /// <param name="newValue">The preference's new value.</param>
        public static void CeipLogBooleanPreferenceChange(string preference, bool oldValue, bool newValue)
        {
            if (oldValue == newValue)
            {
                return;
            }

            CeipLogPreferenceChangeCore(preference, oldValue, newValue);
        }

        /// <summary>
        /// Logs when a high memory usage toast is shown.
        /// </summary>
        public static void CeipLogMemoryToastShown()
        {
            CoreEventSource.Log.RecordUsageCount("FLEXLOGGER_HIGH_MEMORY_USAGE_TOAST_SHOWN");
        }

        /// <summary>
        /// Values are boxed as objects, so double and bool preferences share one event shape.
        /// </summary>
        private static void CeipLogPreferenceChangeCore(string preference, object oldValue, object newValue)
        {
            var properties = new Dictionary<PreferenceChangeProperty, object>
            {
                [PreferenceChangeProperty.Preference] = preference,
                [PreferenceChangeProperty.OldValue] = oldValue,
                [PreferenceChangeProperty.NewValue] = newValue
            };

            CoreEventSource.Log.LogUsage(
                "FLEXLOGGER_PREFERENCE_CHANGE",
                properties,
                CeipKeys.PreferenceChangeOwner);
        }
    }
}
