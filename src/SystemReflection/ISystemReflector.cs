using System;
using System.Collections.Generic;
using NationalInstruments.DataTypes;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// Gives access to the channels of the system definition and to what is known of them.
    /// </summary>
    public interface ISystemReflector
    {
        ISystemNode GetNode(string nodeName);

        string GetUnits(string nodeName);

        string GetDisplayLabel(string nodeName);

        /// <summary>
        /// Gets the enumeration of a channel as pairs of display text and value, or null.
        /// </summary>
        IEnumerable<Tuple<string, double>> GetNodeEnumValues(string nodeName);

        IEnumerable<ISystemNode> GetNodesWithType(IReadOnlyList<NIType> types);

        NIType GetDataType(string nodeName);

        bool NodeExists(string nodeName);

        bool IsConfigured(string nodeName);

        bool IsDisabled(string nodeName);

        bool IsWritable(string nodeName);

        bool HasError(string nodeName);

        bool SystemConfigurationExists { get; }

        event EventHandler<NodesChangedBatchedEventArgs> BatchedSystemConfigurationChanged;
    }
}
