/*
 * Gives cursors an HMI-specific view monitor so that a change to the cursor's Value is recorded
 * with the InteractiveUpdate transaction purpose. Every other property keeps the purpose the base
 * monitor picks. The view model changes nothing else; it only overrides the factory that builds
 * the monitor.
 */
using NationalInstruments.Controls;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Controls.Design;
using NationalInstruments.SCT;
using NationalInstruments.SourceModel;
using NationalInstruments.Common;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// View model class that represents the cursor in the Hmi experience.
    /// </summary>
    public class HmiCursorViewModel : CursorViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="model">See base class</param>
        public HmiCursorViewModel(Element model)
            : base(model)
        {
        }

        /// <inheritdoc/>
        protected override CursorViewMonitor CreateViewMonitor(LVMultiPlotCursor cursor)
        {
            return new HmiCursorViewMonitor(this, cursor);
        }

        private sealed class HmiCursorViewMonitor : CursorViewMonitor
        {
            public HmiCursorViewMonitor(CursorViewModel owner, LVMultiPlotCursor cursor) 
                : base(owner, cursor)
            {
            }

            protected override TransactionPurpose GetTransactionPurpose(CursorModel model, string propertyName)
            {
                switch (propertyName)
                {
                    // Value alone is matched here; any other name, including one of a property not
                    // listed, falls to the base choice.
                    case nameof(CursorModel.Value):
                        return TransactionPurpose.InteractiveUpdate;                      
                    default:
                        return base.GetTransactionPurpose(model, propertyName);
                }
            }
        }
    }
}
