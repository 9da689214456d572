using System.Linq;
using NationalInstruments.Composition;
using NationalInstruments.Core;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Extension methods for IExceptionMessageProvider
    /// </summary>
    public static class ExceptionMessageProviderExtensions
    {
        /// <summary>
        /// Gets the exception message provider
        /// </summary>
        public static IExceptionMessageProvider GetErrorMessageProvider(this ICompositionHost host)
        {
            // The result is null when the host is null or when it exports no feature set. If
            // QueryService returns null, FirstOrDefault throws.
            return host?.GetSharedExportedValue<IApplicationFeatureSet>()?.QueryService<IExceptionMessageProvider>()
                .FirstOrDefault();
        }
    }
}
