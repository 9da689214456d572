using System.Linq;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// Provides convenient methods to access common capabilities on <see cref="ISystemNode"/>
    /// </summary>
    public static class SystemNodeExtensions
    {
        /// <summary>
        /// Gets a capability on a system node if it exists otherwise returns false.
        /// </summary>
        public static bool TryGetCapability<T>(this ISystemNode node, out T capability) where T : class
        {
            // A null node yields false, and the first capability of the requested type wins.
            capability = node?.SupportedCapabilities.OfType<T>().FirstOrDefault();
            return (capability != null);
        }
    }
}
