namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using NationalInstruments.Composition;
    using NationalInstruments.DataTypes;
    using NationalInstruments.Hmi.Core.SystemReflection;

    /// <summary>
    /// Specifies how a given node should be represented in the UI.
    /// </summary>
    public enum ShowAsSelectableBehavior
    {
        /// <summary>
        /// A given node will be shown, but will be disabled.
        /// </summary>
        NotSelectable,

        /// <summary>
        /// A given node will be shown and will be enabled.
        /// </summary>
        Selectable,

        /// <summary>
        /// A function with the given node  as a parameter will be called to determine the nodes visibility and selectability.
        /// </summary>
        DeferToCaller
    }

    /// <summary>
    /// Represents options for a mapping control.
    /// </summary>
    /// <retentionpolicy target="public" overwrite="false" attributeArgumentsPreservationRegex="^(Description|Metadata)$" />
    public interface IMappingControlOptions
    {
        /// <summary>
        /// Raised when one of the options is changed.
        /// </summary>
        event EventHandler<MappingControlOptionChangedEventArgs> MappingControlOptionChanged;

        /// <summary>
        /// Gets or sets whether the mapping control supports multiple selections.
        /// </summary>
        bool AllowMultipleSelections { get; set; }

        /// <summary>
        /// Gets or sets the types that are supported in this mapping control.
        /// <para>
        /// Exactly one of <see cref="SupportedTypes"/> and <see cref="RequiredCapabilities"/>
        /// can be null and/or empty and will be ignored when looking for the <see cref="NationalInstruments.Hmi.Core.SystemReflection.ISystemNode"/> display tree.
        /// </para>
        /// </summary>
        IReadOnlyList<NIType> SupportedTypes { get; set; }

        /// <summary>
        /// Gets a list of node names to exclude from the display tree of <see cref="NationalInstruments.Hmi.Core.SystemReflection.ISystemNode"/>.
        /// </summary>
        HashSet<string> ExcludedNodeNames { get; }

        /// <summary>
        /// Gets the path to the icon to use in the action adorners.
        /// </summary>
        string IconPath { get; }

        /// <summary>
        /// Gets a function that will be called with a given node to determine the behavior of this mapping control's reaction to it.
        /// </summary>
        Func<string, ShowAsSelectableBehavior> ShowAsSelectable { get; }

        /// <summary>
        /// Gets the message to display in the header of the Mapping Tab when a selection cannot be made for all selected channels.
        /// </summary>
        string NotSelectableMessage { get; }

        /// <summary>
        /// Gets the message to display in the header of the Mapping Tab when there are no items to select in the Browser.
        /// </summary>
        string NoItemsMessage { get; }

        /// <summary>
        /// Gets the description message to display in the header of the Mapping Tab when there are no items to select in the Browser.
        /// </summary>
        string NoItemsMessageDescription { get; }

        /// <summary>
        /// Gets the delegate that will be called to retrieve the display tree of <see cref="NationalInstruments.Hmi.Core.SystemReflection.ISystemNode"/> for this control.
        /// </summary>
        Func<ICompositionHost, IMappingControlOptions, IEnumerable<ISystemNode>> GetNodesDelegate { get; }

        /// <summary>
        /// Gets a collection of capabilities the node must have in order to be selectable by this control.
        /// <para>
        /// Exactly one of <see cref="SupportedTypes"/> and <see cref="RequiredCapabilities"/>
        /// can be null and/or empty and will be ignored when looking for the <see cref="NationalInstruments.Hmi.Core.SystemReflection.ISystemNode"/> display tree.
        /// </para>
        /// </summary>
        IReadOnlyList<ICapability> RequiredCapabilities { get; }

        /// <summary>
        /// Gets or sets a value indicating whether to show undefined items in the mapping tree.
        /// Defaults to false if not set and only shows undefined selected items.
        /// </summary>
        bool ShowUndefinedSelectedChannels { get; set; }
    }
}
