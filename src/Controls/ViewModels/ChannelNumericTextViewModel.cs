using System.Collections.Generic;
using System.Windows.Documents;
using NationalInstruments.Controls.Design;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// The view model for a Channel Numeric Text Box.
    /// </summary>
    public class ChannelNumericTextViewModel : NumericTextViewModel, IChannelControlViewValueAccessor
    {
        /// <summary>
        /// All channel behavior is delegated here because the view model already derives from
        /// NumericTextViewModel and cannot also inherit the shared channel implementation.
        /// </summary>
        private readonly NumericTextBoxChannelControlViewModelImplementation<ChannelNumericTextViewModel, ChannelNumericTextBoxModel> _channelControlViewModelImplementation;

        /// <summary>
        /// Create a new instance of <see cref="ChannelNumericTextViewModel"/> with a given model.
        /// </summary>
        public ChannelNumericTextViewModel(ChannelNumericTextBoxModel model)
            : base(model)
        {
            _channelControlViewModelImplementation = new NumericTextBoxChannelControlViewModelImplementation<ChannelNumericTextViewModel, ChannelNumericTextBoxModel>(this);
        }

        /// <summary>
        /// Called when the value of the text box changes in its view.
        /// </summary>
        /// <param name="newValue">The new value of the text box</param>
        protected override void OnValueChanged(object newValue)
        {
            // Changes made in the view are tagged as coming from the view so the implementation can
            // tell them apart from values that arrive from the channel.
            _channelControlViewModelImplementation.OnValueChanged(newValue, PropertyChangeSource.View);
        }

        /// <summary>
        /// Gets or sets the value the view shows.
        /// </summary>
        public object ViewValue
        {
            get { return Helper.GetValue(); }
            set { Helper.SetValue(value); }
        }

        /// <summary>
        ///  Implement this method to add a Configuration Element to the Configuration Panel.
        /// </summary>
        /// <param name="context">Element to which to add a config pane</param>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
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
        /// <param name="modelElement">The model element.</param>
        public override bool ModelDetached(Element modelElement)
        {
            _channelControlViewModelImplementation.ModelDetached(modelElement);
            return base.ModelDetached(modelElement);
        }

        /// <summary>
        /// Handle the notification from the model event manager
        /// that gets triggered when a property changes.
        /// </summary>
        /// <param name="modelElement">The model that changed</param>
        /// <param name="propertyName">The property that changed</param>
        /// <param name="transactionItem">The transaction item of the change</param>
        public override void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);
            _channelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName, transactionItem);
        }

        /// <summary>
        ///  Default implementation override if these properties are not supported
        /// </summary>
        protected override void SetProperty(PropertySymbol identifier, object value)
        {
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
            base.Placed(args);
            _channelControlViewModelImplementation.Placed(args);
        }

        /// <summary>
        /// Create hard select adorners.
        /// </summary>
        public override IEnumerable<Adorner> GetHardSelectAdorners()
        {
            return _channelControlViewModelImplementation.GetHardSelectAdorners(base.GetHardSelectAdorners());
        }

        /// <summary>
        /// Create soft select adorners.
        /// </summary>
        public override IEnumerable<Adorner> GetSoftSelectAdorners()
        {
            return _channelControlViewModelImplementation.GetSoftSelectAdorners(base.GetSoftSelectAdorners());
        }

        /// <summary>
        /// Determine the rectangle that encompasses all soft adornments.
        /// </summary>
        public SMRect SoftSelectionRectangle => _channelControlViewModelImplementation.SoftSelectionRectangle;

        /// <summary>
        /// Implementation of IDesignerParent.ShowHighlightRect
        /// </summary>
        public bool ShowHighlightRect => _channelControlViewModelImplementation.ShowHighlightRect;

        /// <summary>
        /// Implementation of IDesignerParentAdornerProvider.GetDragOverAdorners
        /// </summary>
        public IEnumerable<Adorner> GetDragOverAdorners(IEnumerable<ReparentingInformation> infos)
        {
            return _channelControlViewModelImplementation.GetDragOverAdorners(infos);
        }

        /// <summary>
        /// Implementation of IDesignerParentAdornerProvider.GetBoundsChangeAdorners
        /// </summary>
        public IEnumerable<Adorner> GetBoundsChangeAdorners(IEnumerable<ReparentingInformation> infos)
        {
            return _channelControlViewModelImplementation.GetBoundsChangeAdorners(infos);
        }

        /// <summary>
        /// Implementation of IDesignerParent.ReparentingStyle
        /// </summary>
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
            return _channelControlViewModelImplementation.CanRemoveChildren(infos);
        }

        /// <summary>
        /// Implementation of IDesignerParent.AddChildren
        /// </summary>
        public void AddChildren(IEnumerable<ReparentingInformation> infos)
        {
            // Copies the dropped channel into this control instead of adding a child element.
            _channelControlViewModelImplementation.AddChildren(infos);
        }

        /// <summary>
        /// Implementation of IDesignerParent.RemoveChildren
        /// </summary>
        public void RemoveChildren(IEnumerable<ReparentingInformation> infos)
        {
            _channelControlViewModelImplementation.RemoveChildren(infos);
        }

        /// <summary>
        /// Implementation of IDesignerParent.UpdatePositions
        /// </summary>
        public void UpdatePositions(IEnumerable<ReparentingInformation> infos)
        {
            _channelControlViewModelImplementation.UpdatePositions(infos);
        }

        /// <summary>
        /// Implementation of IDesignerParent.FinishPlacement
        /// </summary>
        public void FinishPlacement(IEnumerable<ReparentingInformation> infos)
        {
            _channelControlViewModelImplementation.FinishPlacement(infos);
        }

        /// <summary>
        /// Implementation of IDesignerParent.PastePositionOffset
        /// </summary>
        public SMPoint PastePositionOffset => _channelControlViewModelImplementation.PastePositionOffset;
    }
}
