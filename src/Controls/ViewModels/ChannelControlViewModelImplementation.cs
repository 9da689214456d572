using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Mapping;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.PanelCommon.Design;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.Utility;
using ICommandVisualFactoryContext = NationalInstruments.Core.ICommandVisualFactoryContext;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Implementation for Channel controls. Since we cannot derive from multiple
    /// base implementation we cut off the implementation at the top most common types.
    /// Any channel control can implement this interface and all the view model code can be
    /// delegated to an instance of <see cref="ChannelControlViewModelImplementation{TOwner}"/>
    /// </summary>
    public abstract class ChannelControlViewModelImplementation<TOwner> : IModelObserver
        where TOwner : ViewElementViewModel, IChannelControlViewModel, IUIViewModel
    {
        /// <summary>
        /// Options handed to every mapping control this class creates; kept as one shared instance
        /// so a directionality change updated in ModelPropertyChanged reaches controls already
        /// created.
        /// </summary>
        private readonly MappingControlOptions _mappingControlOptions;
        /// <summary>
        /// Set by Placed when exactly one non-label item is placed without a channel; the first
        /// adorner pass that can open the mapping button clears it, so the picker opens at most
        /// once per placement.
        /// </summary>
        private bool _showMappingControl;

        /// <summary>
        /// Called when the Proxy changes and we need to update the view automatically to reflect the channel value.
        /// </summary>
        public abstract void UpdateViewValue(object view, object newValue);

        /// <summary>
        /// Data types a mapping control may offer; the base allows only Double, and derived
        /// implementations may widen it. Read once in the constructor, so an override must not
        /// depend on state set later.
        /// </summary>
        internal virtual IReadOnlyList<NIType> AllowedMappingDataTypes
        {
            get { return new[] { NITypes.Double }; }
        }

        /// <summary>
        /// Create a new instance of <see cref="ChannelControlViewModelImplementation{TOwner}"/>.
        /// </summary>
        protected ChannelControlViewModelImplementation(TOwner viewModel)
        {
            // Must be assigned first: Model, ChannelControlModel and the capability properties all
            // reach the model through OwningViewModel.
            OwningViewModel = viewModel;
            // Paired with the unregister call in ModelDetached; without that call the channel
            // model keeps this instance alive and keeps pushing values to a removed view.
            ChannelControlModel.RegisterChannelValueChangedEventHandler(ChannelValueChangedEventHandler);
            // Observing the label lets ModelPropertyChanged see a user edit of the label text and
            // unbind it from the channel.
            if (Model.ToPanelControl()?.Label != null)
            {
                ((UIModel)Model.ToPanelControl().Label).AddObserver(this);
            }

            // AllowedMappingDataTypes is virtual and read here, during base construction, so an
            // override runs before the derived constructor body.
            _mappingControlOptions = new MappingControlOptions()
            {
                RequiredCapabilities = RequiredCapabilities,
                SupportedTypes = AllowedMappingDataTypes
            };
            // A new proxied view starts without the current channel value, so the value is pushed
            // again whenever the view changes.
            OwningViewModel.ViewChanged += OwningViewModel_ViewChanged;
        }

        /// <summary>
        /// Any direction other than Input maps to the Indicator capability; only an Input control
        /// requires the Control capability.
        /// </summary>
        private IReadOnlyList<ICapability> RequiredCapabilities => Model.GetDirection() != Directionality.Input ? new[]
        {
                HmiCapabilities.Indicator
        } : new[]
        {
                HmiCapabilities.Control
        };

        /// <summary>
        /// Non-input controls accept nodes that are readable and writable; input controls need only
        /// writable nodes. Used to validate channel drops in CanAddChildren.
        /// </summary>
        private NodeDirectionality NodeDirectionality => Model.GetDirection() != Directionality.Input
            ? NodeDirectionality.Read | NodeDirectionality.Write
            : NodeDirectionality.Write;

        private void OwningViewModel_ViewChanged(object sender, ViewChangedArgs e)
        {
            // The view may be null while the owner has no proxied element yet; nothing is drawn
            // then.
            if (View != null)
            {
                OnCreateView(View, ChannelControlModel.ChannelValue);
            }
        }

        /// <summary>
        /// ChannelControlModel of the QM.
        /// </summary>
        public IChannelControlModel ChannelControlModel => ChannelUtilities.GetChannelControlModel(Model);

        /// <summary>
        /// Current Channel Value.
        /// </summary>
        public object ChannelValue => ChannelControlModel.ChannelValue;

        /// <summary>
        /// The owning view model
        /// </summary>
        protected TOwner OwningViewModel { get; }

        /// <summary>
        /// The UIModel that owns this helper.
        /// </summary>
        protected UIModel Model => ((IUIViewModel)OwningViewModel).UIModel;

        /// <summary>
        /// The UIViewModel that is utilizing this change helper.
        /// </summary>
        protected object View => ((IUIViewModel)OwningViewModel).ProxiedElement;


        #region IModelObserver implementation for channel change handling

        /// <summary>
        /// Handles the model property changed.
        /// Relays that to its channel control model.
        /// </summary>
        public virtual void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            // Forwarded for whichever element changed, including the observed label; the null
            // check covers elements that have no channel control model.
            ChannelUtilities.GetChannelControlModel(modelElement)?.PropertyChanged(modelElement, propertyName, transactionItem);

            // A label text that differs from the name derived from the channel counts as a user
            // override, so label-to-channel binding is turned off. Text equal to the derived name,
            // such as the one Placed writes, leaves the binding on.
            if (modelElement is LabelModel labelModel && propertyName == "Text" && labelModel.Text != ChannelControlModel.Channel.ConvertChannelToLabel())
            {
                // Deferred with TransactWhenPossible because this runs inside a property-change
                // notification, where a transaction may already be open.
                OwningViewModel.TransactionManager.TransactWhenPossibleAndRecommitIfNecessary("change label binding", TransactionPurpose.SynchronizeActions,
                                                                                              () => { ChannelControlModel.IsLabelBoundToChannel = false; });
            }

            // The options object is shared, so refreshing its capabilities here changes what
            // existing and future mapping controls accept when the direction flips.
            if (propertyName == IDirectionalControlConstants.DirectionalityName)
            {
                _mappingControlOptions.RequiredCapabilities = RequiredCapabilities;
            }
        }

        /// <summary>
        /// Empty default implementation.
        /// </summary>
        public void ComponentAdded(Element owner, Element newComponent, int insertedAtIndex, TransactionItem transactionItem) { }

        /// <summary>
        /// Empty default implementation.
        /// </summary>
        public void ComponentRemoved(Element owner, Element oldComponent, TransactionItem transactionItem) { }

        /// <summary>
        /// Empty default implementation.
        /// </summary>
        bool IModelObserver.ModelDetached(Element modelElement) { return true; }

        #endregion

        /// <summary>
        ///  Default implementation override if these properties are not supported.
        ///  Return true if the indicated property is not supported
        /// </summary>
        public virtual bool SetProperty(PropertySymbol identifier, object value)
        {
            // True tells the caller this class consumed the property, so the owner skips its base
            // SetProperty.
            bool retVal = false;
            switch (identifier.Name)
            {
                case "BorderThickness":
                case "Visible":
                    // Only a null value is swallowed for these two properties; any other value
                    // still goes to the owner's base handling.
                    if (value == null)
                    {
                        retVal = true;
                    }
                    break;
                // Channel is always consumed here and never reaches the base SetProperty.
                case "Channel":
                    retVal = true;
                    break;
                case "ControlDesignInfo":
                    // Sets a static shared namespace as a side effect and returns false, so the
                    // base still handles ControlDesignInfo.
                    NationalInstruments.PanelCommon.SourceModel.ControlColorTable.DesignNamespace = "http://www.ni.com/ConfigurationBasedSoftware.Core";
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Placed method.
        /// </summary>
        public void Placed(PlacementReleaseEventArgs args)
        {
            // Labels placed with the control are ignored so a control dropped with its label still
            // counts as one item.
            var newItems = args.NewItems.Where(x => x.GetType() != typeof(LabelViewModel));
            var model = ChannelUtilities.GetChannelBoundModel(Model);
            var hasChannel = model.Channel.IsSet();
            // The picker is opened automatically only for a single unmapped control; multi-item
            // placements and placements that already have a channel never open it.
            _showMappingControl = newItems.Count() == 1 && !hasChannel;
            if (hasChannel)
            {
                // Reuses an open transaction when there is one; t is then null and the caller
                // commits, which is why Commit is null-conditional.
                using (var t = Model.TransactionManager.BeginTransactionIfNecessary("initialization", TransactionPurpose.SynchronizeActions))
                {
                    var label = Model.ToPanelControl().Label;
                    if (label != null)
                    {
                        if (model.IsLabelBoundToChannel)
                        {
                            var labelText = model.Channel.ConvertChannelToLabel();
                            // An empty derived name would blank the label, so the existing text is
                            // kept instead.
                            if (!string.IsNullOrEmpty(labelText))
                            {
                                label.Text = labelText;
                            }
                        }
                    }

                    t?.Commit();
                }
            }
        }

        /// <summary>
        /// Create hard select adorners.
        /// </summary>
        /// <param name="baseViewModelAdorners">adorners provided by ViewModel during hard selection.</param>
        public Collection<Adorner> GetHardSelectAdorners(IEnumerable<Adorner> baseViewModelAdorners)
        {
            Collection<Adorner> adorners = new Collection<Adorner>();
            // With no model there is nothing to map, so even the base adorners are dropped.
            if (Model == null)
            {
                return adorners;
            }

            // A new mapping control is created on every call; the channel list is a lambda so each
            // read sees the current channel rather than the one present at creation.
            IMappingControl mappingControl = OwningViewModel.Host.GetSharedExportedValue<IMappingControlProvider>()
                .CreateMappingControl(() => new List<string> { ChannelControlModel.Channel }, _mappingControlOptions);
            // Weak subscription, so the many short-lived mapping controls created per selection do
            // not keep this instance alive.
            WeakEventManager<IMappingControl, SelectedNodesEventArgs>.AddHandler(mappingControl, nameof(IMappingControl.SelectedNodesChanged), OnSelectedNodesChanged);

            var mappingAdorner = OwningViewModel.Host.GetSharedExportedValue<IMappingControlProvider>().CreateMappingHardSelectAdorner(this.VisualToAdorn, Placement.Center, mappingControl, OwningViewModel);
            if (mappingAdorner != null)
            {
                adorners.Add(mappingAdorner);

                // Clearing the flag before opening keeps later adorner refreshes from reopening
                // the picker.
                if (_showMappingControl && mappingAdorner is MappingButtonAdorner mappingButtonAdorner)
                {
                    _showMappingControl = false;
                    mappingButtonAdorner.OpenMappingControl();
                }
            }

            adorners.AddRange(baseViewModelAdorners);
            return adorners;
        }

        /// <summary>
        /// Create soft select adorners.
        /// </summary>
        /// <param name="baseViewModelAdorners">adorners provided by ViewModel during soft selection.</param>
        public Collection<Adorner> GetSoftSelectAdorners(IEnumerable<Adorner> baseViewModelAdorners)
        {
            Collection<Adorner> adorners = new Collection<Adorner>();
            if (Model == null)
            {
                return adorners;
            }

            IMappingControl mappingControl = OwningViewModel.Host.GetSharedExportedValue<IMappingControlProvider>()
                .CreateMappingControl(() => new List<string> { ChannelControlModel.Channel }, _mappingControlOptions);
            WeakEventManager<IMappingControl, SelectedNodesEventArgs>.AddHandler(mappingControl, nameof(IMappingControl.SelectedNodesChanged), OnSelectedNodesChanged);

            var mappingAdorner = OwningViewModel.Host.GetSharedExportedValue<IMappingControlProvider>().CreateMappingSoftSelectAdorner(this.VisualToAdorn, Placement.Center, mappingControl, OwningViewModel);
            if (mappingAdorner != null)
            {
                adorners.Add(mappingAdorner);

                // Unlike the hard-select path, soft select also requires IsSelected, so hovering
                // alone never opens the picker.
                if (_showMappingControl && mappingAdorner is MappingButtonAdorner mappingButtonAdorner && OwningViewModel.IsSelected)
                {
                    _showMappingControl = false;
                    mappingButtonAdorner.OpenMappingControl();
                }
            }

            adorners.AddRange(baseViewModelAdorners);
            return adorners;
        }

        /// <summary>
        /// Determine the rectangle that encompasses all soft adornments.
        /// </summary>
        public SMRect SoftSelectionRectangle
        {
            get
            {
                // Builds a fresh set of soft adorners, and so new mapping controls, each time the
                // rectangle is read.
                var element = SelectionToolViewModel.GetSelectionTool((PlatformVisual)((ViewElementViewModel)OwningViewModel).EditControl.EditControl).View;
                var visualRect = DesignerNodeHelpers.GetVisualRect(OwningViewModel.View, element);
                var adorners = GetSoftSelectAdorners(Enumerable.Empty<Adorner>());
                // Grows the control's visual bounds so the mapping button outside them stays
                // inside the soft-selection area.
                return MappingButtonAdorner.ExpandSoftSelectionRectangle(visualRect, adorners);
            }
        }

        private PlatformVisual VisualToAdorn => DesignerNodeHelpers.GetVisualForViewModel(OwningViewModel);

        private void OnSelectedNodesChanged(object sender, SelectedNodesEventArgs e)
        {
            // An empty selection never clears the channel; only the first selected node is used.
            if (e.SelectedNodes.Count > 0)
            {
                // A detached model has no usable transaction manager, so selections made after
                // removal are ignored.
                if (Model?.Rooted ?? false)
                {
                    using (var t = Model.TransactionManager.BeginTransaction("Set channel", TransactionPurpose.User))
                    {
                        IChannelBoundModel model = ChannelUtilities.GetChannelBoundModel(Model);
                        if (model != null)
                        {
                            model.Channel = e.SelectedNodes[0];
                        }

                        t.Commit();
                    }
                }
            }
        }

        /// <summary>
        ///  Implement this method to add a Configuration Element to the Configuration Panel.
        /// </summary>
        /// <param name="context">Element to which to add a config pane</param>
        public virtual void CreateCommandContent(ICommandPresentationContext context)
        {
            using (context.AddConfigurationPaneContent())
            {
                using (context.AddGroup(ConfigurationPaneCommands.VisualStyleGroupCommand))
                {
                    context.Add(MappingCommands.ChannelLabelCommand, CheckBoxFactory.ForConfigurationPane);
                }

                // The data-source mapping group only appears for a single selection, because one
                // channel cannot be assigned to several controls from one picker.
                if (context.Selection.Count() == 1)
                {
                    using (context.AddGroup(MappingCommands.ChannelGroupCommand))
                    {
                        var mappingControl = OwningViewModel.Host.GetSharedExportedValue<IMappingControlProvider>()
                            .CreateMappingControl(() => new List<string> { ChannelControlModel.Channel }, _mappingControlOptions);
                        WeakEventManager<IMappingControl, SelectedNodesEventArgs>.AddHandler(mappingControl, nameof(IMappingControl.SelectedNodesChanged), OnSelectedNodesChanged);
                        context.Add(MappingCommands.SetDataSourceCommand, new SingleMappingVisualFactory(mappingControl));
                    }
                }
            }
        }

        /// <summary>
        /// Create context menu item.
        /// </summary>
        public virtual void OnCreateContextMenu(CreateContextMenuRoutedEventArgs args)
        {
            // Left Empty
        }

        /// <summary>
        /// Called when the model is deleted.
        /// </summary>
        /// <param name="modelElement">The BaseVI.</param>
        public void ModelDetached(Element modelElement)
        {
            // Pairs with the registration in the constructor. It is reached only through the
            // owner's ModelDetached; the explicit IModelObserver.ModelDetached does nothing.
            ChannelControlModel.UnregisterChannelValueChangedEventHandler(ChannelValueChangedEventHandler);
        }

        /// <summary>
        /// Called when view needs to be created.
        /// </summary>
        /// <param name="view">view.</param>
        /// <param name="channelValue">channel value.</param>
        public virtual void OnCreateView(object view, object channelValue)
        {
            UpdateViewValue(view, channelValue);
        }

        /// <summary>
        /// Event handler to handle ChannelValueChanged for a BaseControlModel.
        /// Updates the view.
        /// </summary>
        private void ChannelValueChangedEventHandler(object sender, ChannelValueChangedEventArgs eventArgs)
        {
            // Uses the proxied element at the time of the event, so a view replaced after
            // construction still receives values.
            UpdateViewValue(OwningViewModel.ProxiedElement, eventArgs.ChannelValue);
        }

        #region IDesignerParent implementation

        /// <summary>
        /// Implementation of IDesignerParent.ShowHighlightRect
        /// </summary>
        /// <remarks>
        /// Whether to display the highlight rectangle to indicate that this view model is being dragged into.
        /// </remarks>
        public bool ShowHighlightRect => true;

        /// <summary>
        /// Implementation of IDesignerParent.GetDragOverAdorners
        /// </summary>
        /// <param name="information">
        /// The information for the view models being dragged into this view model.
        /// </param>
        public IEnumerable<Adorner> GetDragOverAdorners(IEnumerable<ReparentingInformation> information) { return null; }

        /// <summary>
        /// Implementation of IDesignerParent.GetBoundsChangeAdorners
        /// </summary>
        /// <param name="information">
        /// The information for the view models being dragged into this view model.
        /// </param>
        public IEnumerable<Adorner> GetBoundsChangeAdorners(IEnumerable<ReparentingInformation> information) { return null; }

        /// <summary>
        /// Implementation of IDesignerParent.ReparentingStyle
        /// </summary>
        /// <remarks>
        /// Explains how the children should be placed.
        /// </remarks>
        public ReparentingStyle ReparentingStyle => ReparentingStyle.LooseContainment;

        /// <summary>
        /// Implementation of IDesignerParent.CanAddChildren
        /// </summary>
        public bool CanAddChildren(IEnumerable<ReparentingInformation> infos)
        {
            // Accepts a drop only when it places a channel whose node directionality matches this
            // control.
            return ChannelPlacement.IsValidChannelPlacement(infos, NodeDirectionality, Model);
        }

        /// <summary>
        /// Implementation of IDesignerParent.CanRemoveChildren
        /// </summary>
        public bool CanRemoveChildren(IEnumerable<ReparentingInformation> infos) { return false; }

        /// <summary>
        /// Implementation of IDesignerParent.AddChildren
        /// </summary>
        /// <param name="infos">
        /// The information for the children being added.
        /// </param>
        public void AddChildren(IEnumerable<ReparentingInformation> infos)
        {
            ReparentingInformation info = infos.FirstOrDefault();
            if (ReparentingStyle == ReparentingStyle.LooseContainment && info != null)
            {
                // If this is an add and we're supposed to loosely adopt,
                // grab the channel from the control we are dropping on and assign it to
                // our model.
                var droppedOnChannel = info.Element.GetBoundChannels().FirstOrDefault();
                // Only the first info is used; an unset channel or an element that is not placing
                // a channel leaves the current channel unchanged.
                if (droppedOnChannel.IsSet() && ChannelPlacement.IsPlacingChannel(info.Element))
                {
                    // This channel parent only accepts a single child, skip the remaining children
                    ChannelControlModel.Channel = droppedOnChannel;
                }
            }
        }

        /// <summary>
        /// Implementation of IDesignerParent.RemoveChildren
        /// </summary>
        /// <param name="infos">
        /// The information for the children being removed.
        /// </param>
        public void RemoveChildren(IEnumerable<ReparentingInformation> infos) { }

        /// <summary>
        /// Implementation of IDesignerParent.UpdatePositions
        /// </summary>
        /// <param name="infos">
        /// The information for the children being repositioned.
        /// </param>
        public void UpdatePositions(IEnumerable<ReparentingInformation> infos) { }

        /// <summary>
        /// Implementation of IDesignerParent.FinishPlacement
        /// </summary>
        /// <param name="infos">
        /// The information for the children being repositioned.
        /// </param>
        public void FinishPlacement(IEnumerable<ReparentingInformation> infos)
        {
            // The dropped items only carry a channel; once it is copied they are taken out of
            // their parents so no extra element stays on the screen.
            foreach(var info in infos)
            {
                IViewElementViewModel childVm = (IViewElementViewModel)info.ViewModel;
                var viewElementParent = childVm.ViewElement.GetParent() as IViewElementParent;

                viewElementParent?.RemoveChild(childVm.ViewElement);
            }
        }

        /// <summary>
        /// Implementation of IDesignerParent.PastePositionOffset
        /// </summary>
        public SMPoint PastePositionOffset => new SMPoint();

        #endregion
    }
}
