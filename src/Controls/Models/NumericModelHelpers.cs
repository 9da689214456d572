using NationalInstruments.Composition;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    internal static class NumericModelHelpers
    {
        /// <summary>
        /// If the numeric unit annotation is blank and the system reports otherwise, update it.
        /// </summary>
        /// <param name="numericModel">control modle to update</param>
        /// <param name="channel">channel control is bound to</param>
        /// <param name="transactionManager">transaction manager for transactions</param>
        /// <param name="host">host that has ActiveSystemReflector to support Units</param>
        internal static void UpdateUnitsFromChannelIfUnset(this INumericModel numericModel, string channel, ITransactionManager transactionManager,
           ICompositionHost host)
        {
            // Use the SystemReflector to initialize an empty units annotation
            if (ChannelUtilities.IsSet(channel) && numericModel != null &&
                numericModel.CanShowUnitAnnotation && string.IsNullOrEmpty(numericModel.UnitAnnotation))
            {
                // Asked only when the channel is set and the annotation is blank, so a units value
                // the user typed is never overwritten.
                var currentUnitAnnotation = host.ActiveSystemReflector().GetUnits(channel);
                if (!string.IsNullOrEmpty(currentUnitAnnotation) && transactionManager != null)
                {
                    // RecruitCurrent means another transaction is open, and the update is skipped
                    // rather than nested inside it.
                    var transactionState = transactionManager.ShouldBeginTransaction();
                    if (transactionState == BeginTransactionState.RecruitCurrent)
                    {
                        return;
                    }

                    // Shortcut means no transaction is needed, so the value is set with a null
                    // transaction and nothing is committed. Otherwise the change is undoable only
                    // when an interactive owner is present.
                    using (IActiveTransaction transaction = (transactionState == BeginTransactionState.Shortcut) 
                        ? null 
                        : transactionManager.BeginTransaction("Update units", (transactionManager.InteractiveTransactionOwner != null) 
                        ? TransactionPurpose.UndoableInteractive 
                        : TransactionPurpose.Programmatic))
                    {
                        numericModel.UnitAnnotation = currentUnitAnnotation;
                        // Leaving the using block without Commit, for example when the setter
                        // throws, discards the transaction.
                        transaction?.Commit();
                    }
                }
            }
        }
    }
}
