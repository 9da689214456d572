using System.Collections.Generic;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// Keeps track of all <see cref="ISystemReflector"/>s and of the active one.
    /// </summary>
    public interface ISystemReflectorAggregator
    {
        IReadOnlyCollection<ISystemReflector> SystemReflectors { get; }

        ISystemReflector ActiveReflector { get; set; }
    }
}
