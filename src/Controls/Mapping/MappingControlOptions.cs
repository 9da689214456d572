/*
 * Holds a mapping control's settings: selection mode, type and capability filters, excluded names,
 * icon, messages and the delegate that fetches nodes. Every setter raises
 * MappingControlOptionChanged with the option name and new value, even when the value is
 * unchanged. The copy constructor assigns each property from another options object through those
 * setters. Collections are copied by reference, so the copy shares the source's HashSet and lists.
 * DefaultGetNodesDelegate, the default node source, takes nodes from the active system reflector
 * and filters them by capability and excluded alias.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Composition;
using NationalInstruments.DataTypes;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.SystemReflection;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// Handles storage and configuration for mapping control options
    /// </summary>
    public class MappingControlOptions : IMappingControlOptions
    {
        private bool _allowMultipleSelections;
        /// <summary>
        /// Starts as an empty list, so DefaultGetNodesDelegate asks the reflector for no types
        /// until this is set.
        /// </summary>
        private IReadOnlyList<NIType> _supportedTypes = new List<NIType>();
        /// <summary>
        /// An empty set keeps the Contains checks in DefaultGetNodesDelegate from needing a null
        /// test.
        /// </summary>
        private HashSet<string> _excludedNodeNames = new HashSet<string>();
        private string _iconPath = "/NationalInstruments.Hmi.Core;component/Resources/DataSource.png";
        /// <summary>
        /// No default; stays null unless assigned.
        /// </summary>
        private Func<string, ShowAsSelectableBehavior> _showAsSelectable;
        private string _notSelectableMessage = string.Empty;
        private string _noItemsMessage = LocalizedStrings.HmiMappingControl_NoItemsMessage;
        private string _noItemsMessageDescription = LocalizedStrings.HmiMappingControl_NoItemsMessageDescription;
        /// <summary>
        /// Defaults to the static filter below; can be replaced with any delegate, including null.
        /// </summary>
        private Func<ICompositionHost, IMappingControlOptions, IEnumerable<ISystemNode>> _getNodesDelegate =
            DefaultGetNodesDelegate;
        /// <summary>
        /// An empty array means no capability filter is applied in DefaultGetNodesDelegate.
        /// </summary>
        private IReadOnlyList<ICapability> _requiredCapabilities = Array.Empty<ICapability>();
        private bool _showUndefinedSelectedChannels = true;

        /// <inheritdoc />
        public event EventHandler<MappingControlOptionChangedEventArgs> MappingControlOptionChanged;

        /// <summary>
        /// Initializes a new instance of <see cref="MappingControlOptions"/>.
        /// </summary>
        public MappingControlOptions()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="MappingControlOptions"/>.
        /// </summary>
        /// <param name="options">An instance of <see cref="IMappingControlOptions"/>
        /// from which to initialize a new copy of <see cref="MappingControlOptions"/></param>
        public MappingControlOptions(IMappingControlOptions options)
        {
            // No handler can be attached during construction, so these setter calls raise no
            // visible events.
            AllowMultipleSelections = options.AllowMultipleSelections;
            SupportedTypes = options.SupportedTypes;
            ExcludedNodeNames = options.ExcludedNodeNames;
            IconPath = options.IconPath;
            ShowAsSelectable = options.ShowAsSelectable;
            NotSelectableMessage = options.NotSelectableMessage;
            NoItemsMessage = options.NoItemsMessage;
            NoItemsMessageDescription = options.NoItemsMessageDescription;
            GetNodesDelegate = options.GetNodesDelegate;
            RequiredCapabilities = options.RequiredCapabilities;
            ShowUndefinedSelectedChannels = options.ShowUndefinedSelectedChannels;
        }

        /// <summary>
        /// Notifies any subscribers that one of the mapping control options
        /// has been changed
        /// </summary>
        /// <param name="option">The name of the changed option</param>
        /// <param name="newValue">The new value of the changed option</param>
        protected void NotifyMappingControlOptionChanged(string option, object newValue)
        {
            // The null-conditional call makes a change with no subscribers a no-op.
            MappingControlOptionChanged?.Invoke(this, new MappingControlOptionChangedEventArgs(option, newValue));
        }

        /// <inheritdoc />
        public bool AllowMultipleSelections
        {
            get => _allowMultipleSelections;
            set
            {
                _allowMultipleSelections = value;
                // Notifies on every assignment, with no comparison against the old value.
                NotifyMappingControlOptionChanged(nameof(AllowMultipleSelections), value);
            }
        }

        /// <inheritdoc />
        public IReadOnlyList<NIType> SupportedTypes
        {
            get => _supportedTypes;
            set
            {
                _supportedTypes = value;
                NotifyMappingControlOptionChanged(nameof(SupportedTypes), value);
            }
        }

        /// <inheritdoc />
        public HashSet<string> ExcludedNodeNames
        {
            // Returns the live set; adding or removing names on it directly raises no
            // MappingControlOptionChanged event.
            get => _excludedNodeNames;
            set
            {
                _excludedNodeNames = value;
                NotifyMappingControlOptionChanged(nameof(ExcludedNodeNames), value);
            }
        }

        /// <inheritdoc />
        public string IconPath
        {
            get => _iconPath;
            set
            {
                _iconPath = value;
                NotifyMappingControlOptionChanged(nameof(IconPath), value);
            }
        }

        /// <inheritdoc />
        public Func<string, ShowAsSelectableBehavior> ShowAsSelectable
        {
            get => _showAsSelectable;
            set
            {
                _showAsSelectable = value;
                NotifyMappingControlOptionChanged(nameof(ShowAsSelectable), value);
            }
        }

        /// <inheritdoc />
        public string NotSelectableMessage
        {
            get => _notSelectableMessage;
            set
            {
                _notSelectableMessage = value;
                NotifyMappingControlOptionChanged(nameof(NotSelectableMessage), value);
            }
        }

        /// <inheritdoc />
        public string NoItemsMessage
        {
            get => _noItemsMessage;
            set
            {
                _noItemsMessage = value;
                NotifyMappingControlOptionChanged(nameof(NoItemsMessage), value);
            }
        }

        /// <inheritdoc />
        public string NoItemsMessageDescription
        {
            get => _noItemsMessageDescription;
            set
            {
                _noItemsMessageDescription = value;
                NotifyMappingControlOptionChanged(nameof(NoItemsMessageDescription), value);
            }
        }

        /// <inheritdoc />
        public Func<ICompositionHost, IMappingControlOptions, IEnumerable<ISystemNode>> GetNodesDelegate
        {
            get => _getNodesDelegate;
            set
            {
                _getNodesDelegate = value;
                // Any delegate is accepted, including null, and the change is reported like the
                // other options.
                NotifyMappingControlOptionChanged(nameof(GetNodesDelegate), value);
            }
        }

        /// <inheritdoc />
        public IReadOnlyList<ICapability> RequiredCapabilities
        {
            get => _requiredCapabilities;
            set
            {
                _requiredCapabilities = value;
                NotifyMappingControlOptionChanged(nameof(RequiredCapabilities), value);
            }
        }

        /// <summary>
        /// Determines if mapped channels should show up in the list if the model does not exist
        /// </summary>
        public bool ShowUndefinedSelectedChannels
        {
            get => _showUndefinedSelectedChannels;
            set
            {
                _showUndefinedSelectedChannels = value;
                NotifyMappingControlOptionChanged(nameof(ShowUndefinedSelectedChannels), value);
            }
        }

        /// <summary>
        /// Gets all the system nodes that support at least one of the specified data types,
        /// filtered by the required capabilities and the excluded node names
        /// </summary>
        public static IEnumerable<ISystemNode> DefaultGetNodesDelegate(ICompositionHost host, IMappingControlOptions options)
        {
            // Materialized once, so the reflector is queried a single time for both filter paths.
            var systemNodes = host.ActiveSystemReflector().GetNodesWithType(options.SupportedTypes).ToList();
            IReadOnlyList<ICapability> requiredCapabilities = options.RequiredCapabilities;
            // With no required capabilities, nodes are filtered only by excluded alias.
            if (!requiredCapabilities.Any())
            {
                // A node is dropped when its UserAlias is in ExcludedNodeNames, using the set's
                // own comparer.
                return systemNodes.Where(item => !options.ExcludedNodeNames.Contains(item.UserAlias)).ToList();
            }

            // A node is kept when it shares at least one capability with the required list. For
            // example, required {A}: a node supporting {A, B} is kept, but one supporting only {B}
            // is dropped. Its alias must also not be excluded.
            return systemNodes
                .Where(node =>
                    requiredCapabilities.Intersect(node.SupportedCapabilities).Any()
                    && !options.ExcludedNodeNames.Contains(node.UserAlias))
                .ToList();
        }
    }
}
