using System;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// Whether a system node can be read, written or both.
    /// </summary>
    [Flags]
    public enum NodeDirectionality
    {
        /// <summary>
        /// The node can be neither read nor written.
        /// </summary>
        None = 0,

        /// <summary>
        /// The node can be read.
        /// </summary>
        Read = 1,

        /// <summary>
        /// The node can be written.
        /// </summary>
        Write = 2
    }
}
