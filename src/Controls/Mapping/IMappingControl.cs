using NationalInstruments.Hmi.Core.SystemReflection;
using System;
using System.Collections.Generic;
using System.Windows;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// Represents a mapping control which retrieves system nodes and provides a selection interface for the user.
    /// </summary>
    /// <retentionpolicy target="public" overwrite="false" attributeArgumentsPreservationRegex="^Description$"/>
    public interface IMappingControl
    {
        /// <summary>
        /// Gets mapping control's visual.
        /// </summary>
        UIElement Visual
        {
            get;
        }

        /// <summary>
        /// Gets the path to the icon to use in the action or value adorners.
        /// </summary>
        string IconPath
        {
            get;
        }

        /// <summary>
        /// Gets or sets a value indicating whether tags are initially shown in the item mapping control.
        /// </summary>
        bool ShowTags
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether streams are initially shown in the item mapping control.
        /// </summary>
        bool ShowStreams
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a collection of capabilities the node must have in order to be selectable by this control.
        /// </summary>
        IReadOnlyList<ICapability> RequiredCapabilities
        {
            // Has a setter, so the required capabilities can be replaced after the control is
            // created.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether multiple selections are allowed.
        /// </summary>
        bool AllowMultipleSelection
        {
            get;
            set;
        }

        /// <summary>
        /// An event that is invoked whenever the selection of nodes changed.
        /// </summary>
        event EventHandler<SelectedNodesEventArgs> SelectedNodesChanged;

        /// <summary>
        /// Gets the selected node in the tree view or an empty string if no items are selected.
        /// </summary>
        IList<string> SelectedNodes
        {
            // Holds the current selection. Read it again after SelectedNodesChanged to see the
            // updated nodes.
            get;
        }

        /// <summary>
        /// This method cleans up tasks or handlers that are not cleaned up automatically by the framework.
        /// </summary>
        void CleanupEvents();
    }
}
