using System.Collections.Generic;
using System.Threading.Tasks;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// Is told when a channel alias is renamed.
    /// </summary>
    public interface IRenameSubscriber
    {
        /// <summary>
        /// Gets the aliases the subscriber uses; null means all of them.
        /// </summary>
        Task<IList<string>> GetWatchedAliasesAsync();

        Task AliasRenamedAsync(string oldAlias, string newAlias);
    }
}
