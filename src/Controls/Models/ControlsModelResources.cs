#region Using Directives

using System.ComponentModel.Composition;
using System.Resources;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Resources;

#endregion

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Provides the context help resources of this assembly.
    /// </summary>
    [Export(typeof(IAssemblyResources))]
    [ExportMetadata("AssemblyName", "NationalInstruments.Hmi.Core")]
    [ExportMetadata("ProvidedResourcesPrefix", "")]
    public class ControlsModelResources : IAssemblyResources
    {
        /// <summary>
        /// The resource manager holding the context help strings.
        /// </summary>
        private static readonly ResourceManager ContextHelpResourceManager = new ResourceManager(
            "NationalInstruments.Hmi.Core.Resources.ContextHelpStrings",
            typeof(ContextHelpStrings).Assembly);

        /// <summary>
        /// Gets the resources provided by this assembly.
        /// </summary>
        /// <returns>The context help resource manager.</returns>
        public ResourceManager GetResources()
        {
            // The same static manager is returned on every call, so the resources are loaded once
            // for the whole assembly.
            return ContextHelpResourceManager;
        }
    }
}
