using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using NationalInstruments.CBSCommon;
using NationalInstruments.Composition;
using NationalInstruments.Core;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// This is the top-level exported type that associates
    /// actions with the objects that own them. For each owner,
    /// these actions will be condensed to save on some unnecessary
    /// operations. The actions will be collated and run periodically
    /// starting when this object is instantiated.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(CondensingActionCollator))]
    public class CondensingActionCollator : IDisposable
    {
        /// <summary>
        /// The timer is one-shot; each processing pass re-enables it, so runs never overlap a
        /// pending pass.
        /// </summary>
        private System.Timers.Timer _periodicUpdateTimer;
        /// <summary>
        /// The dictionary is swapped for a new one on each pass rather than cleared, so actions
        /// added during a run land in the next batch.
        /// </summary>
        private Dictionary<object, List<ICondensableAction>> _actionDictionary = new Dictionary<object, List<ICondensableAction>>();
        private readonly object _actionDictionaryLock = new object();
        /// <summary>
        /// With a count of one, passes from the timer and from the stop path run one at a time.
        /// </summary>
        private readonly SemaphoreSlim _processPendingDataChangesLock = new SemaphoreSlim(1);

        /// <summary>
        /// Initializes a new instance of the <see cref="CondensingActionCollator"/> class.
        /// </summary>
        /// <param name="host">The <see cref="ICompositionHost"/> injected.</param>
        [System.ComponentModel.Composition.ImportingConstructor]
        public CondensingActionCollator([System.ComponentModel.Composition.Import] ICompositionHost host)
        {
            Host = host;
            // The imported instance begins processing every 200 milliseconds straight away.
            PeriodicProcessingTimespan = 200.0;
            Start();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CondensingActionCollator"/> class.
        /// For testing.
        /// </summary>
        /// <param name="host">The <see cref="ICompositionHost"/> injected.</param>
        /// <param name="periodicProcessingTimespan">The periodic update timespan.</param>
        public CondensingActionCollator(ICompositionHost host, double periodicProcessingTimespan)
        {
            Host = host;
            // This constructor does not start the timer; Start must be called.
            PeriodicProcessingTimespan = periodicProcessingTimespan;
        }

        private ICompositionHost Host { get; }

        private double PeriodicProcessingTimespan { get; }

        /// <summary>
        /// Starts the periodic update timer.
        /// </summary>
        public void Start()
        {
            // AutoReset is false, so Elapsed fires once until re-enabled at the end of a pass.
            _periodicUpdateTimer = new System.Timers.Timer(PeriodicProcessingTimespan) { AutoReset = false };
            _periodicUpdateTimer.Elapsed += PeriodicUpdateTimerElapsed;
            _periodicUpdateTimer.Start();
        }

        private void PeriodicUpdateTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The pass is not awaited, so an exception in it is not seen by the timer.
            AsyncHelpers.IgnoreAwait(ProcessPeriodicPendingDataChangesAsync());
        }

        /// <summary>
        /// Adds an <see cref="ICondensableAction"/> to be executed for this owning object.
        /// </summary>
        /// <param name="owner">The owner of the action.</param>
        /// <param name="action">The action to run.</param>
        public void AddAction(object owner, ICondensableAction action)
        {
            lock (_actionDictionaryLock)
            {
                // Actions for an owner are kept in the order added, and that order is used when
                // condensing.
                if (_actionDictionary.ContainsKey(owner))
                {
                    _actionDictionary[owner].Add(action);
                }
                else
                {
                    var actions = new List<ICondensableAction> { action };
                    _actionDictionary.Add(owner, actions);
                }
            }
        }

        /// <summary>
        /// This stops the periodic update and clears the <see cref="_actionDictionary"/> for the next
        /// execution (the object will likely be disposed). Before that, it executes all of the remaining operations
        /// once.
        /// </summary>
        public async Task StopAndProcessRemainingChangesAsync()
        {
            if (_periodicUpdateTimer != null)
            {
                _periodicUpdateTimer.Stop();
                // Clearing the field stops the final pass from re-enabling the timer.
                _periodicUpdateTimer = null;
            }

            await ProcessPeriodicPendingDataChangesAsync();
        }

        /// <summary>
        /// Stops the periodic updater. This just calls <see cref="System.Timers.Timer.Stop"/> on the <see cref="_periodicUpdateTimer"/>.
        /// </summary>
        public void Stop()
        {
            _periodicUpdateTimer?.Stop();
        }

        /// <summary>
        /// Resets the <see cref="_periodicUpdateTimer"/> so that the processing of actions will be
        /// run after another delay.
        /// </summary>
        public void Reset()
        {
            if (_periodicUpdateTimer != null)
            {
                _periodicUpdateTimer.Stop();
                _periodicUpdateTimer.Start();
            }
        }

        /// <summary>
        /// This will execute all of the actions. These all return <see cref="Task"/>s and are assumed to
        /// be asynchronous, so this doesn't wait for the result.
        /// </summary>
        public async Task ProcessPeriodicPendingDataChangesAsync()
        {
            // The lock is taken before the swap, so a batch is not split across two concurrent
            // passes.
            await _processPendingDataChangesLock.WaitAsync();
            try
            {
                List<List<ICondensableAction>> lists;
                lock (_actionDictionaryLock)
                {
                    // Only non-empty lists are kept; owners are not carried into the new
                    // dictionary.
                    lists = _actionDictionary.Values.Where(actions => actions.Count > 0).ToList();
                    _actionDictionary = new Dictionary<object, List<ICondensableAction>>();
                }

                // the dictionary contains a list of actions - all actions within that list
                // are with the same owner. the actions have been added in the order they
                // should be run, so for every owner we need to condense the actions and then
                // run the single action
                foreach (var list in lists)
                {
                    if (list.Count == 1)
                    {
                        await list[0].RunActionAsync();
                    }
                    else
                    {
                        // Actions are folded left to right; for example A, B, C runs
                        // A.Condense(B).Condense(C) once.
                        ICondensableAction action = list[0];
                        for (var i = 1; i < list.Count; ++i)
                        {
                            action = action.Condense(list[i]);
                        }

                        // Actions run one owner at a time, each awaited before the next.
                        await action.RunActionAsync();
                    }
                }
            }
            finally
            {
                var timer = _periodicUpdateTimer;
                if (timer != null)
                {
                    // Re-enabled in finally so a failing action does not stop later passes.
                    timer.Enabled = true;
                }

                // Released in finally so a failing action does not leave later passes waiting
                // forever.
                _processPendingDataChangesLock.Release();
            }
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the object and its resources.
        /// </summary>
        /// <param name="disposing">Whether the method is being called by Dispose.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Queued actions are not run on dispose; call StopAndProcessRemainingChangesAsync
                // first to flush them.
                _periodicUpdateTimer?.Dispose();
                _processPendingDataChangesLock?.Dispose();
            }
        }
    }
}
