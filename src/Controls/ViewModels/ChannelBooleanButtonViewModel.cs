using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// ViewModel for the BooleanChannelButton.
    /// </summary>
    public class ChannelBooleanButtonViewModel : BooleanButtonViewModel, IChannelControlViewModel
    {
        /// <summary>
        /// Channel behaviour is held by composition because the class already inherits from
        /// BooleanButtonViewModel; every channel member below forwards to this object.
        /// </summary>
        private readonly BooleanChannelControlViewModelImplementation<ChannelBooleanButtonViewModel>
            _channelControlViewModelImplementation;

        /// <summary>
        ///  Constructor for ChannelBooleanButtonViewModel.
        /// </summary>
        /// <param name="model">Source model used by the button.</param>
        public ChannelBooleanButtonViewModel(BooleanButtonModel model)
            : base(model)
        {
            // The implementation receives this instance before the constructor finishes, so it
            // must not depend on state set after this line.
            _channelControlViewModelImplementation =
                new BooleanChannelControlViewModelImplementation<ChannelBooleanButtonViewModel>(this);
        }

        /// <summary>
        ///  This is used to update the channel value whenever the button's state changes.
        /// </summary>
        protected override void BooleanButtonOnValueChanged(object sender,
            RoutedPropertyChangedEventArgs<bool> args)
        {
            // The override leaves out the base handler, so a state change is sent to the channel
            // only, and only when it differs from the channel value.
            _channelControlViewModelImplementation.OnValueChanged(args.NewValue);
        }

        /// <inheritdoc/>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            // The base commands go first so the implementation can remove the default value entry
            // they add.
            base.CreateCommandContent(context);
            _channelControlViewModelImplementation.CreateCommandContent(context);
        }

        /// <inheritdoc/>
        public override bool ModelDetached(Element modelElement)
        {
            // The channel link is released before the base detaches the model, while the model is
            // still reachable.
            _channelControlViewModelImplementation.ModelDetached(modelElement);
            return base.ModelDetached(modelElement);
        }

        /// <inheritdoc/>
        public override void ModelPropertyChanged(Element modelElement, string propertyName,
            TransactionItem transactionItem)
        {
            // The base updates the view first; the channel side then reacts to the same change.
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);
            _channelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName,
                transactionItem);
        }

        /// <summary>
        /// Sets the corresponding properties on the model.
        /// </summary>
        /// <param name="identifier">The Name of the PropertySymbol.</param>
        /// <param name="value">The value we are going to set.</param>
        protected override void SetProperty(PropertySymbol identifier, object value)
        {
            // Base setting is skipped only when the channel implementation reports the property as
            // handled.
            if (!_channelControlViewModelImplementation.SetProperty(identifier, value))
            {
                base.SetProperty(identifier, value);
            }
        }
        
        /// <inheritdoc/>
        public override void Placed(PlacementReleaseEventArgs args)
        {
            // Base placement runs before the channel side, which may depend on the control's final
            // position.
            base.Placed(args);
            _channelControlViewModelImplementation.Placed(args);
        }
        
        /// <inheritdoc/>
        public override IEnumerable<Adorner> GetHardSelectAdorners()
        {
            // The base adorners are handed in so the channel side can add to or wrap them rather
            // than replace them.
            return _channelControlViewModelImplementation.GetHardSelectAdorners(base.GetHardSelectAdorners());
        }

        /// <inheritdoc/>
        public override IEnumerable<Adorner> GetSoftSelectAdorners()
        {
            return _channelControlViewModelImplementation.GetSoftSelectAdorners(base.GetSoftSelectAdorners());
        }
        
        /// <summary>
        /// Returns the soft select rectangle.
        /// </summary>
        public SMRect SoftSelectionRectangle => _channelControlViewModelImplementation.SoftSelectionRectangle;
        
        /// <summary>
        /// This value is true if we're highlighted, or if the (SoftSelected && Default Value is bad), false otherwise.
        /// </summary>
        public bool ShowHighlightRect => _channelControlViewModelImplementation.ShowHighlightRect;
        
        /// <summary>
        /// Returns drag over adorners for the provided models.
        /// </summary>
        public IEnumerable<Adorner> GetDragOverAdorners(IEnumerable<ReparentingInformation> infos) =>
            _channelControlViewModelImplementation.GetDragOverAdorners(infos);
        
        /// <summary>
        /// Return bounds change adorner information for the provided models.
        /// </summary>
        public IEnumerable<Adorner> GetBoundsChangeAdorners(IEnumerable<ReparentingInformation> infos) =>
            _channelControlViewModelImplementation.GetBoundsChangeAdorners(infos);
        
        /// <summary>
        /// Returns the reparenting style of this view model.
        /// </summary>
        public ReparentingStyle ReparentingStyle => _channelControlViewModelImplementation.ReparentingStyle;
        
        /// <summary>
        /// Determines if this view model can add children info.
        /// </summary>
        public bool CanAddChildren(IEnumerable<ReparentingInformation> infos) =>
            _channelControlViewModelImplementation.CanAddChildren(infos);
        
        /// <summary>
        /// Determines if this view model can remove children info.
        /// </summary>
        public bool CanRemoveChildren(IEnumerable<ReparentingInformation> infos) =>
            _channelControlViewModelImplementation.CanRemoveChildren(infos);

        /// <summary>
        /// Adds the given models to the tree visually, if possible.  If not, throws an exception.
        /// </summary>
        public void AddChildren(IEnumerable<ReparentingInformation> infos) =>
            _channelControlViewModelImplementation.AddChildren(infos);

        /// <summary>
        /// Removes the given models from the tree visually, if possible.  If not, throws an exception.
        /// </summary>
        public void RemoveChildren(IEnumerable<ReparentingInformation> infos) =>
            _channelControlViewModelImplementation.RemoveChildren(infos);

        /// <summary>
        /// Updates the positions of children to reflect where they would appear once the transaction is
        /// committed.
        /// </summary>
        public void UpdatePositions(IEnumerable<ReparentingInformation> infos) =>
            _channelControlViewModelImplementation.UpdatePositions(infos);

        /// <summary>
        /// Called when a placement finishes.
        /// </summary>
        public void FinishPlacement(IEnumerable<ReparentingInformation> infos) =>
            _channelControlViewModelImplementation.FinishPlacement(infos);
        
        /// <summary>
        /// Returns the position offset to paste a control at.
        /// </summary>
        public SMPoint PastePositionOffset => _channelControlViewModelImplementation.PastePositionOffset;
    }
}
