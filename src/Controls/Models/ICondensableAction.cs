using System.Threading.Tasks;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// An action that the <see cref="CondensingActionCollator"/> queues per owner and folds with the
    /// actions queued after it before running it.
    /// </summary>
    public interface ICondensableAction
    {
        /// <summary>
        /// Folds <paramref name="nextAction"/>, queued later for the same owner, into one action.
        /// </summary>
        /// <returns>The action that does the work of both.</returns>
        ICondensableAction Condense(ICondensableAction nextAction);

        /// <summary>
        /// Runs the action.
        /// </summary>
        Task RunActionAsync();
    }
}
