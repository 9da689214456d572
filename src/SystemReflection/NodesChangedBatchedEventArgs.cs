using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// EventArgs for when a node is changed or removed.
    /// </summary>
    public class NodesChangedBatchedEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// List of nodes that have changed.
        /// </summary>
        public IList<string> NodeNames { get; protected set; }

        /// <summary>
        /// Actiin on node.
        /// </summary>
        public NodeChangedAction Action { get; protected set; }

        /// <summary>
        /// Capability that changed
        /// </summary>
        public string CapabilityName { get; set; }

        /// <summary>
        /// Message that is added or removed from node.
        /// </summary>
        public ISystemNodeMessage Message { get; protected set; }

        /// <summary>
        /// Old name of node that has been renamed.
        /// </summary>
        public string OldNodeName { get; protected set; }

        /// <summary>
        /// Replacement list of nodes that have changed.
        /// </summary>
        /// <param name="nodeNames">New list of node names.</param>        
        /// <param name="action">Node change action.</param>
        public NodesChangedBatchedEventArgs(IList<string> nodeNames, NodeChangedAction action)
        {
            // Names ending in "_Unscaled" are dropped, so NodeNames can be shorter than the input
            // or even empty. A null nodeNames list or a null entry throws.
            NodeNames = nodeNames
                .Where(name => !name.EndsWith("_Unscaled"))
                .ToList();
            Action = action;
        }

        /// <summary>
        /// Node has chnaged names.
        /// </summary>
        /// <param name="oldName">The old name of the node.</param>
        /// <param name="newName">The new name.</param>
        public NodesChangedBatchedEventArgs(string oldName, string newName)
        {
            // For a rename, NodeNames holds only the new name, and the old name is carried in
            // OldNodeName.
            NodeNames = new List<string> { newName };
            OldNodeName = oldName;
            Action = NodeChangedAction.Rename;
        }
        
        /// <summary>
        /// Change added or removed message.
        /// </summary>
        /// <param name="nodeName">Node name.</param>
        /// <param name="message">Message.</param>
        /// <param name="isRemoveMessage">True if the message is removed.</param>
        public NodesChangedBatchedEventArgs(string nodeName, ISystemNodeMessage message, bool isRemoveMessage)
        {
            NodeNames = new List<string> { nodeName };
            Message = message;
            // Message is set for both the added and the removed case; the action alone tells them
            // apart.
            Action = isRemoveMessage ? NodeChangedAction.MessageRemoved : NodeChangedAction.MessageAdded;
        }

        #endregion
    }
}
