using System.Collections.Generic;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Keeps track of all <see cref="IRunTimeServiceProvider"/>s and of the active one.
    /// </summary>
    public interface IRunTimeServiceProviderAggregator
    {
        IReadOnlyCollection<IRunTimeServiceProvider> ServiceProviders { get; }

        IRunTimeServiceProvider ActiveProvider { get; }

        void UpdateActiveProvider(IRunTimeServiceProvider provider);
    }
}
