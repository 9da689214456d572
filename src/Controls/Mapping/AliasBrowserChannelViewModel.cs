using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;

using NationalInstruments.Composition;
using NationalInstruments.ContextualHelp;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.SystemReflection;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    #region Alias Browser Channel ViewModel

    /// <summary>
    /// Computed view model for an Alias Browser Channel
    /// </summary>
    public class AliasBrowserChannelViewModel : IFilteredTreeViewDataItem<ISystemNode>, IFilteredTreeViewDataItem, IFilteredTreeViewInfoTip, INotifyPropertyChanged
    {
        private readonly IMappingControlOptions _options;
        private readonly AliasBrowserChannelInfoTipProvider _infoTipProvider;
        private readonly ObservableCollection<IFilteredTreeViewDataItem> _children = new ObservableCollection<IFilteredTreeViewDataItem>();
        private bool _channelEnabled;

        /// <summary>
        /// AliasBrowserChannelViewModel Constructor
        /// </summary>
        /// <param name="systemNode">The SourceModel representation of an item in the TreeView.</param>
        /// <param name="host">The Composition host</param>
        /// <param name="options">The mapping control options.</param>
        /// <param name="channelSelected">A statepoint which represents whether the current channel is the same.</param>
        public AliasBrowserChannelViewModel(ISystemNode systemNode, ICompositionHost host, IMappingControlOptions options, bool channelSelected)
        {
            // Content and options must be set before the state and description below, because both
            // read them.
            this.Content = systemNode;
            this.IsSelectedByDefault = channelSelected;
            this.Host = host;
            _options = options;

            // Runs before the info tip provider is created, and the provider reads ChildItems,
            // which is still empty here, so it is always set up as a leaf.
            InitializeChannelDisabledState(channelSelected);

            var infoTipDescription = GetInfoTipDescription();
            _infoTipProvider = new AliasBrowserChannelInfoTipProvider(this, infoTipDescription);
        }

        /// <summary>
        /// The Channel item within the TreeView.
        /// </summary>
        public ISystemNode Content { get; }

        /// <summary>
        /// The Host
        /// </summary>
        public ICompositionHost Host { get; }

        /// <summary>
        /// PropertyChangedHandler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Flag signifying whether channel is to be shown as disabled.
        /// </summary>
        public bool ShowChannelAsDisabled
        {
            // Despite the field name, true means the channel is shown as disabled.
            get => _channelEnabled;
            set
            {
                _channelEnabled = value;
                OnPropertyChanged(nameof(ShowChannelAsDisabled));
            }
        }

        /// <summary>
        /// Additional information displayed next to the node name, currently the number of children only valid for non-leaf nodes.
        /// </summary>
        public string AdditionalNodeInformation
        {
            get
            {
                //Display additional child information only for non-leafs
                if (ChildItems.Count > 0)
                {
                    // Shows the child count in parentheses, for example "(4)" for a folder with
                    // four children.
                    return string.Format(CultureInfo.CurrentCulture, "({0})", ChildItems.Count);
                }

                return null;
            }
        }

        /// <summary>
        /// Icon displayed for expanded folder
        /// </summary>
        public PlatformImage ExpandedFolderIcon
        {
            get
            {
                PlatformImage img = null;
                if (ChildItems.Count > 0)
                {
                    // Each read loads a new image, so bindings that refresh often load it again.
                    img = new PlatformImage(ResourceHelpers.LoadImage(
                        new Uri("pack://application:,,,/NationalInstruments.ConfigurationUI;component/Resources/FolderExpanded_16x16.png", 
                        UriKind.RelativeOrAbsolute)));
                }

                return img;
            }
        }

        /// <summary>
        /// Indicator for default selection.
        /// </summary>
        public bool IsSelectedByDefault { get; }

        /// <summary>
        /// Children Items
        /// </summary>
        public IList ChildItems => _children;

        /// <summary>
        /// Content used to display
        /// </summary>
        public string DisplayContent => Content.UserAlias;

        /// <summary>
        /// Group name for display
        /// </summary>
        public string GroupName => string.Empty;

        /// <summary>
        /// Content to use for search
        /// </summary>
        public IEnumerable<string> SearchContent => new[] { DisplayContent };

        /// <summary>
        /// Whether state of selection is changeable or not
        /// </summary>
        /// <remarks>
        /// E.g. When a channel is selected, and has children but are all disabled, the parent folder should be set to Not Selected
        /// To disallow this, base implementation is modified to have a flag to indicate if user is allowed to change selection state
        /// The control explicitly sets the state property
        /// </remarks>
        public bool IsSelectionStateUnchangeable { get; set; }

        /// <summary>
        /// The InfoTipProvider for the item.
        /// </summary>
        public InfoTipProvider InfoTipProvider => _infoTipProvider;

        /// <summary>
        /// The style to apply to the Info Tip provider.
        /// </summary>
        public Style InfoTipStyle => null;

        /// <summary>
        /// Icon to be used for item.
        /// </summary>
        public PlatformImage Icon
        {
            get
            {
                PlatformImage img;
                // Decides folder or channel by the view model's own child list, while the
                // selectable checks use the child count of the system node.
                if (ChildItems.Count > 0)
                {
                    img = new PlatformImage(ResourceHelpers.LoadImage(
                        new Uri("pack://application:,,,/NationalInstruments.ConfigurationUI;component/Resources/Folder_16x16.png", UriKind.RelativeOrAbsolute)));
                }
                else
                {
                    img = new PlatformImage(ResourceHelpers.LoadImage(
                        new Uri("pack://application:,,,/NationalInstruments.ConfigurationUI;component/Resources/Channel_16x16.png", UriKind.RelativeOrAbsolute)));
                }

                return img;
            }
        }

        /// <summary>
        /// Initializes the Channel Enable state
        /// </summary>
        /// <param name="channelSelected">Boolean parameter indicating if the channel is selected or not</param>
        private void InitializeChannelDisabledState(bool channelSelected)
        {
            var shouldShowAsNotSelectable = ShouldShowAsNotSelectable();
            // A channel that is already selected stays changeable even when not selectable, so the
            // user can still clear it.
            IsSelectionStateUnchangeable = !channelSelected && shouldShowAsNotSelectable;
            ShowChannelAsDisabled = shouldShowAsNotSelectable;
        }

        private bool ShouldShowAsNotSelectable()
        {
            // non-leaf nodes are always shown as selectable
            if (Content?.Children.Count > 0)
            {
                return false;
            }

            string nodeName = Content?.Name;
            // An option callback overrides the reflector checks, but any result other than
            // Selectable or NotSelectable falls back to them.
            if (_options.ShowAsSelectable != null)
            {
                switch (_options.ShowAsSelectable(nodeName))
                {
                    case NationalInstruments.Hmi.Core.Controls.Mapping.ShowAsSelectableBehavior.NotSelectable:
                        return true;
                    case NationalInstruments.Hmi.Core.Controls.Mapping.ShowAsSelectableBehavior.Selectable:
                        return false;
                }
            }

            // non-existent, not configured or disabled channels are not selectable
            if (!NodeExists(nodeName))
            {
                return true;
            }

            // Both checks are always evaluated, giving two reflector calls even when the first
            // already decides.
            var isConfigured = IsNodeConfigured(nodeName);
            var isDisabled = IsNodeDisabled(nodeName);

            return !isConfigured || isDisabled;
        }

        /// <summary>
        /// Must follow the same order as ShouldShowAsNotSelectable so the tooltip reason matches
        /// the disabled state; only the first failing reason is reported.
        /// </summary>
        private string GetInfoTipDescription()
        {
            // for non-leaf nodes, the description will be overridden in the view to display a default 'folder' description
            // otherwise, for leaf nodes, the appropriate description will be displayed
            if (Content?.Children.Count > 0)
            {
                return string.Empty;
            }

            string nodeName = Content?.Name;
            if (_options.ShowAsSelectable != null)
            {
                switch (_options.ShowAsSelectable(nodeName))
                {
                    case NationalInstruments.Hmi.Core.Controls.Mapping.ShowAsSelectableBehavior.NotSelectable:
                        return _options.NotSelectableMessage;
                    case NationalInstruments.Hmi.Core.Controls.Mapping.ShowAsSelectableBehavior.Selectable:
                        return string.Empty;
                }
            }

            // non-existent, not configured or disabled channels get a description of why they are not selectable
            if (!NodeExists(nodeName))
            {
                return LocalizedStrings.AliasBrowserChannelViewModel_GetInfoTipDescription_ChannelDoesNotExist;
            }

            if (!IsNodeConfigured(nodeName))
            {
                return LocalizedStrings.AliasBrowserChannelViewModel_GetInfoTipDescription_ChannelNotConfigured;
            }

            if (IsNodeDisabled(nodeName))
            {
                return LocalizedStrings.ChannelDisabled;
            }

            return string.Empty;
        }

        /// <summary>
        /// Determines if the alias is in the system cache
        /// </summary>
        /// <param name="nodeName">The name/alias of the node being checked</param>
        /// <returns>Boolean specifying whether node exists in cache</returns>
        private bool NodeExists(string nodeName)
        {
            ISystemReflector systemReflector = Host.ActiveSystemReflector();
            // A null or empty name counts as non-existent without asking the reflector.
            return !string.IsNullOrEmpty(nodeName) && systemReflector.NodeExists(nodeName);
        }

        /// <summary>
        /// Determines if a given node has been configured
        /// </summary>
        /// <param name="nodeName">The name/alias of the node being checked</param>
        /// <returns>Boolean specifying whether node has been configured.</returns>
        private bool IsNodeConfigured(string nodeName)
        {
            return Host.ActiveSystemReflector().IsConfigured(nodeName);
        }

        /// <summary>
        /// Determines if a node has been disabled.
        /// </summary>
        /// <param name="nodeName">The name/alias of the node being checked</param>
        /// <returns>Boolean specifying whether node has been disabled.</returns>
        private bool IsNodeDisabled(string nodeName)
        {
            return Host.ActiveSystemReflector().IsDisabled(nodeName);
        }
    }

    #endregion
}
