using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NationalInstruments.Core;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// The link to a real-time system: its state and the services through which screens talk to it.
    /// </summary>
    public interface IRunTimeServiceProvider
    {
        /// <summary>
        /// Gets the identifier of the provider.
        /// </summary>
        Guid UniqueId { get; }

        /// <summary>
        /// Gets the name shown to the user.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets or sets the connection state; controls talk to the system only while it is connected.
        /// </summary>
        RunTimeProviderStatus Status { get; set; }

        /// <summary>
        /// Gets the services of the provider.
        /// </summary>
        IReadOnlyCollection<IRunTimeService> Services { get; }

        /// <summary>
        /// Gets the first service of type <typeparamref name="T"/>, or null.
        /// </summary>
        T GetService<T>() where T : class, IRunTimeService;

        Task StartAsync();

        Task ConnectAsync();

        Task DisconnectAsync();

        Task ShutdownAsync();

        /// <summary>
        /// Gets or sets the log of the communication with the system.
        /// </summary>
        CoreEventLog VerboseLog { get; set; }

        /// <summary>
        /// Gets or sets whether the verbose log is enabled.
        /// </summary>
        bool EnableVerboseLogging { get; set; }

        /// <summary>
        /// Registers a listener that is told of state changes.
        /// </summary>
        void RegisterStatusListener(IDataEngineStateChangeObserver listener);

        /// <summary>
        /// Unregisters a status listener.
        /// </summary>
        void UnregisterStatusListener(IDataEngineStateChangeObserver listener);

        /// <summary>
        /// Gets the registered status listeners.
        /// </summary>
        IReadOnlyCollection<IDataEngineStateChangeObserver> ActiveStatusListeners { get; }
    }
}
