using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Streams the data of channels to a callback.
    /// </summary>
    public interface IStreamService : IRunTimeService
    {
        Task RegisterStreamItemsAsync(IList<IStreamItemSpecification> streamItems, Action<IStreamPacket> callback);

        Task UnregisterStreamItemsAsync(IList<IStreamItemSpecification> streamItems, Action<IStreamPacket> callback);
    }
}
