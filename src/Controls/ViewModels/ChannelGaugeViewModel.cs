using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.ViewModels;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.SourceModel;
using ICommandVisualFactoryContext = NationalInstruments.Core.ICommandVisualFactoryContext;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// The view model for a Channel Gauge
    /// </summary>
    public class ChannelGaugeViewModel : GaugeViewModel, IChannelControlViewValueAccessor, IChannelControlViewModel, IDesignerParent, IDesignerParentAdornerProvider, ICustomizeSoftSelectionRect, ICommonConfigurationPaneControl
    {
        /// <summary>
        /// All channel behavior is delegated here because the gauge already derives from
        /// GaugeViewModel and cannot also inherit the shared channel implementation.
        /// </summary>
        private readonly NumericPointerChannelControlViewModelImplementation<ChannelGaugeViewModel, ChannelGaugeModel> _channelControlViewModelImplementation;

        /// <summary>
        /// Create a new instance of <see cref="ChannelGaugeViewModel"/> with a given model.
        /// </summary>
        public ChannelGaugeViewModel(ChannelGaugeModel model)
            : base(model)
        {
            // Created after base construction, so any base-constructor call to an override that
            // uses this field finds it null.
            _channelControlViewModelImplementation = new NumericPointerChannelControlViewModelImplementation<ChannelGaugeViewModel, ChannelGaugeModel>(this);
        }

        /// <summary>
        /// Called when the value of the gauge changes
        /// </summary>
        /// <param name="newValue">The new value of the gauge</param>
        protected override void OnValueChanged(Object newValue)
        {
            // Local changes from the gauge are tagged as PropertyChanged so the implementation can
            // tell them apart from values that arrive from the channel.
            OnValueChanged(newValue, PropertyChangeSource.PropertyChanged);
        }

        /// <summary>
        /// Called when the value of the gauge changes
        /// </summary>
        /// <param name="newValue">The new value of the gauge</param>
        /// <param name="source">The source of the property change</param>
        private void OnValueChanged(Object newValue, PropertyChangeSource source)
        {
            _channelControlViewModelImplementation.OnValueChanged(newValue, source);
        }

        /// <summary>
        ///  Implement this method to add a Configuration Element to the Configuration Panel.
        /// </summary>
        /// <param name="context">Element to which to add a config pane</param>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            // Base content first, so the channel's configuration groups follow the standard gauge
            // groups in the pane.
            base.CreateCommandContent(context);
            _channelControlViewModelImplementation.CreateCommandContent(context);
        }

        /// <summary>
        /// Create context menu item.
        /// </summary>
        protected override void OnCreateContextMenu(CreateContextMenuRoutedEventArgs args)
        {
            base.OnCreateContextMenu(args);
            _channelControlViewModelImplementation.OnCreateContextMenu(args);
        }

        /// <summary>
        /// Called when the model is deleted.
        /// </summary>
        /// <param name="modelElement">The BaseVI.</param>
        public override bool ModelDetached(Element modelElement)
        {
            // Unregisters the channel value handler before base detach, while the channel model
            // can still be reached.
            _channelControlViewModelImplementation.ModelDetached(modelElement);
            return base.ModelDetached(modelElement);
        }

        /// <summary>
        /// Gets or sets the value of the proxy element.
        /// </summary>
        /// <value>The value of the proxy element.</value>
        /// <exception cref="InvalidOperationException">Raised if the proxy is invalid</exception>
        public object ViewValue
        {
            // Reads and writes the live proxied gauge through Helper, which throws
            // InvalidOperationException when the proxy is not valid.
            get { return this.Helper.GetValue(); }
            set { this.Helper.SetValue(value); }
        }

        /// <summary>
        /// Handle the notification from the model event manager
        /// that gets triggered when a property changes.
        /// </summary>
        /// <param name="modelElement">The model that changed</param>
        /// <param name="propertyName">The property that changed</param>
        public override void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            // Base handling runs first, so gauge state is current before the label binding and
            // capability updates run.
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);
            _channelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName, transactionItem);
        }

        /// <summary>
        ///  Default implementation override if these properties are not supported
        /// </summary>
        protected override void SetProperty(PropertySymbol identifier, object value)
        {
            // Properties the implementation consumes, such as Channel or a null Visible, never
            // reach the gauge's base handling.
            if (!_channelControlViewModelImplementation.SetProperty(identifier, value))
            {
                base.SetProperty(identifier, value);
            }
        }

        /// <summary>
        /// Placed method.
        /// </summary>
        public override void Placed(PlacementReleaseEventArgs args)
        {
            // Base placement runs first, so the label exists before the implementation may write
            // the channel name into it.
            base.Placed(args);
            _channelControlViewModelImplementation.Placed(args);
        }

        /// <summary>
        /// Create hard select adorners.
        /// </summary>
        public override IEnumerable<Adorner> GetHardSelectAdorners()
        {
            // The channel implementation puts the mapping adorner ahead of the gauge's own
            // adorners and may return none when the model is null.
            return _channelControlViewModelImplementation.GetHardSelectAdorners(base.GetHardSelectAdorners());
        }

        /// <summary>
        /// Create soft select adorners.
        /// </summary>
        public override IEnumerable<Adorner> GetSoftSelectAdorners()
        {
            // Can open the mapping picker as a side effect on the first pass after an unmapped
            // single placement.
            return _channelControlViewModelImplementation.GetSoftSelectAdorners(base.GetSoftSelectAdorners());
        }

        /// <summary>
        /// Determine the rectangle that encompasses all soft adornments.
        /// </summary>
        public SMRect SoftSelectionRectangle
        {
            // Reading this builds soft adorners, and so mapping controls, each time.
            get { return _channelControlViewModelImplementation.SoftSelectionRectangle; }
        }

        /// <summary>
        /// Implementation of IDesignerParent.ShowHighlightRect
        /// </summary>
        /// <remarks>
        /// Whether to display the highlight rectangle to indicate that this view model is being dragged into.
        /// </remarks>
        public bool ShowHighlightRect => _channelControlViewModelImplementation.ShowHighlightRect;

        /// <summary>
        /// Implementation of IDesignerParent.GetDragOverAdorners
        /// </summary>
        /// <param name="infos">
        /// The information for the view models being dragged into this view model.
        /// </param>
        public IEnumerable<Adorner> GetDragOverAdorners(IEnumerable<ReparentingInformation> infos)
        {
            // Always null: no drag-over adorners are shown.
            return _channelControlViewModelImplementation.GetDragOverAdorners(infos);
        }

        /// <summary>
        /// Implementation of IDesignerParent.GetBoundsChangeAdorners
        /// </summary>
        /// <param name="infos">
        /// The information for the view models being dragged into this view model.
        /// </param>
        public IEnumerable<Adorner> GetBoundsChangeAdorners(IEnumerable<ReparentingInformation> infos)
        {
            return _channelControlViewModelImplementation.GetBoundsChangeAdorners(infos);
        }

        /// <summary>
        /// Implementation of IDesignerParent.ReparentingStyle
        /// </summary>
        /// <remarks>
        /// Explains how the children should be placed.
        /// </remarks>
        public ReparentingStyle ReparentingStyle => _channelControlViewModelImplementation.ReparentingStyle;

        /// <summary>
        /// Implementation of IDesignerParent.CanAddChildren
        /// </summary>
        public bool CanAddChildren(IEnumerable<ReparentingInformation> infos)
        {
            return _channelControlViewModelImplementation.CanAddChildren(infos);
        }

        /// <summary>
        /// Implementation of IDesignerParent.CanRemoveChildren
        /// </summary>
        public bool CanRemoveChildren(IEnumerable<ReparentingInformation> infos)
        {
            // Always false: children cannot be removed.
            return _channelControlViewModelImplementation.CanRemoveChildren(infos);
        }

        /// <summary>
        /// Implementation of IDesignerParent.AddChildren
        /// </summary>
        /// <param name="infos">
        /// The information for the children being added.
        /// </param>
        public void AddChildren(IEnumerable<ReparentingInformation> infos)
        {
            // Copies the dropped channel into this gauge instead of adding a child element.
            _channelControlViewModelImplementation.AddChildren(infos);
        }

        /// <summary>
        /// Implementation of IDesignerParent.RemoveChildren
        /// </summary>
        /// <param name="infos">
        /// The information for the children being removed.
        /// </param>
        public void RemoveChildren(IEnumerable<ReparentingInformation> infos)
        {
            _channelControlViewModelImplementation.RemoveChildren(infos);
        }

        /// <summary>
        /// Implementation of IDesignerParent.UpdatePositions
        /// </summary>
        /// <param name="infos">
        /// The information for the children being repositioned.
        /// </param>
        public void UpdatePositions(IEnumerable<ReparentingInformation> infos)
        {
            _channelControlViewModelImplementation.UpdatePositions(infos);
        }

        /// <summary>
        /// Implementation of IDesignerParent.FinishPlacement
        /// </summary>
        /// <param name="infos">
        /// The information for the children being repositioned.
        /// </param>
        public void FinishPlacement(IEnumerable<ReparentingInformation> infos)
        {
            // Removes the dropped elements from their parents after their channel has been taken.
            _channelControlViewModelImplementation.FinishPlacement(infos);
        }

        /// <summary>
        /// Implementation of IDesignerParent.PastePositionOffset
        /// </summary>
        public SMPoint PastePositionOffset => _channelControlViewModelImplementation.PastePositionOffset;

        /// <inheritdoc />
        public virtual bool HasTextContent => true;
    }
}
