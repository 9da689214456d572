using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using NationalInstruments.Composition;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// A single accessor for common system metadata sources, such as Channel and nominal range information.
    /// </summary>
    [Export(typeof(ISystemReflectorAggregator))]
    public class SystemReflectorAggregator : ISystemReflectorAggregator, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The current Composition Host
        /// </summary>
        [Import]
        public ICompositionHost Host { get; set; }

        /// <summary>
        /// Gets all system reflectors that are available.
        /// </summary>
#pragma warning disable CA2227 // Collection properties should be read only
        public IReadOnlyCollection<ISystemReflector> SystemReflectors { get; private set; }
#pragma warning restore CA2227 // Collection properties should be read only

        /// <summary>
        /// Gets or sets the system reflector that is currently active.
        /// </summary>
        public ISystemReflector ActiveReflector { get; set; }
        
        /// <summary>
        /// Collects all exported system reflectors into the SystemReflectors collection
        /// and makes the first one active.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // The list is a snapshot taken once when imports are satisfied; reflectors exported
            // later are not added.
            this.SystemReflectors = new List<ISystemReflector>(this.Host.GetSharedExportedValues<ISystemReflector>());
            // With no exported reflectors the active reflector stays null.
            this.ActiveReflector = this.SystemReflectors.FirstOrDefault();
        }
    }
}
