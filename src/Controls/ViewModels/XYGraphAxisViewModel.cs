using NationalInstruments.Controls;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;
using System;
using System.Collections.Generic;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// ViewModel for a <see cref="XYGraphAxisModel"/>.
    /// </summary>
    public class XYGraphAxisViewModel : DecimatedGraphAxisViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XYGraphAxisViewModel"/> class.
        /// </summary>
        /// <param name="model">The model for the new view model.</param>
        public XYGraphAxisViewModel(XYGraphAxisModel model)
            : base(model)
        {
        }

        /// <inheritdoc/>
        protected override bool UpdateHorizontalAxisCommands
        {
            // False keeps the base from updating horizontal axis commands for this axis.
            get { return false; }
        }

        /// <inheritdoc/>
        protected override void SetAxisScaleInteractionMode(AxisDouble axisDouble)
        {
            // Do nothing - this is a vertical axis and cannot change panning mode.
        }

        /// <inheritdoc/>
        protected override bool ShouldPropagateRangeChange(EventArgs eventArgs)
        {
            // We should always allow range changes raised by the engine so that pan and zoom can be done
            // on the entire window. Otherwise, only allow range changes if the graph is holding data.
            return ((ValueChangedEventArgs<NationalInstruments.Controls.Range<double>>)eventArgs).Source == PropertyChangeSource.Engine || OwningGraphModel.HoldingData;
        }

        /// <inheritdoc/>
        public override IEnumerable<string> FilterContextMenuCommands()
        {
            var filteredCommands = new List<string>(base.FilterContextMenuCommands());
            filteredCommands.Remove(ScaleLegendCommandHost.AutoScaleAxisCommandId);
            filteredCommands.Remove(ScaleLegendCommandHost.DoAutoScaleCommandId);
            filteredCommands.Add(ScaleLegendCommandHost.ScaleLegendAddYAxisCommandId);
            return filteredCommands;
        }

        /// <inheritdoc/>
        protected override void HistoryGroupContentHelper(ICommandPresentationContext context)
        {
            // Do not add autoscale commands in history group command for XY graph.
        }

        /// <inheritdoc/>
        protected override void OnRangeChanged(object sender, EventArgs eventArgs)
        {
            // The model range is written only when allowed, but movement restriction runs for
            // every range change.
            if (ShouldPropagateRangeChange(eventArgs))
            {
                PropagateRangeChange(eventArgs);
            }

            RestrictAxisMovementIfNecessary(eventArgs);
        }

        /// <summary>
        /// Propagates the given range change by creating a transaction that sets the AxisModel.Range.
        /// </summary>
        private void PropagateRangeChange(EventArgs eventArgs)
        {
            var transactionManager = TransactionManager;
            if (transactionManager == null)
                return;

            var helper = Helper;
            var newRange = helper.Range;

            // Skipping equal ranges avoids an empty transaction on each redraw.
            if (!Equals(newRange, AxisModel.Range))
            {
                // View-raised changes, or changes made during an interactive transaction, are
                // recorded as DataOnly so they do not count as user edits; all others are User.
                var purpose = ((ValueChangedEventArgs<NationalInstruments.Controls.Range<double>>)eventArgs).Source == PropertyChangeSource.View || transactionManager.InteractiveTransactionOwner != null
                    ? TransactionPurpose.DataOnly
                    : TransactionPurpose.User;
                using (var trans = transactionManager.BeginTransaction("editing axis range", purpose))
                {
                    AxisModel.Range = newRange;
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Overriden to not provide any limits. The user is free to scroll outside of the local min and max values.
        /// </summary>
        protected override void RestrictAxisMovement(HmiGraphViewModel graphViewModel, NationalInstruments.Controls.Range<double> previousRange)
        {
            // Don't restrict the movement of this axis. 
        }
        #region Overrides of HmiGraphAxisViewModel

        /// <inheritdoc/>
        public override void ResetRange()
        {
            // Zoom to fit only happens while a streaming graph is holding data during an
            // interactive transaction; otherwise ResetRange does nothing.
            if (OwningGraphModel is StreamingGraphModel streamingGraph && streamingGraph.HoldingData && TransactionManager.InteractiveTransactionOwner != null)
            {
                if (EditControl.FindOrCreateViewModelForModel(null, streamingGraph) is DecimatedGraphViewModel graphViewModel)
                {
                    graphViewModel.GraphElement.ZoomToFit(AxisElement);
                }
            }
        }

        #endregion
    }
}
