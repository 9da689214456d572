using System.Collections.Generic;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Data of one or more streams, handed to a stream callback.
    /// </summary>
    public interface IStreamPacket
    {
        IEnumerable<IStreamItemData> StreamData { get; }
    }
}
