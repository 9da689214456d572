using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using NationalInstruments.Composition;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Class for keeping track of all instances of IRunTimeServiceProvider.
    /// </summary>
    [Export(typeof(IRunTimeServiceProviderAggregator))]
    public class RunTimeServiceProviderAggregator : IRunTimeServiceProviderAggregator, IPartImportsSatisfiedNotification
    {
        #region IRunTimeServiceProviderProviderAggregator

        /// <summary>
        /// MEF composition host
        /// </summary>
        [Import]
        public ICompositionHost Host { get; set; }

        /// <summary>
        /// Gets all available IRunTimeServiceProviders
        /// </summary>
        public IReadOnlyCollection<IRunTimeServiceProvider> ServiceProviders { get; private set; }

        /// <summary>
        /// The current active IRunTimeServiceProvider.
        /// </summary>
        public IRunTimeServiceProvider ActiveProvider { get; private set; }

        /// <summary>
        /// Updates the active IRunTimeServiceProvider.
        /// </summary>
        /// <param name="provider">The new active IRunTimeServiceProvider. Must be one of type IRunTimeServiceProvider.</param>
        public void UpdateActiveProvider(IRunTimeServiceProvider provider)
        {
            // Setting the same provider again does nothing, so its listeners are not registered a
            // second time.
            if (ActiveProvider == provider)
            {
                return;
            }

            // Status listeners move to the new provider so they keep getting data engine state
            // after a switch, and no longer hear from the old provider. Passing null here throws
            // when an old provider has listeners.
            if (ActiveProvider != null)
            {
                foreach (var listener in ActiveProvider.ActiveStatusListeners)
                {
                    // pass the data engine state listeners to new active associated layer
                    provider.RegisterStatusListener(listener);
                    ActiveProvider.UnregisterStatusListener(listener);
                }
            }

            ActiveProvider = provider;
        }

        #endregion

        #region IPartImportsSatisfiedNotification Members

        /// <summary>
        /// Called when the MEF composition module satisfies imports.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // The list is a snapshot taken when imports are satisfied. Providers exported later
            // are not picked up. The first one becomes active, or null if there are none.
            ServiceProviders = new List<IRunTimeServiceProvider>(Host.GetSharedExportedValues<IRunTimeServiceProvider>());
            ActiveProvider = ServiceProviders.FirstOrDefault();
        }

        #endregion
    }
}
