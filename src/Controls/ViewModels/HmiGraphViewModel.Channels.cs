namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using NationalInstruments.Hmi.Core.Controls.Models;

    /// <summary>
    /// The part of <see cref="HmiGraphViewModel"/> that matches the plots of the graph to the channels
    /// the user selects.
    /// </summary>
    public abstract partial class HmiGraphViewModel
    {
        /// <summary>
        /// Works out which plots to add and which to remove so that the graph shows one plot for each
        /// selected channel. A plot that already shows a selected channel is kept; a channel selected
        /// twice needs two plots. Plots whose channel is not selected are removed, and the channels that
        /// no kept plot shows are added, in the order they were selected. The default (placeholder) plot
        /// is neither kept for nor matched to a channel, and it is never removed here: the model drops a
        /// lone default plot when a plot is added, and adds one when the last plot is removed.
        /// </summary>
        /// <param name="plots">The plots the graph has now.</param>
        /// <param name="channels">The channels the graph should show.</param>
        /// <param name="plotsToAdd">The channels for which plots must be added.</param>
        /// <param name="plotsToRemove">The plots that must be removed.</param>
        protected internal virtual void MatchPlotsToChannels(
            IReadOnlyList<HmiGraphPlotModel> plots,
            IList<string> channels,
            out ICollection<string> plotsToAdd,
            out ICollection<HmiGraphPlotModel> plotsToRemove)
        {
            // Each kept plot takes one occurrence of its channel out of this list, so what stays in
            // it has no plot yet.
            var channelsWithoutPlot = channels.ToList();
            var plotsWithoutChannel = new List<HmiGraphPlotModel>();
            foreach (var plot in plots)
            {
                if (plot.IsDefaultPlot)
                {
                    continue;
                }

                if (!channelsWithoutPlot.Remove(plot.Channel))
                {
                    plotsWithoutChannel.Add(plot);
                }
            }

            plotsToAdd = channelsWithoutPlot;
            plotsToRemove = plotsWithoutChannel;
        }
    }
}
