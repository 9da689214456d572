/*
 * Declares the run-time service that streams decimated channel history: registering a
 * configuration returns a session, and each other call (unregister, request new data, pause,
 * unpause, update with a new configuration) takes that session to act on the same registration.
 */
using System.Threading.Tasks;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Streams decimated history of channels into a data store.
    /// </summary>
    public interface IDecimatedStreamService : IRunTimeService
    {
        Task<DecimatedStreamRegistrationSession> RegisterStreamItemsAsync(DecimatedStreamConfiguration configuration);

        Task UnregisterStreamItemsAsync(DecimatedStreamRegistrationSession session);

        Task RequestNewDataAsync(DecimatedStreamRegistrationSession session);

        Task PauseRegistrationAsync(DecimatedStreamRegistrationSession session);

        Task UnpauseRegistrationAsync(DecimatedStreamRegistrationSession session);

        Task UpdateStreamRegistrationAsync(DecimatedStreamRegistrationSession session, DecimatedStreamConfiguration configuration);
    }
}
