using NationalInstruments.Composition;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// System Reflection and Channel Properties Reflection extension methods
    /// </summary>
    public static class SystemReflectionExtensions
    {
        /// <summary>
        /// ISystemReflector extension method to get the active system reflector.
        /// </summary>
        public static ISystemReflector ActiveSystemReflector(this ICompositionHost host)
        {
            // The aggregator is a shared export, so all callers see the same active reflector,
            // which can be null when no reflector is exported.
            return host.GetSharedExportedValue<ISystemReflectorAggregator>().ActiveReflector;
        }
    }
}
