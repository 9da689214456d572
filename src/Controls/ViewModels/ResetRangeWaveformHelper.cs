using NationalInstruments.Controls;
using NationalInstruments.Core;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Helper class for the ResetRange command of the WaveformGraph
    /// </summary>
    public class ResetRangeWaveformHelper
    {
        /// <summary>
        /// Create a helper for the provided axis.
        /// </summary>
        /// <param name="parent">The parent axis status that this helper supports.</param>
        public ResetRangeWaveformHelper(IWaveformGraphAxisViewModel parent)
        {
            Parent = parent;
        }

        private IWaveformGraphAxisViewModel Parent { get; }

        /// <summary>
        /// The range that we used when we last called the reset range command.
        /// </summary>
        public Range<double>? PreviousRange { get; set; }

        /// <summary>
        /// Update the range of the axis to be aligned to the current zoom.
        /// </summary>
        public void ResetRange()
        {
            // When reset is not allowed, PreviousRange is also left unchanged.
            if (!Parent.CanResetRange)
            {
                return;
            }

            // If we are on the Y axis, we can always just reset now.
            if (Parent.Orientation == SMOrientation.Vertical)
            {
                // The vertical axis always goes to the held range, and that range is stored as
                // PreviousRange for a later horizontal reset.
                UpdateRange(Parent.RangeWhenHeld);
                return;
            }
           
            // We are resetting the axis - this is where it becomes more complicated.
            if (PreviousRange.HasValue)
            {
                // We know that we have a prior range because the user performed at least two actions, pan and reset.
                var previousMidPoint = (PreviousRange.Value.Maximum + PreviousRange.Value.Minimum) / 2;
                // The held range supplies the zoom width; the result keeps that span and only
                // moves its position.
                var newMinimum = Parent.RangeWhenHeld.Minimum;
                var zoomedWindowSpan = Parent.RangeWhenHeld.Maximum - newMinimum;

                // We want to center the reset range to the previous range - but, if centering in that position will move the 
                // span off the left hand side of the graph, we need to put it as close to the previous mid point as we can
                // without going off the graph in that direction.
                var currentCandidateMinimum = previousMidPoint - zoomedWindowSpan / 2;

                // If we would run off the left hand side of the graph, we must shift it. Since we match the scroll bar exactly to the
                // visible axis range, we just "reset" back to the smallest range available since we are already on the lower bound of
                // the range that we can perform the reset on.
                if (currentCandidateMinimum < Parent.LowerBound)
                {
                    // Set the upper as the zoomed window span (the span between the lower and the upper)
                    // and set the lower bound to the lower bound of the axis.
                    UpdateRange(Parent.LowerBound, zoomedWindowSpan);
                }
                else if (newMinimum < currentCandidateMinimum)
                {
                    // We now know that we will not go off the left hand side of the chart, but, we still need to check
                    // that we will not go off the right hand side of the chart instead.
                    UpdateRange(Parent.RangeWhenHeld);
                }
                else
                {
                    // Example: previous range 0..20 (mid 10), held range 8..12 (span 4), candidate
                    // minimum 8, not above 8, so the range becomes 8..12.
                    UpdateRange(currentCandidateMinimum, zoomedWindowSpan);
                }
            }
        }

        /// <summary>
        /// Helper method to get the range from the provided data and set the corresponding properties back on the parent
        /// </summary>
        /// <param name="minimum">The minimum of the new range</param>
        /// <param name="span">The span of the new range</param>
        private void UpdateRange(double minimum, double span) => UpdateRange(Range.Create(minimum, minimum + span));

        /// <summary>
        /// Helper method to set the new range back on the parent
        /// </summary>
        /// <param name="range">The new range to be set on the parent</param>
        private void UpdateRange(Range<double> range)
        {
            // Every reset stores the range it applied, so the next horizontal reset centers on
            // this one.
            PreviousRange = range;
            Parent.CurrentRange = range;
        }
    }
}
