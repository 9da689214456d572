using System.Linq;
using NationalInstruments.Composition;
using NationalInstruments.DataTypes;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Extension methods used by the RunTimeServiceProviderAggregator.
    /// </summary>
    public static class ServicesExtensions
    {
        /// <summary>
        /// Gets a runtime service from a runtime engine service provider.
        /// </summary>
        /// <typeparam name="T">The <see cref="IRunTimeService"/> type that this method should be getting.</typeparam>
        /// <param name="host">Composition host.</param>
        /// <returns>The instance of the requested IRunTimeService class.</returns>
        public static T GetRunTimeService<T>(this ICompositionHost host) where T : class, IRunTimeService
        {
            // This throws NullReferenceException when no provider is active. It asks the active
            // provider only, not every provider.
            return host
                .GetSharedExportedValue<IRunTimeServiceProviderAggregator>()
                .ActiveProvider.GetService<T>();
        }

        /// <summary>
        /// Gets the current active IRunTimeServiceProvider
        /// </summary>
        /// <param name="host">Composition host.</param>
        /// <returns>The current active IRunTimeServiceProvider</returns>
        public static IRunTimeServiceProvider ActiveRunTimeServiceProvider(this ICompositionHost host)
        {
            // The result can be null when no IRunTimeServiceProvider was exported.
            return host
                .GetSharedExportedValue<IRunTimeServiceProviderAggregator>()
                .ActiveProvider;
        }

        /// <summary>
        /// Converts the value of a tag to a double.
        /// </summary>
        /// <param name="value">The tag value.</param>
        /// <returns>The value as a double.</returns>
        public static double TagToDouble(this ITagValue value)
        {
            // The explicit cast throws when the converted data is not a boxed double.
            return (double)value.Value.ConvertData(NITypes.Double);
        }

        /// <summary>
        /// Checks if an ITagValue has the same dimensions as another ITagValue.
        /// </summary>
        /// <param name="thisValue">This tag value.</param>
        /// <param name="otherValue">The other tag value to compare to.</param>
        /// <returns>True if both tag values have the same dimensions, false otherwise.</returns>
        public static bool HasSameDimensions(this ITagValue thisValue, ITagValue otherValue)
        {
            var thisNiType = thisValue.Value.GetNIType();
            var otherNiType = otherValue.Value.GetNIType();

            // Any two scalars match, whatever their types are.
            if (thisNiType.IsScalar() && otherNiType.IsScalar())
            {
                return true;
            }

            if (thisNiType.IsArray() && otherNiType.IsArray())
            {
                // The rank and the length of each dimension are compared, so a 2x3 array and a 3x2
                // array do not count as the same dimensions.
                if (((System.Array)thisValue.Value).Rank == ((System.Array)otherValue.Value).Rank &&
                    Enumerable.Range(0, ((System.Array)thisValue.Value).Rank).All(i => ((System.Array)thisValue.Value).GetLength(i) == ((System.Array)otherValue.Value).GetLength(i)))
                {
                    return true;
                }

                return false;
            }

            // A scalar paired with an array, or any other kind of type, never counts as matching.
            return false;
        }
    }
}
