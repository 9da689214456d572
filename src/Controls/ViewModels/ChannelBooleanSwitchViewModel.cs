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
    /// ViewModel for the boolean Channel Switch
    /// </summary>
    public class ChannelBooleanSwitchViewModel : BooleanSwitchViewModel, IChannelControlViewModel
    {
        /// <summary>
        /// Channel behaviour is held by composition, as the class already derives from
        /// BooleanSwitchViewModel.
        /// </summary>
        private readonly BooleanChannelControlViewModelImplementation<ChannelBooleanSwitchViewModel>
            _channelControlViewModelImplementation;

        /// <summary>
        /// Constructor for ChannelBooleanSwitchViewModel.
        /// </summary>
        /// <param name="model">Source model used by the switch.</param>
        public ChannelBooleanSwitchViewModel(BooleanSwitchModel model)
            : base(model)
        {
            // The implementation is given this instance while construction is still under way.
            _channelControlViewModelImplementation =
                new BooleanChannelControlViewModelImplementation<ChannelBooleanSwitchViewModel>(this);
        }

        /// <summary>
        /// This is used to update the channel value whenever the switch's state changes.
        /// </summary>
        protected override void BooleanButtonOnValueChanged(object sender,
            RoutedPropertyChangedEventArgs<bool> args)
        {
            // The switch state is forwarded to the channel, and written only when it differs from
            // the channel value.
            _channelControlViewModelImplementation.OnValueChanged(args.NewValue);
        }

        /// <inheritdoc/>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            // The base commands must come first so the implementation can remove the default value
            // entry afterwards.
            base.CreateCommandContent(context);

            _channelControlViewModelImplementation.CreateCommandContent(context);
        }
        
        /// <inheritdoc/>
        public override bool ModelDetached(Element modelElement)
        {
            // The channel link is released before the base detaches the model.
            _channelControlViewModelImplementation.ModelDetached(modelElement);
            return base.ModelDetached(modelElement);
        }

        /// <inheritdoc/>
        public override void ModelPropertyChanged(Element modelElement, string propertyName,
            TransactionItem transactionItem)
        {
            // The base handles the change first, then the channel implementation.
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
            // The base setter is a fallback for properties the channel implementation does not
            // handle.
            if (!_channelControlViewModelImplementation.SetProperty(identifier, value))
            {
                base.SetProperty(identifier, value);
            }
        }

        /// <inheritdoc/>
        public override void Placed(PlacementReleaseEventArgs args)
        {
            // The base placement finishes before the channel implementation acts on it.
            base.Placed(args);
            _channelControlViewModelImplementation.Placed(args);
        }
        
        /// <inheritdoc/>
        public override IEnumerable<Adorner> GetHardSelectAdorners()
        {
            // The base adorners are passed through so the channel side adds to them.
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
        /// This value is true if we're highlighted, or if the (SoftSelected && Default Value is bad),
        /// false otherwise.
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
