using System;
using System.Collections.Generic;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Screen;

namespace NationalInstruments.FuseControlsImplementation
{
    /// <summary>
    /// Class for processing actions collectively.
    /// </summary>
    public class ActionCollator : IActionCollator, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Lock object
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Dictionary for holding all actions to process
        /// </summary>
        private Dictionary<object, Action> _actionDictionary =
            new Dictionary<object, Action>();

        /// <summary>
        /// Data engine update timer.
        /// </summary>
        private PlatformDispatcherTimer _periodicUpdateTimer;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ActionCollator class.
        /// </summary>
        /// <param name="host">The host which hosts the MEF composition service</param>
        /// <param name="processOnRender">Flag to indicate if the actions should be processed on render.</param>        
        /// <param name="processActionsPeriodically">Flag to indicate if the actions are to be processed periodically.</param>
        /// <param name="periodicProcessingTimespan">The timespan when periodic processing of actions takes place.</param> 
        /// <param name="priority">
        /// The <see cref="PlatformDispatcherPriority"/> that the timer should use when processing the actions periodically.
        /// </param>       
        public ActionCollator(ICompositionHost host, bool processOnRender, bool processActionsPeriodically, TimeSpan periodicProcessingTimespan, PlatformDispatcherPriority priority)
        {
            // The constructor only stores settings. Nothing runs until Start.
            Host = host;
            ProcessOnRender = processOnRender;
            ProcessActionsPeriodically = processActionsPeriodically;
            PeriodicProcessingTimespan = periodicProcessingTimespan;
            Priority = priority;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionCollator"/> class the way the screen models ask for it:
        /// a synchronous collator runs its actions on render, one with a delay runs them periodically after that delay.
        /// This collator has no priority ordering, so <paramref name="isPrioritized"/> changes nothing.
        /// </summary>
        public ActionCollator(ICompositionHost host, TimeSpan pushingChangesDelay, bool isSynchronous, bool isPrioritized, PlatformDispatcherPriority priorityValue)
            : this(host, isSynchronous, pushingChangesDelay > TimeSpan.Zero, pushingChangesDelay, priorityValue)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Start to process actions within the action dictionary.
        /// </summary>
        public void Start()
        {
            if (ProcessActionsPeriodically)
            {
                // Uses the WPF UI dispatcher when an application exists, so that actions touching
                // UI run on its thread. Otherwise the calling thread's dispatcher is used.
                var dispatcher = PlatformDispatcher.Current;
                if (System.Windows.Application.Current != null)
                {
                    dispatcher = PlatformDispatcher.UIDispatcher;
                }
                _periodicUpdateTimer = new PlatformDispatcherTimer(PeriodicProcessingTimespan, 
                    dispatcher, Priority, ProcessPeriodicPendingDataChanges);
                // The timer is started through a posted call at single-screen update priority, not
                // immediately. Actions that queue up before then wait for the first tick.
                Host.BeginInvoke(PriorityGroups.SingleScreenUpdatePriority, () => _periodicUpdateTimer.Start());
            }

            if (ProcessOnRender)
            {
                // Register the observer to process actions on render. 
                ActionCollatorRenderNotifier.Register(Host, this);
            }
        }
        
        /// <summary>
        /// Disables the collator operations.
        /// </summary>
        public void Stop()
        {
            _periodicUpdateTimer?.Stop();
            
            if (ProcessOnRender)
            {
                // Un-register the observer.
                ActionCollatorRenderNotifier.Unregister(Host, this);                
            }

            //Clears the action dictionary.
            lock (_lock)
            {
                // Replaces the dictionary instead of clearing it, so that a batch already taken by
                // ProcessPendingDataChanges is not affected. Pending actions are dropped, not run.
                _actionDictionary = new Dictionary<object, Action>();
            }
        }

        /// <summary>
        /// Timer event handler to process pending actions.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The event arguments.</param>
        private void ProcessPeriodicPendingDataChanges(object sender, EventArgs eventArgs)
        {
            this.ProcessPendingDataChanges(false);
        }

        /// <inheritdoc/>
        public void ProcessPendingDataChanges(bool forRender)
        {
            // Render notifications are ignored unless processing on render was requested. Timer
            // ticks always process.
            if (forRender && !ProcessOnRender)
            {
                return;
            }

            Dictionary<object, Action> actionDictionary;
            lock (_lock)
            {
                // The batch is swapped out under the lock and run outside it. That way actions may
                // call AddAction without deadlocking; actions added during the run go to the next
                // batch.
                actionDictionary = _actionDictionary;
                _actionDictionary = new Dictionary<object, Action>();
            }

            foreach (var action in actionDictionary.Values)
            {
                action();
            }
        }
        
        /// <inheritdoc/>
        public void AddAction(object actionOwner, Action action)
        {
            lock (_lock)
            {
                // Keyed by owner, so only the latest action per owner runs. For example, three
                // updates from one control before a tick run once, with the last action.
                // Dictionary order does not guarantee the order of execution.
                _actionDictionary[actionOwner] = action;
            }
        }

        #endregion   
        
        #region Dispose Pattern

        /// <summary>
        /// Dispose the instance
        /// </summary>
        public void Dispose()
        {
            // Take dispose, pass true, and suppress further finalization.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The method that implements the dispose pattern.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the timer is disposed. Render registration is removed by Stop, not here.
                _periodicUpdateTimer?.Dispose();                
            }
        }

        #endregion Dispose Pattern

        #region Private Properties
         
        /// <summary>
        /// Gets or sets a value indicating whether the actions should be processed on render.
        /// </summary>
        private bool ProcessOnRender
        {
            get;
        }

        /// <summary>
        /// Gets or sets the dispatcher priority for processing actions.
        /// </summary>
        private PlatformDispatcherPriority Priority
        {
            get;
        }

        /// <summary>
        /// Gets or sets the <see cref="ICompositionHost"/> to use to MEF composition.
        /// </summary>
        private ICompositionHost Host
        {
            get;
        }

       
        /// <summary>
        /// Gets the timespan for periodic processing.
        /// </summary>
        internal TimeSpan PeriodicProcessingTimespan
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether actions have to be processed periodically.
        /// </summary>
        private bool ProcessActionsPeriodically
        {
            get;
        }

        #endregion
    }
}
