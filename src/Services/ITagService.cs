using System;
using System.Threading.Tasks;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Reads, writes and watches the current values of channels.
    /// </summary>
    public interface ITagService : IRunTimeService
    {
        Task<ITagValue> GetTagValueAsync(string tagName);

        Task SetTagValueAsync(string tagName, ITagValue value);

        Task RegisterTagAsync(string tagName, Action<ITagValue> callback);

        Task UnregisterTagAsync(string tagName, Action<ITagValue> callback);
    }
}
