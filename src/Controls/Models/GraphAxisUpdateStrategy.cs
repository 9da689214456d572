/*
 * Keeps a graph's vertical axes in step with its plots' units as plot notifications change. Each
 * relevant change runs in a top-level transaction, tagged as an automatic update, and updates the
 * axis for the changed units. It also registers the same update as a named post-transaction side
 * effect. Units map to the vertical axis carrying that label. Plots the user has rescaled stay
 * put, user-owned axis ranges are kept, and unused vertical axes are removed while at least one
 * remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Controls;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Extensions;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    public class GraphAxisUpdateStrategy : GraphPlotNotificationStrategy
    {
        /// <summary>
        /// Infinite expected bounds are dropped before the min and max are taken, so an unbounded
        /// plot cannot make the axis infinite.
        /// </summary>
        private static readonly double[] _infinities = { Double.NegativeInfinity, Double.PositiveInfinity };
        /// <summary>
        /// Only these property names trigger work; PlotAdded and PlotRemoved in the base class send
        /// AllPropertiesChanged.
        /// </summary>
        private static readonly HashSet<string> _significantPlotProperties = new HashSet<string>
        {
            "Units",
            "ExpectedMaximum",
            "ExpectedMinimum",
            "AllPropertiesChanged",
        };

        public GraphAxisUpdateStrategy(HmiGraphModel graph) : base(graph)
        { }

        protected override void PlotPropertyChanged(object sender, DetailedPropertyChangeEventArgs e)
        {
            var plotNotification = sender as IPlotNotificationService;
            // Ignores senders that are not notification services, plots with null units, graphs
            // without a transaction manager, and unrelated properties.
            if (plotNotification?.Units == null || GraphModel.TransactionManager == null || !_significantPlotProperties.Contains(e.PropertyName)) return;

            GraphModel.TransactionManager.TransactTopLevel("update graph units", TransactionPurpose.UserChange,
                () =>
                {
                    if (GraphModel.TransactionManager != null)
                    {
                        GraphModel.TransactionManager.ActiveCompositeTransaction.AddTag(new BasicTag("AutoUpdateGraphTag"));
                        UpdateAxis(plotNotification.Units);
                        // The side-effect name includes the unit, so different units get
                        // separately named side effects.
                        GraphModel.TransactionManager.AttachNamedPostTransactionSideEffect(this, "update units" + plotNotification.Units, () => UpdateAxis(plotNotification.Units));
                        if (e.PropertyName == "Units")
                        {
                            // We need to update all the vertical axes, not just the one whose Units property has changed.
                            UpdateAllVerticalAxis();
                            GraphModel.TransactionManager.AttachNamedPostTransactionSideEffect(this, "update units" + plotNotification.Units, UpdateAllVerticalAxis);
                        }
                    }
                });
        }

        /// <summary>
        /// Visits the union of all plot units and all existing vertical axis labels, de-duplicated.
        /// An axis whose unit no plot uses anymore is still passed to UpdateAxis, which ends with
        /// the pruning step.
        /// </summary>
        private void UpdateAllVerticalAxis()
        {
            var plotUnits = GraphModel.Plots.OfType<HmiGraphPlotModel>().Select(p => p.NotificationService.Units);
            var filledInUnits = GraphModel.Axes.Where(a => a.Orientation == SMOrientation.Vertical).Select(a => a.Label);
            foreach (var unit in plotUnits.Concat(filledInUnits).ToHashSet())
                UpdateAxis(unit);
        }

        protected virtual void UpdateAxis(string label)
        {
            // An unrooted graph is left untouched.
            if (!GraphModel.Rooted) return;
            var axisLabel = label;
            // Null or empty units map to the default axis label. Plots are still matched on the
            // raw label below, so plots with empty units share the default-labelled axis.
            if (string.IsNullOrEmpty(axisLabel))
                axisLabel = LocalizedStrings.DefaultYAxisLabel;
            // One plot without metadata aborts the whole update, including pruning.
            if (GraphModel.Plots.OfType<HmiGraphPlotModel>().Any(p => !p.HasMetadata)) return;

            // A user-rescaled plot counts only if it already sits on this axis. Its expected range
            // then widens the axis range, but it is not reassigned.
            var allPlotsWithThisUnit = GraphModel.Plots.OfType<HmiGraphPlotModel>().Where(p => p.NotificationService.Units == label).Where(p => !p.UserChangedVerticalScale || p.VerticalScale?.Label == axisLabel).ToList();
            var platsWithThisUnitNeedingUpdate = allPlotsWithThisUnit.Where(p => !p.UserChangedVerticalScale).ToList();

            if (platsWithThisUnitNeedingUpdate.Count > 0)
            {
                // Only plots with UserChangedVerticalScale false are assigned below.
                var range = CreateAxisRange(allPlotsWithThisUnit);

                var graphModel = GraphModel.Axes.FirstOrDefault(a => a.Orientation == SMOrientation.Vertical && a.Label == axisLabel);
                if (graphModel == null)
                {
                    // With HoldingData the axis gets no adjuster. RangeSetByUser treats that as
                    // user-set, so later updates will not overwrite its range.
                    var adjuster = GraphModel.HoldingData ? RangeAdjuster.None : RangeAdjuster.GrowLoosely;
                    graphModel = GraphModel.AddYAxis(axisLabel, range, adjuster);
                }
                else if (!RangeSetByUser((HmiGraphAxisModel)graphModel))
                {
                    // Existing axes get the new range only when neither the user nor a None
                    // adjuster owns it.
                    graphModel.Range = range;
                }

                foreach (var plot in platsWithThisUnitNeedingUpdate)
                    plot.VerticalScale = graphModel;
            }
            RemoveUnusedAxis();
        }

        protected static Range<double> CreateAxisRange(IEnumerable<HmiGraphPlotModel> plots)
        {
            // Example: minimums {-∞, 2, 5} give 2 and maximums {10, +∞} give 10, so the range is
            // 2..10. With no finite values the defaults are 0 and 0.01.
            var min = plots.Select(p => p.NotificationService.ExpectedMinimum).Except(_infinities).MinOrDefault(0);
            var max = plots.Select(p => p.NotificationService.ExpectedMaximum).Except(_infinities).MaxOrDefault(0.01);
            // Equal or inverted bounds, such as min 5 and max 5, fall back to the range 0..0.01.
            if (!(min < max))
                return new Range<double>(0, 0.01);
            return new Range<double>(min, max);
        }

        protected void RemoveUnusedAxis()
        {
            var usedAxes = GraphModel.Plots.Cast<HmiGraphPlotModel>().Select(p => p.VerticalScale);
            // The list is snapshotted with ToList because Axes is modified inside the loop.
            foreach (var axis in GraphModel.Axes.Where(a => a.Orientation == SMOrientation.Vertical).Except(usedAxes).ToList())
            {
                // Stops once a single vertical axis is left. Example: with three vertical axes all
                // unused, two are removed and the last is kept.
                if (GraphModel.Axes.Where(a => a.Orientation == SMOrientation.Vertical).HasExactly(1))
                   return;
                GraphModel.Axes.Remove(axis);
            }
        }

        protected static bool RangeSetByUser(HmiGraphAxisModel axis)
        {
            // An axis with no adjuster counts as user-ranged, so UpdateAxis never resets it.
            return axis.UserChangedRange || axis.Adjuster == RangeAdjuster.None;
        }
    }
}
