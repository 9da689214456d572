using System.Linq;
using NationalInstruments.Controls;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// XY graph axis update strategy.
    /// When a data source change is detected this, will update the range and label
    /// of every axis associated to a plot.
    /// </summary>
    public class XYGraphAxisUpdateStrategy : GraphAxisUpdateStrategy
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public XYGraphAxisUpdateStrategy(XYGraphModel graph)
            : base(graph)
        {
        }

        /// <summary>
        /// Updates the axis range based on the data and sets the label to the channel name.
        /// In XY graph the labels always match the associated channel.
        /// </summary>
        protected override void UpdateAxis(string label)
        {
            // Axis updates are skipped until the graph is rooted in a model tree.
            if (!GraphModel.Rooted)
            {
                return;
            }

            base.UpdateAxis(label);

            // Plot 0 is treated as the X channel; the base update handles the Y axes and this call
            // then relabels the horizontal axis.
            UpdateXAxis((HmiGraphPlotModel)GraphModel.Plots[0]);
        }

        private void UpdateXAxis(HmiGraphPlotModel xPlot)
        {
            // First throws if the graph has no horizontal axis.
            var xAxis = (HmiGraphAxisModel)GraphModel.Axes.First(a => a.Orientation == NationalInstruments.Core.SMOrientation.Horizontal);
            string xPlotChannel = xPlot.Channel;
            string xLabel;
            if (ChannelUtilities.IsSet(xPlotChannel))
            {
                string units = xPlot.NotificationService.Units;
                // With no units, surrounding quotes are trimmed from the channel name; with units
                // the name is kept as is, e.g. "Temp" and "C" give "Temp" (C).
                xLabel = string.IsNullOrWhiteSpace(units) ? xPlotChannel.Trim('\"') : $"{xPlotChannel} ({units})";

                // Update the range only if the user has not mannualy set it. This allows
                // the user to mannually update range without observing changes from the framework.
                if (!xLabel.Equals(xAxis.Label) && !GraphAxisUpdateStrategy.RangeSetByUser(xAxis))
                {
                    xAxis.Range = CreateAxisRange(new[] { xPlot });
                }
            }
            else
            {
                // Without an X channel the axis shows a plain "X" and its range is left alone.
                xLabel = "X";
            }

            xAxis.Label = xLabel;
        }
    }
}
