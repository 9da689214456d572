/*
 * Declares the run-time service for power-spectrum streams: registering a configuration returns a
 * session, which unregistering and updating take; an update hands in a new list of stream items
 * rather than a whole configuration.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Streams power spectra of channels.
    /// </summary>
    public interface IPowerSpectrumService : IRunTimeService
    {
        Task<IPowerSpectrumStreamRegistrationSession> RegisterStreamItemsAsync(PowerSpectrumStreamConfiguration configuration);

        Task UnregisterStreamItemsAsync(IPowerSpectrumStreamRegistrationSession session);

        Task UpdateStreamRegistrationAsync(IPowerSpectrumStreamRegistrationSession session, IList<IStreamItemSpecification> streamItems);
    }
}
