using System.Threading.Tasks;
using NationalInstruments.Composition;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// Carries a rename of a channel alias into everything that uses the alias.
    /// </summary>
    public interface IRenameHelper
    {
        Task UserAliasRenamedAsync(ICompositionHost host, string oldAlias, string newAlias);

        void SubscribeToRenames(IRenameSubscriber subscriber);

        void UnsubscribeFromRenames(IRenameSubscriber subscriber);
    }
}
