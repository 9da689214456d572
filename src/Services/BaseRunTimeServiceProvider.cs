using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using NationalInstruments.CBSCommon;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Base class for <see cref="IRunTimeServiceProvider" /> implementations.
    /// This class is a base only and should not be discoverable as-is.
    /// To create a concrete implementation, derive from this class and export
    /// your implementation as a <see cref="IRunTimeServiceProvider" />
    /// </summary>
    public abstract class BaseRunTimeServiceProvider : IRunTimeServiceProvider, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Derived classes fill this through ServicesToModify; consumers only see the read-only
        /// view.
        /// </summary>
        private readonly Collection<IRunTimeService> _services = new Collection<IRunTimeService>();
        private readonly object _listenersLock = new object();
        /// <summary>
        /// Listeners are held weakly, so a listener that is never unregistered can still be
        /// collected.
        /// </summary>
        private readonly WeakCollection<IDataEngineStateChangeObserver> _updateListeners = new WeakCollection<IDataEngineStateChangeObserver>();
        private Lazy<ScheduledActivityManager> _activityManager;

        /// <inheritdoc />
        public abstract Guid UniqueId { get; }

        /// <inheritdoc />
        public abstract string Name { get; }

        /// <inheritdoc />
        public RunTimeProviderStatus Status { get; set; } = RunTimeProviderStatus.Disconnected;

        /// <summary>
        /// Get the <see cref="ScheduledActivityManager" /> for this <see cref="IRunTimeServiceProvider" />. Useful for running cleanup activity.
        /// </summary>
        private Lazy<ScheduledActivityManager> ActivityManager
        {
            get
            {
                // The manager is resolved on first use, after the Host import has been set.
                return _activityManager ?? (_activityManager = new Lazy<ScheduledActivityManager>(() =>
                {
                    return Host.GetSharedExportedValue<ScheduledActivityManager>();
                }));
            }
        }
        /// <summary>
        /// Composition host imported for use.
        /// </summary>
        [Import]
        public ICompositionHost Host { get; set; }

        /// <summary>
        /// Protected so derived classes may access, but not consumers
        /// </summary>
        protected ICollection<IRunTimeService> ServicesToModify => _services;

        /// <summary>
        /// Returns all registered listeners as a list that is protected against multithreaded modification 
        /// </summary>
        protected IList<IDataEngineStateChangeObserver> RegisteredDataEngineStateChangeObservers
        {
            get
            {
                lock (_listenersLock)
                {
                    // A copy is returned so callers can iterate while other threads register or
                    // unregister.
                    return _updateListeners.ToList();
                }
            }
        }

        #region IRunTimeServiceProvider implementation

        /// <inheritdoc />
        public IReadOnlyCollection<IRunTimeService> Services => _services;

        /// <inheritdoc />
        public T GetService<T>() where T : class, IRunTimeService
        {
            // The first service assignable to T is returned, so with several matches the order of
            // registration decides.
            return _services.FirstOrDefault(s => s is T) as T;
        }

        /// <inheritdoc />
        public virtual Task StartAsync()
        {
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public virtual Task ConnectAsync()
        {
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public virtual Task DisconnectAsync()
        {
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public virtual Task ShutdownAsync()
        {
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public CoreEventLog VerboseLog { get; set; }

        /// <inheritdoc />
        public bool EnableVerboseLogging { get; set; }
        
        /// <inheritdoc />				
        public void RegisterStatusListener(IDataEngineStateChangeObserver listener)
        {
            lock (_listenersLock)
            {
                _updateListeners.Add(listener);
            }
        }

        /// <inheritdoc />				
        public void UnregisterStatusListener(IDataEngineStateChangeObserver listener)
        {
            lock (_listenersLock)
            {
                _updateListeners.Remove(listener);
            }
        }

        /// <inheritdoc />				
        public IReadOnlyCollection<IDataEngineStateChangeObserver> ActiveStatusListeners
        {
            get
            {
                lock (_listenersLock)
                {
                    // A snapshot copy under the lock; later registrations are not reflected in it.
                    return _updateListeners.ToList();
                }
            }
        }

        #endregion


        /// <summary>Logging for <see cref="IRunTimeService"/> communication.</summary>
        [Import]
        public CoreEventLog Logs { get; set; }

        /// <inheritdoc />
        public virtual void OnImportsSatisfied()
        {
            // Logs must be imported before this runs; the verbose log takes the logging flag as it
            // stands now, and later changes to EnableVerboseLogging are not applied to it.
            VerboseLog = Logs.AddChildLog("RunTimeServiceVerboseLog", EnableVerboseLogging);
        }

        /// <summary>
        /// Finds the correct <see cref="ScheduledActivityManager" /> and  <see cref="DocumentEditSite" /> to use for any service provider specific cleanup activity.
        /// Typical example is disconnect, taking an arbitrary amount of time. End result always runs specified action using
        /// an appropriate activity manager.
        /// </summary>
        /// <param name="cleanupAction">The action to perform in the cleanup indicator.</param>
        public async Task RunServiceCleanupActionAsync(Func<Task<bool>> cleanupAction)
        {
            // When an edit site is found, the cleanup runs behind its busy dialog so the UI thread
            // leads; otherwise it runs on the shared activity manager without a dialog.
            var editSite = DocumentEditSite.GuessEditSite(Host);
            var cleanupDialog = WaitDialog.Create(LocalizedStrings.OnProjectCloseAsync_DisconnectingMessage, LocalizedStrings.OnProjectCloseAsync_DisconnectingCaption);
            var cleanupActivity = new BasicAsyncActivity<bool>(ActivityResourceAffinities.None, AsyncTaskPriorityToken.WorkerNormal, "Clean up for project close", cleanupAction);
            if (editSite != null)
            {
                // We have the automatic location of an edit site, let it run the activity for use.
                // This address the problem that Ui thread must be the leading thread.
                await editSite.ShowBusyDialogAsync(cleanupDialog, cleanupActivity).ConfigureAwait(false);
            }
            else
            {
                await ActivityManager.Value.RunActivityAsync(cleanupActivity).ConfigureAwait(false);
            }
        }
    }
}
