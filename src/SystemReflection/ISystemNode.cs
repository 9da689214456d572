using System;
using System.Collections.Generic;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// A node of the system definition, such as a channel or a folder of channels.
    /// </summary>
    public interface ISystemNode
    {
        ISystemNode Parent { get; }

        IList<ISystemNode> Children { get; }

        string Name { get; }

        string UserAlias { get; }

        IReadOnlyList<ICapability> SupportedCapabilities { get; }

        /// <summary>
        /// Raised when a capability of the node changes; <see cref="NodesChangedBatchedEventArgs.CapabilityName"/> names it.
        /// </summary>
        event EventHandler<NodesChangedBatchedEventArgs> NodeChanged;
    }
}
