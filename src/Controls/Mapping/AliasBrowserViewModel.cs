using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using NationalInstruments.Composition;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// ViewModel for AliasBrowserControl, the top level control used for the customized mapping control
    /// </summary>
    public class AliasBrowserViewModel : IMappingControl, INotifyPropertyChanged
    {
        private readonly ICompositionHost _host;
        private readonly GetSelectedNodesHandler _selectedNodesHandler;
        private readonly IMappingControlOptions _options;
        private readonly AliasBrowserControl _view;

        #region Properties
        /// <summary>
        /// BuildRoots adds roots to this field directly. Those additions raise no ItemsSource
        /// change, which UpdateItemsSource compensates for by replacing the collection.
        /// </summary>
        private ObservableCollection<IFilteredTreeViewDataItem<ISystemNode>> _itemsSource = new ObservableCollection<IFilteredTreeViewDataItem<ISystemNode>>();

        /// <summary>
        /// Gets or sets the channel items the filtered treeview is based off of
        /// </summary>
        public ObservableCollection<IFilteredTreeViewDataItem<ISystemNode>> ItemsSource
        {
            get
            {
                return _itemsSource;
            }

            set
            {
                if (!Equals(_itemsSource, value))
                {
                    _itemsSource = value;
                    OnPropertyChanged("ItemsSource");
                }
            }
        }

        /// <summary>
        /// Gets a list of all channels in the view-model, including those stored in child nodes
        /// </summary>
        internal IList<IFilteredTreeViewDataItem<ISystemNode>> AllChannels { get; } = new List<IFilteredTreeViewDataItem<ISystemNode>>();

        private FilteredTreeView.FilteredTreeViewSelectionMode _selectionMode;

        /// <summary>
        /// Gets or sets the <see cref="FilteredTreeView.FilteredTreeViewSelectionMode"/> of the filtered tree view control
        /// </summary>
        public FilteredTreeView.FilteredTreeViewSelectionMode SelectionMode
        {
            get
            {
                return _selectionMode;
            }

            set
            {
                if (!Equals(_selectionMode, value))
                {
                    _selectionMode = value;
                    OnPropertyChanged("SelectionMode");
                }
            }
        }

        private bool _onlyLeavesSelectable;

        /// <summary>
        /// Gets or sets whether the tree allows selection of only leaf nodes
        /// </summary>
        public bool OnlyLeavesSelectable
        {
            get
            {
                return _onlyLeavesSelectable;
            }

            set
            {
                if (!Equals(_onlyLeavesSelectable, value))
                {
                    _onlyLeavesSelectable = value;
                    OnPropertyChanged("OnlyLeavesSelectable");
                }
            }
        }

        private string _defaultSearchBoxText;

        /// <summary>
        /// Gets or sets text displayed in the <see cref="FilteredTreeView"/> search box.
        /// </summary>
        public string DefaultSearchBoxText
        {
            get
            {
                return _defaultSearchBoxText;
            }

            set
            {
                if (!Equals(_defaultSearchBoxText, value))
                {
                    _defaultSearchBoxText = value;
                    OnPropertyChanged("DefaultSearchBoxText");
                }
            }
        }

        private string _groupHeaderTemplate;

        /// <summary>
        /// Gets or sets the text displayed next to the filter button before a node is selected.
        /// </summary>
        public string GroupHeaderTemplate
        {
            get
            {
                return _groupHeaderTemplate;
            }

            set
            {
                if (!Equals(_groupHeaderTemplate, value))
                {
                    _groupHeaderTemplate = value;
                    OnPropertyChanged("GroupHeaderTemplate");
                }
            }
        }

        private string _selectedItemsCountTemplate;

        /// <summary>
        /// Gets or sets the template displayed after a node is selected, for multiselect option
        /// </summary>
        public string SelectedItemsCountText
        {
            get
            {
                return _selectedItemsCountTemplate;
            }

            set
            {
                if (!Equals(_selectedItemsCountTemplate, value))
                {
                    _selectedItemsCountTemplate = value;
                    OnPropertyChanged("SelectedItemsCountText");
                }
            }
        }

        private string _singleSelectedItemCountTemplate;

        /// <summary>
        /// Gets or sets the template displayed after a node is selected, for single select option
        /// </summary>
        public string SingleSelectedItemCountText
        {
            get
            {
                return _singleSelectedItemCountTemplate;
            }

            set
            {
                if (!Equals(_singleSelectedItemCountTemplate, value))
                {
                    _singleSelectedItemCountTemplate = value;
                    OnPropertyChanged("SingleSelectedItemCountText");
                }
            }
        }

        private bool _allNodesExpandedAtStartup;

        /// <summary>
        /// Gets or sets whether all nodes in the tree should be expanded at startup
        /// </summary>
        public bool AllNodesExpandedAtStartup
        {
            get
            {
                return _allNodesExpandedAtStartup;
            }

            set
            {
                if (!Equals(_allNodesExpandedAtStartup, value))
                {
                    _allNodesExpandedAtStartup = value;
                    OnPropertyChanged("AllNodesExpandedAtStartup");
                }
            }
        }

        /// <summary>
        /// Gets or sets path to image to be shown in header template
        /// </summary>
        public string IconPath { get; private set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes an instance of the <see cref="AliasBrowserViewModel"/> class.
        /// </summary>
        /// <param name="host">Composition host has access to all local services across all applications</param>
        /// <param name="selectedNodesHandler">Handler that indicates currently selected system nodes</param>
        /// <param name="options">Configurable options for what to display in the filtered tree view control</param>
        public AliasBrowserViewModel(ICompositionHost host, GetSelectedNodesHandler selectedNodesHandler, IMappingControlOptions options)
        {
            _host = host;
            _selectedNodesHandler = selectedNodesHandler;
            _options = options;
            _view = new AliasBrowserControl
            {
                DataContext = this,
                NoItemsMessage = options.NoItemsMessage,
                NoItemsMessageDescription = options.NoItemsMessageDescription
            };

            // Weak handlers keep the view's Loaded and Unloaded events from holding this view
            // model alive.
            WeakEventManager<AliasBrowserControl, RoutedEventArgs>.AddHandler(_view, nameof(AliasBrowserControl.Unloaded), OnAliasBrowserControlUnloaded);
            WeakEventManager<AliasBrowserControl, RoutedEventArgs>.AddHandler(_view, nameof(AliasBrowserControl.Loaded), OnAliasBrowserControlLoaded);

            // Initialize runs after the view exists. At that point ItemsSource is still empty, so
            // AllNodesExpandedAtStartup starts false.
            Initialize();
        }

        private void Initialize()
        {
            // Extended selection is used only when the options allow multiple selections.
            // Otherwise only one node can be picked.
            SelectionMode = _options.AllowMultipleSelections ? FilteredTreeView.FilteredTreeViewSelectionMode.Extended : FilteredTreeView.FilteredTreeViewSelectionMode.Single;
            OnlyLeavesSelectable = true;
            DefaultSearchBoxText = LocalizedStrings.HmiMappingControl_DefaultSearchBoxText;
            GroupHeaderTemplate = _options.AllowMultipleSelections ? LocalizedStrings.HmiMappingControl_GroupHeaderMultiselect : LocalizedStrings.HmiMappingControl_GroupHeaderSingleselect;
            IconPath = _options.IconPath;
            SelectedItemsCountText = LocalizedStrings.HmiMappingControl_SelectedItemsCountTemplate;
            SingleSelectedItemCountText = LocalizedStrings.HmiMappingControl_SelectedItemCountTemplate;
            UpdateDefaultExpandedState();
        }

        private void UpdateDefaultExpandedState()
        {
            // All nodes start expanded only when there is exactly one root. Zero or several roots
            // start collapsed.
            AllNodesExpandedAtStartup = (ItemsSource.Count == 1) ? true : false;
        }

        #endregion
        private void OnAliasBrowserControlUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // The filter is cleared on unload so the next load starts with an unfiltered tree.
            _view.FilteredTreeView?.ClearFilterText();
        }

        private void OnAliasBrowserControlLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (_view.FilteredTreeView != null)
            {
                // The edit site is passed on only when the popup has a placement target. Otherwise
                // it is left untouched.
                if (_view.PopupControl?.PlacementTarget != null)
                {
                    DocumentEditSite editSite = DocumentEditSite.GetEditSite(_view.PopupControl.PlacementTarget);
                    _view.FilteredTreeView.SetEditSite(editSite);
                }

                // The selection handler is detached while the tree is rebuilt, so clearing and
                // repopulating items does not publish interim selections. Removing before adding
                // also keeps repeated Loaded events from subscribing twice.
                WeakEventManager<FilteredTreeView, SelectionChangedEventArgs>.RemoveHandler(_view.FilteredTreeView, nameof(FilteredTreeView.SelectionChanged), OnFilteredTreeViewSelectionChanged);
                UpdateItemsSource();
                WeakEventManager<FilteredTreeView, SelectionChangedEventArgs>.AddHandler(_view.FilteredTreeView, nameof(FilteredTreeView.SelectionChanged), OnFilteredTreeViewSelectionChanged);

                // The default selection is taken from AllChannels, which lists parent folder items
                // only where they are channels themselves.
                var defaultSelection = AllChannels.Where((channel) => channel.IsSelectedByDefault).ToList();

                _view.FilteredTreeView.SelectedItems = defaultSelection;
                // The selection is pushed explicitly, so listeners receive it whether or not
                // assigning SelectedItems raised SelectionChanged.
                UpdateSelectedNodesFromTreeView();
            }
        }

        private void UpdateSelectedNodesFromTreeView()
        {
            var selectedNodes = _view.FilteredTreeView.SelectedItems
                .Cast<IFilteredTreeViewDataItem<ISystemNode>>()
                .Select((i) => i.Content)
                .ToList();

            OnSelectedNodesChanged(selectedNodes);
        }

        private void OnFilteredTreeViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSelectedNodesFromTreeView();
            // In single selection mode a pick completes the choice, so the flyout closes.
            if (_view.FilteredTreeView.SelectionMode == FilteredTreeView.FilteredTreeViewSelectionMode.Single)
            {
                _view.CloseFlyout();
            }
        }

        /// <summary>
        /// Occurs when the user has selected nodes in the <see cref="AliasBrowserControl"/>.
        /// </summary>
        public event EventHandler<SelectedNodesEventArgs> SelectedNodesChanged;

        /// <summary>
        /// Called when the user has finished selecting nodes in the <see cref="AliasBrowserControl"/>.
        /// </summary>
        /// <param name="selectedNodes">The selected nodes.</param>
        protected virtual void OnSelectedNodesChanged(IList<ISystemNode> selectedNodes)
        {
            // The event carries node names only, not the node objects.
            SelectedNodesChanged?.Invoke(this, new SelectedNodesEventArgs(selectedNodes));
        }

        private void UpdateItemsSource()
        {
            // The lists are rebuilt from scratch on every load, so channels that were added or
            // removed since the last load are reflected.
            ItemsSource.Clear();
            AllChannels.Clear();

            // This starts as the names currently selected. Each name matched to a node is removed
            // below, so whatever remains names channels that no longer exist.
            var selectedChannels = SelectedNodes.ToHashSet();

            Dictionary<string, IFilteredTreeViewDataItem<ISystemNode>> parentViewModelDictionary = new Dictionary<string, IFilteredTreeViewDataItem<ISystemNode>>();

            foreach (ISystemNode systemNode in _options.GetNodesDelegate.Invoke(_host, _options))
            {
                // Matching is by Name. If two nodes share a name, only the first is marked
                // selected, because the name has already been removed from the set.
                var isSelected = selectedChannels.Remove(systemNode.Name);
                AliasBrowserChannelViewModel channelViewModel = new AliasBrowserChannelViewModel(systemNode, _host, _options, isSelected);
                AllChannels.Add(channelViewModel);
                // Each channel is attached under its ancestors, and ancestors that are already
                // cached are shared.
                BuildRoots(systemNode, channelViewModel, parentViewModelDictionary);
            }

            if (_options.ShowUndefinedSelectedChannels)
            {
                // The leftover names become entries under one shared folder. When there are no
                // leftovers, the folder is never added to the tree.
                ShowUndefinedSelectedChannels(selectedChannels, parentViewModelDictionary);
            }

            // The expanded state is recomputed once the real root count is known.
            UpdateDefaultExpandedState();
            //
            // Forcibly update binding source by creating a new instance of our observable collection. Currently, FilteredTreeView 
            // caches Items Source, if nulled out, to refresh bindings.
            //
            var itemSource = new ObservableCollection<IFilteredTreeViewDataItem<ISystemNode>>(ItemsSource);
            // A new collection instance makes the Equals check fail, so PropertyChanged fires and
            // the tree rebinds.
            ItemsSource = itemSource;
        }

        private void ShowUndefinedSelectedChannels(HashSet<string> selectedChannels, Dictionary<string, IFilteredTreeViewDataItem<ISystemNode>> parentViewModelDictionary)
        {
            // One folder per rebuild holds all missing channels. It reaches the tree only through
            // BuildRoots when its first child is added.
            InvalidChannelsParent parent = new InvalidChannelsParent();
            foreach (var selectedChannel in selectedChannels)
            {
                // Empty names and the literal quoted Unset placeholder are never shown as missing
                // channels.
                if(!string.IsNullOrEmpty(selectedChannel) && selectedChannel != "\"Unset\"")
                {
                    ISystemNode channel = new InvalidChannel(selectedChannel, parent);
                    AliasBrowserChannelViewModel channelViewModel = new AliasBrowserChannelViewModel(channel, _host, _options, channelSelected: true);
                    AllChannels.Add(channelViewModel);
                    BuildRoots(channel, channelViewModel, parentViewModelDictionary);
                }
            }
        }

        /// <summary>
        /// Parent items are cached by Name, so distinct parents with equal names merge into one
        /// tree item. On a cache hit the ancestors are already placed, so the walk stops there.
        /// </summary>
        private void BuildRoots(ISystemNode node, IFilteredTreeViewDataItem<ISystemNode> treeItem, Dictionary<string, IFilteredTreeViewDataItem<ISystemNode>> parentItemCache)
        {
            var parent = node.Parent;
            if (parent == null)
            {
                _itemsSource.Add(treeItem);
                return;
            }

            if (parentItemCache.TryGetValue(parent.Name, out var parentItem))
            {
                parentItem.ChildItems.Add(treeItem);
                return;
            }

            // A new parent item is cached before recursing so that siblings processed later attach
            // to it. The recursion ends at a node whose Parent is null, which becomes a root.
            parentItem = new AliasBrowserChannelViewModel(parent, _host, _options, channelSelected: false);
            parentItemCache[parent.Name] = parentItem;
            parentItem.ChildItems.Add(treeItem);
            BuildRoots(parent, parentItem, parentItemCache);
        }

        #region INotifyPropertyChanged
        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when the property value has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region IMappingControl
        /// <inheritdoc/>
        public UIElement Visual => _view;

        /// <inheritdoc/>
        public bool ShowTags { get; set; }

        /// <inheritdoc/>
        public bool ShowStreams { get; set; }

        /// <inheritdoc/>
        public IReadOnlyList<ICapability> RequiredCapabilities { get; set; }

        /// <inheritdoc/>
        public bool AllowMultipleSelection { get; set; }

        /// <inheritdoc/>
        public IList<string> SelectedNodes
        {
            get
            {
                // The handler is invoked on every access, so each read reflects the current
                // selection.
                return _selectedNodesHandler.Invoke();
            }
        }

        /// <inheritdoc/>
        public void CleanupEvents()
        {
        }
        #endregion

        /// <summary>
        /// Node to be used as a parent for all "invalid" channels that need to be displayed
        /// </summary>
        private class InvalidChannelsParent : ISystemNode
        {
            public InvalidChannelsParent()
            {
                this.Name = LocalizedStrings.InvalidChannelNodeParent_FolderName;
            }

            /// <inheritdoc />
            public ISystemNode Parent => null;

            /// <inheritdoc />
            public IList<ISystemNode> Children { get; } = new List<ISystemNode>();

            /// <inheritdoc />
            public string Name { get; }

            /// <inheritdoc />
            public string UserAlias => Name;

            /// <inheritdoc />
            public IReadOnlyList<ICapability> SupportedCapabilities => Array.Empty<ICapability>();

            /// <inheritdoc />
            public event EventHandler<NodesChangedBatchedEventArgs> NodeChanged
            {
                // Subscribing to NodeChanged throws, so code that watches nodes for changes cannot
                // hold these placeholder nodes.
                add => throw new NotSupportedException();
                remove => throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Node to be used to display an "invalid" channel
        /// </summary>
        private class InvalidChannel : ISystemNode
        {
            public InvalidChannel(string channelName, ISystemNode parent)
            {
                this.Name = channelName;
                this.Parent = parent;
                // Construction registers the channel in its parent's Children, so each new
                // InvalidChannel appears there.
                this.Parent.Children.Add(this);
            }

            /// <inheritdoc />
            public ISystemNode Parent { get; }

            /// <inheritdoc />
            public IList<ISystemNode> Children => new List<ISystemNode>();

            /// <inheritdoc />
            public string Name { get; }

            /// <inheritdoc />
            public string UserAlias => Name;

            /// <inheritdoc />
            public IReadOnlyList<ICapability> SupportedCapabilities => Array.Empty<ICapability>();

            /// <inheritdoc />
            public event EventHandler<NodesChangedBatchedEventArgs> NodeChanged
            {
                add => throw new NotSupportedException();
                remove => throw new NotSupportedException();
            }
        }
    }
}
