/*
 * Forwards alias renames to interested subscribers as a single shared MEF part. Subscribers come
 * from two sources: instances registered explicitly, held in a set guarded by a private lock, and
 * the first IRenameSubscriber service of each envoy in the active target. A rename runs as one UI
 * activity that gathers both sources, asks each subscriber for its watched aliases and notifies
 * the ones that need to know.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    [Export(typeof(IRenameHelper))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RenameHelper : IRenameHelper
    {
        /// <inheritdoc/>
        public async Task UserAliasRenamedAsync(ICompositionHost host, string oldAlias, string newAlias)
        {
            await host.GetSharedExportedValue<ScheduledActivityManager>().RunUIActivityAsync("rename", async () =>
            {
                var project = host.GetSharedExportedValue<IDocumentManager>().ActiveProject;
                // No subscriber is notified for an unrooted project, a project without a
                // transaction manager, or while the internal test switch is off.
                if (!project.IsRooted || project.TransactionManager == null || !UpdateLinkedAliasOnRename)
                {
                    return;
                }

                var allEnvoys = project.ActiveTargetEnvoy.Envoys;

                List<IRenameSubscriber> renameSubscribers;
                using (_subscriberLock.Acquire())
                {
                    // The snapshot is taken under the lock so subscribe and unsubscribe calls stay
                    // safe to run during the awaits below; Union drops a subscriber that is both
                    // an envoy service and registered, and the null filter removes envoys lacking
                    // the service.
                    renameSubscribers = allEnvoys
                        .Select(envoy=>envoy.QueryService<IRenameSubscriber>().FirstOrDefault())
                        .Union(_renameSubscribers)
                        .Where(m => m != null).ToList();
                }

                // Go through all the members, see if they are referencing the old name, and then rename them to the new name/rename.
                foreach (var subscriber in renameSubscribers)
                {
                    var alias = await subscriber.GetWatchedAliasesAsync();

                    // A null alias list counts as watching every alias, so that subscriber is
                    // always notified; subscribers are awaited one at a time in snapshot order.
                    if (alias == null || alias.Contains(oldAlias))
                    {                 
                        await subscriber.AliasRenamedAsync(oldAlias, newAlias);
                    }
                }
            });
        }

        private PrivateMemberLock _subscriberLock = new PrivateMemberLock(nameof(RenameHelper));

        /// <inheritdoc/>
        public void SubscribeToRenames(IRenameSubscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }

            using (_subscriberLock.Acquire())
            {
                _renameSubscribers.Add(subscriber);
            }
        }

        /// <inheritdoc/>
        public void UnsubscribeFromRenames(IRenameSubscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }

            using (_subscriberLock.Acquire())
            {
                _renameSubscribers.Remove(subscriber);
            }
        }

        /// <summary>
        /// Used for testing purposes. Disables the handling of the rename event when false.
        /// </summary>
        internal static bool UpdateLinkedAliasOnRename = true;
        /// <summary>
        /// Being a HashSet, subscribing the same instance twice keeps one entry, and unsubscribing
        /// an unknown instance changes nothing.
        /// </summary>
        private readonly HashSet<IRenameSubscriber> _renameSubscribers = new HashSet<IRenameSubscriber>();
    }
}
