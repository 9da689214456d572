/*
 * Variant of the axis update that puts all plots whose units match the label on one shared axis
 * named with the default Y label. If that axis is missing, it creates it with the range -100 to 0
 * and loose growth, then prunes unused vertical axes.
 */
using System;
using System.Linq;
using NationalInstruments.Controls;
using NationalInstruments.Hmi.Core.Resources;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    public class FFTGraphAxisUpdateStrategy : GraphAxisUpdateStrategy
    {
        public FFTGraphAxisUpdateStrategy(HmiGraphModel graph) : base(graph)
        { 
        }

        protected override void UpdateAxis(string label)
        {
            var axisLabel = LocalizedStrings.DefaultYAxisLabel;
            // If any plot lacks metadata, this returns before any reassignment or pruning.
            if (GraphModel.Plots.OfType<HmiGraphPlotModel>().Any(p => !p.HasMetadata)) return;
            var plotsWithUnit = GraphModel.Plots.OfType<HmiGraphPlotModel>().Where(p=>p.NotificationService.Units == label);
            // Matches on label alone, with no orientation check, unlike the base class.
            var graphModel = GraphModel.Axes.FirstOrDefault(a => a.Label == axisLabel);
            if (graphModel == null)
            {
                var range = new Range<double>(start: -100, end: 0);
                graphModel = GraphModel.AddYAxis(axisLabel, range, RangeAdjuster.GrowLoosely);
            }
            foreach (var plot in plotsWithUnit)
                plot.VerticalScale = graphModel;
            RemoveUnusedAxis();
        }
    }
}
