using System;
using System.Collections.Generic;
using System.ComponentModel;
using NationalInstruments.Core;
using NationalInstruments.DataValues;
using NationalInstruments.Hmi.Core.Controls.ViewModels;
using NationalInstruments.Hmi.Core.Services;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Decimated streaming graph data strategy specific for the XY graph.
    /// </summary>
    public class XYGraphDataStrategy : DecimatedStreamingGraphDataStrategy
    {
        /// <summary>
        /// Index of the X Channel.
        /// </summary>
        private const int XChannelIndex = 0;

        /// <summary>
        /// When this is true, update registration when paused.
        /// </summary>
        protected override bool UpdateRegistrationWhenPaused => false;

        /// <summary>
        /// Handles DataViewPropertiesChanged events.
        /// This method handles scroll mode, history length, and ResampleRate changes.
        /// </summary>
        protected override void ViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewPropertyChanged(sender, e);

            // These two properties feed GetStreamConfiguration, so changing either must
            // re-register the stream with a new configuration.
            if (e.PropertyName == "XYHistoryLength" || e.PropertyName == "ResampleRate")
            {
                AsyncHelpers.IgnoreAwait(UpdateStreamRegistrationAsync());
            }
        }

        /// <summary>
        /// Gets the desired stream config. Specific to the XY Graph.
        /// </summary>
        protected override DecimatedStreamConfiguration GetStreamConfiguration(IList<IStreamItemSpecification> streamItems, double startTime, double historyLength, double resolution)
        {
            var xyGraph = (XYGraphModel)((XYGraphViewModel)Graph).Model;
            using (xyGraph.AcquireReadLock())
            {
                // The XY history length overrides the historyLength argument, and resampling is
                // forced to a fixed rate, so every channel's samples line up point by point
                // against X.
                var result = base.GetStreamConfiguration(streamItems, startTime, xyGraph.XYHistoryLength, resolution);
                result.ResampleType = ResampleType.FixedRate;
                result.FixedResamplingRate = xyGraph.ResampleRate;
                return result;
            }
        }

        /// <summary>
        /// Save the current data source.
        /// </summary>
        protected override void UpdateGraphDataSource(List<LockingScatterData> dataSource)
        {
            // At least two series are needed: X plus one or more Y; otherwise the graph shows no
            // data.
            if (dataSource?.Count > 1 && IsXChannelSet())
            {
                LockingScatterData xData = dataSource[XChannelIndex];
                var xDataCopy = xData.CreateShallowCopy();
                // Each Y series is paired with a shared copy of X; the X slot itself becomes null
                // so that list indices still match the channel order.
                var scatterDataSource = dataSource.ConvertAll<object>(yData => yData == xData ? null : new XYDataSource(xDataCopy, yData.CreateShallowCopy()));
                Graph.DataSource = scatterDataSource;
            }
            else
            {
                Graph.DataSource = null;
            }
        }

        private bool IsXChannelSet()
        {
            using (Graph.AcquireReadLock())
            {
                // Channel 0 is the X channel, read under the graph's lock.
                return ChannelUtilities.IsSet(Graph.Channels[XChannelIndex]);
            }
        }
    }
}
