/*
 * Decides whether a graph view shows data. It does so only when the view exists and is loaded, the
 * first plot is not the default plot, and, for decimated graphs, the history range is valid.
 */
using NationalInstruments.Controls;
using NationalInstruments.Hmi.Core.Controls.Models;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    public class VisibleGraphDisplayDataStrategy : IDisplayDataStrategy
    {
        public bool ShouldDisplayData(HmiGraphModel model, Graph view)
        {
            // Reads the first plot, so an empty HmiPlots collection would throw here.
            bool isDefaultPlot = model.HmiPlots[0].IsDefaultPlot;

            // Models that are not decimated count as having a valid history range.
            bool historyRangeIsValid = (model as DecimatedGraphModel)?.IsHistoryRangeValid() ?? true;

            return historyRangeIsValid && view != null && view.IsLoaded && !isDefaultPlot;
        }
    }
}
