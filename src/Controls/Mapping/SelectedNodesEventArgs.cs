using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Hmi.Core.SystemReflection;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// Event args for selecting nodes from listed channels
    /// </summary>
    public class SelectedNodesEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes an instance of the <see cref="SelectedNodesEventArgs"/> class.
        /// </summary>
        /// <param name="nodesSelected">Nodes to be passed in with the event args</param>
        public SelectedNodesEventArgs(IList<ISystemNode> nodesSelected)
        {
            // Names are copied into a new list when the args are created, so later changes to the
            // node list are not reflected. A null list throws.
            this.SelectedNodes = nodesSelected.Select((node) => node.Name).ToList();
        }

        /// <summary>
        /// Initializes an instance of the <see cref="SelectedNodesEventArgs"/> class.
        /// </summary>
        /// <param name="nodesSelected">Node names to be passed in with the event args</param>
        public SelectedNodesEventArgs(IList<string> nodesSelected)
        {
            // This list is stored as given, not copied, so later changes by the caller show
            // through SelectedNodes.
            this.SelectedNodes = nodesSelected;
        }

        /// <summary>
        /// Gets the list of string node names to be passed in with the event args
        /// </summary>
        public IList<string> SelectedNodes { get; }
    }
}
