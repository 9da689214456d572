using System;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Names a streamed channel. Specifications are compared by value, so lists of them can be compared.
    /// </summary>
    public interface IStreamItemSpecification : IEquatable<IStreamItemSpecification>
    {
        string StreamItem { get; }
    }
}
