/*
 * An axis view model for the FFT graph that trims configuration-pane and context-menu commands on
 * the horizontal axis and controls how range changes reach the axis model. On each range change,
 * OnRangeChanged asks ShouldPropagateRangeChange whether to write Helper.Range into
 * AxisModel.Range inside a transaction, and then always runs the movement restriction.
 * RestrictAxisMovement and ResetRange share Helper.Range and PreviousRange: the first reverts a
 * range that leaves the range captured while held, and the second restores RangeWhenHeld while the
 * owning streaming graph holds data.
 */
using NationalInstruments.Controls;
using NationalInstruments.Controls.Commands;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// This class represents a FFTGraphAxisViewModel.
    /// </summary>
    public class FFTGraphAxisViewModel : DecimatedGraphAxisViewModel
    {
        /// <summary>
        /// Constructs a new instance of the FFTGraphAxisViewModel.
        /// </summary>
        /// <param name="model">The model</param>
        public FFTGraphAxisViewModel(FFTGraphAxisModel model) : base(model) { }

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            // The base content is built first so that the removals below act on commands it has
            // already added.
            base.CreateCommandContent(context);

            using (context.AddConfigurationPaneContent())
            {
                // Only the horizontal axis loses the format, auto-scale and date-format commands;
                // a vertical axis keeps them.
                if (AxisModel.Orientation == SMOrientation.Horizontal)
                {
                    context.Remove(ConfigurationPaneCommands.FormatGroupCommand);
                    context.Remove(GraphScaleCommands.SetAxisAutoScaleCommand);
                    context.Remove(HmiAxisCommands.ShowDateFormatCommand);
                }
            }
        }

        /// <inheritdoc />
        protected override void ScaleCommandContentBuilder(ICommandPresentationContext context)
        {
            // This replaces the base scale group with one holding only the FFT-specific auto-scale
            // checkbox.
            using (context.AddGroup(ConfigurationPaneCommands.ScaleGroupCommand))
            {
                context.Add(FFTGraphAxisCommands.SetAxisAutoScaleCommand, new CheckBoxFactory());
            }
        }

        /// <inheritdoc />
        protected override void SetAxisScaleInteractionMode(AxisDouble axisDouble)
        {
        }

        /// <inheritdoc />
        protected override bool ShouldPropagateRangeChange(EventArgs eventArgs)
        {
            // eventArgs must be a ValueChangedEventArgs<Range<double>>. A change propagates if it
            // is programmatic, if the graph is holding data, or if the axis is horizontal,
            // whatever its source.
            return (((ValueChangedEventArgs<Range<double>>)eventArgs).Source == PropertyChangeSource.ProgrammaticUser) ||
                   OwningGraphModel.HoldingData || (AxisModel.Orientation == SMOrientation.Horizontal);
        }

        /// <inheritdoc />
        protected override void HistoryGroupContentHelper(ICommandPresentationContext context)
        {
        }

        /// <inheritdoc />
        public override IEnumerable<string> FilterContextMenuCommands()
        {
            // ToList copies the base list so that entries can be removed and added here.
            var commandList = base.FilterContextMenuCommands().ToList();
            if (AxisModel.Orientation == SMOrientation.Horizontal)
            {
                // This matches the removal of auto-scale from the horizontal axis's configuration
                // pane.
                commandList.Remove(ScaleLegendCommandHost.AutoScaleAxisCommandId);
            }

            // The add-Y-axis command is appended for both orientations.
            commandList.Add(ScaleLegendCommandHost.ScaleLegendAddYAxisCommandId);
            return commandList;
        }

        /// <inheritdoc />
        protected override void OnRangeChanged(object sender, EventArgs eventArgs)
        {
            if (ShouldPropagateRangeChange(eventArgs))
            {
                PropagateRangeChange(eventArgs);
            }
            // The restriction runs on every range change, after any propagation.
            RestrictAxisMovementIfNecessary(eventArgs);
        }

        private void PropagateRangeChange(EventArgs eventArgs)
        {
            // Without a transaction manager the model can't be edited, so the new range stays in
            // the view only.
            if (TransactionManager == null)
            {
                return;
            }

            var newRange = Helper.Range;

            // A change is interactive if its source is User or an interactive transaction is
            // already open. Interactive changes always commit; others commit only if the model
            // changes.
            var isInteractiveChange = (((ValueChangedEventArgs<Range<double>>)eventArgs).Source == PropertyChangeSource.User)
                                      || (TransactionManager.InteractiveTransactionOwner != null);
            var purpose = (isInteractiveChange ? TransactionPurpose.CommitAlways : TransactionPurpose.CommitIfModelChanges);
            // An unchanged range returns before a transaction is opened.
            if (Equals(newRange, AxisModel.Range))
            {
                return;
            }

            using (var transaction = TransactionManager.BeginTransaction("editing axis range", purpose))
            {
                // The tag is added only when the source is not User.
                AddProgrammaticAxisUpdateTagIfNecessary(((ValueChangedEventArgs<Range<double>>)eventArgs).Source != PropertyChangeSource.User);
                AxisModel.Range = newRange;
                transaction.Commit();
            }
        }

        private void AddProgrammaticAxisUpdateTagIfNecessary(bool programmaticChange)
        {
            if (programmaticChange)
            {
                // The tag goes on the active composite transaction, which is the one
                // PropagateRangeChange has just begun.
                TransactionManager.ActiveCompositeTransaction.Tags.AddTag(new BasicTag("ProgrammaticAxisUpdateTag"));
            }
        }

        /// <inheritdoc />
        protected override void RestrictAxisMovement(HmiGraphViewModel graphViewModel, Range<double> previousRange)
        {
            // Example: with a held range of [0, 100] and a new range of [-5, 90], the held minimum
            // 0 is greater than -5, so the axis reverts to previousRange.
            var heldTimeRange = (Range<double>)(object)((StreamingGraphViewModel)graphViewModel).TimeAxisRangeWhenHeld;
            var timeAxisRange = (Range<double>)(object)Helper.Range;
            if ((heldTimeRange.Minimum > timeAxisRange.Minimum)
                || (heldTimeRange.Maximum < timeAxisRange.Maximum))
            {
                PreviousRange = previousRange;
                Helper.Range = PreviousRange;
            }
            else
            {
                // An accepted range becomes the baseline for the next revert.
                PreviousRange = Helper.Range;
            }
        }

        /// <inheritdoc />
        public override void ResetRange()
        {
            // All three conditions must hold; otherwise the range is left as it is.
            if (Model.Owner is StreamingGraphModel streamingGraph &&
                streamingGraph.HoldingData &&
                (EditControl.FindOrCreateViewModelForModel(null, streamingGraph) is DecimatedGraphViewModel))
            {
                PreviousRange = RangeWhenHeld;
                Helper.Range = PreviousRange;
            }
        }
    }
}
