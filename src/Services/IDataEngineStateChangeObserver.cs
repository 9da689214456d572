using System.Threading.Tasks;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Observes the state of the data engine behind the active <see cref="IRunTimeServiceProvider"/>.
    /// </summary>
    public interface IDataEngineStateChangeObserver : ISubscribeProviderStatusUpdates
    {
        /// <summary>
        /// Called when the provider starts.
        /// </summary>
        Task OnStartAsync();

        /// <summary>
        /// Called when the provider shuts down.
        /// </summary>
        Task OnShutdownAsync();
    }
}
