using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.DataTypes;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Visual viewmodel for a BooleanChannelLED.
    /// </summary>
    public class ChannelBooleanLEDViewModel : BooleanLEDViewModel, IChannelControlViewModel
    {
        /// <summary>
        /// Gets/sets the <see cref="BooleanChannelControlViewModelImplementation{TOwner}" /> overridden by
        /// ChannelBooleanLed.
        /// </summary>
        protected BooleanChannelControlViewModelImplementation<ChannelBooleanLEDViewModel>
            ChannelControlViewModelImplementation { get; set; }

        /// <summary> Constructor for <see cref="ChannelBooleanLEDViewModel" />.</summary>
        /// <param name="model">Source model used by the LED.</param>
        public ChannelBooleanLEDViewModel(BooleanLEDModel model)
            : base(model)
        {
            // The implementation is set in the constructor and the setter is protected, so derived
            // LED view models may swap it for their own.
            ChannelControlViewModelImplementation =
                new BooleanChannelControlViewModelImplementation<ChannelBooleanLEDViewModel>(this);
        }

        /// <summary>
        /// This is used to update the channel value whenever the LED's state changes.
        /// </summary>
        protected override void BooleanButtonOnValueChanged(object sender,
            RoutedPropertyChangedEventArgs<bool> args)
        {
            // For an LED this fires when its shown state changes, and the value is sent to the
            // channel only when it differs.
            ChannelControlViewModelImplementation.OnValueChanged(args.NewValue);
        }

        /// <inheritdoc/>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            // The range settings are added before the base commands, so they appear at the top of
            // the Behavior group.
            using (context.AddConfigurationPaneContent())
            using (context.AddGroup(ConfigurationPaneCommands.BehaviorGroupCommand))
            {
                // The four choices go into a single combo box; which one is active decides whether
                // the lower and upper bounds or the single bound are used.
                using (context.AddGroup(BooleanCommands.BooleanRangeBehaviorCommand, ComboBoxLayoutFactory.ForConfigurationPane))
                {
                    context.Add(BooleanCommands.TrueInsideBounds);
                    context.Add(BooleanCommands.TrueOutsideBounds);
                    context.Add(BooleanCommands.TrueEqualTo);
                    context.Add(BooleanCommands.TrueNotEqualTo);
                }
                // The bounds are edited as Double, which matches the Double type allowed for
                // channel mapping.
                context.Add(BooleanCommands.LowerBoundCommand,
                    new NumericTextBoxFactory(NITypes.Double));
                context.Add(BooleanCommands.UpperBoundCommand,
                    new NumericTextBoxFactory(NITypes.Double));
                context.Add(BooleanCommands.SingleBoundCommand,
                    new NumericTextBoxFactory(NITypes.Double));
                // The separator keeps the range settings apart from whatever the base adds to the
                // same group.
                context.Add(CommandHelpers.SeparatorItem);
            }

            // The base commands go before the channel implementation, so its removal of the
            // default value entry finds it.
            base.CreateCommandContent(context);
            ChannelControlViewModelImplementation.CreateCommandContent(context);
        }

        /// <inheritdoc/>
        public override bool ModelDetached(Element modelElement)
        {
            // The channel link is released before the base detaches the model.
            ChannelControlViewModelImplementation.ModelDetached(modelElement);
            return base.ModelDetached(modelElement);
        }

        /// <inheritdoc/>
        public override void ModelPropertyChanged(Element modelElement, string propertyName,
            TransactionItem transactionItem)
        {
            // The base reacts to the property change first, then the channel side.
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);
            ChannelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName,
                transactionItem);
        }
        
        /// <summary>
        /// Sets the corresponding properties on the model.
        /// </summary>
        /// <param name="identifier">The Name of the PropertySymbol.</param>
        /// <param name="value">The value we are going to set.</param>
        protected override void SetProperty(PropertySymbol identifier, object value)
        {
            // The base setter runs only when the channel implementation did not handle the
            // property.
            if (!ChannelControlViewModelImplementation.SetProperty(identifier, value))
            {
                base.SetProperty(identifier, value);
            }
        }

        /// <inheritdoc/>
        public override void Placed(PlacementReleaseEventArgs args)
        {
            // The base placement completes before the channel side handles the placement.
            base.Placed(args);
            ChannelControlViewModelImplementation.Placed(args);
        }

        /// <inheritdoc/>
        public override IEnumerable<Adorner> GetHardSelectAdorners()
        {
            // The channel implementation builds on the base adorners instead of replacing them.
            return ChannelControlViewModelImplementation.GetHardSelectAdorners(base.GetHardSelectAdorners());
        }

        /// <inheritdoc/>
        public override IEnumerable<Adorner> GetSoftSelectAdorners()
        {
            return ChannelControlViewModelImplementation.GetSoftSelectAdorners(base.GetSoftSelectAdorners());
        }

        /// <summary>
        /// Returns the soft select rectangle.
        /// </summary>
        public SMRect SoftSelectionRectangle => ChannelControlViewModelImplementation.SoftSelectionRectangle;

        /// <summary>
        /// This value is true if we're highlighted, or if the (SoftSelected && Default Value is bad),
        /// false otherwise.
        /// </summary>
        public bool ShowHighlightRect => ChannelControlViewModelImplementation.ShowHighlightRect;

        /// <summary>
        /// Returns drag over adorners for the provided models.
        /// </summary>
        public IEnumerable<Adorner> GetDragOverAdorners(IEnumerable<ReparentingInformation> infos) =>
            ChannelControlViewModelImplementation.GetDragOverAdorners(infos);

        /// <summary>
        /// Return bounds change adorner information for the provided models.
        /// </summary>
        public IEnumerable<Adorner> GetBoundsChangeAdorners(IEnumerable<ReparentingInformation> infos) =>
            ChannelControlViewModelImplementation.GetBoundsChangeAdorners(infos);

        /// <summary>
        /// Returns the reparenting style of this view model.
        /// </summary>
        public ReparentingStyle ReparentingStyle => ChannelControlViewModelImplementation.ReparentingStyle;

        /// <summary>
        /// Determines if this view model can add children info.
        /// </summary>
        public bool CanAddChildren(IEnumerable<ReparentingInformation> infos) =>
            ChannelControlViewModelImplementation.CanAddChildren(infos);

        /// <summary>
        /// Determines if this view model can remove children info.
        /// </summary>
        public bool CanRemoveChildren(IEnumerable<ReparentingInformation> infos) =>
            ChannelControlViewModelImplementation.CanRemoveChildren(infos);

        /// <summary>
        /// Adds the given models to the tree visually, if possible.  If not, throws an exception.
        /// </summary>
        public void AddChildren(IEnumerable<ReparentingInformation> infos) =>
            ChannelControlViewModelImplementation.AddChildren(infos);

        /// <summary>
        /// Removes the given models from the tree visually, if possible.  If not, throws an exception.
        /// </summary>
        public void RemoveChildren(IEnumerable<ReparentingInformation> infos) =>
            ChannelControlViewModelImplementation.RemoveChildren(infos);

        /// <summary>
        /// Updates the positions of children to reflect where they would appear once the transaction is
        /// committed.
        /// </summary>
        public void UpdatePositions(IEnumerable<ReparentingInformation> infos) =>
            ChannelControlViewModelImplementation.UpdatePositions(infos);

        /// <summary>
        /// Called when a placement finishes.
        /// </summary>
        public void FinishPlacement(IEnumerable<ReparentingInformation> infos) =>
            ChannelControlViewModelImplementation.FinishPlacement(infos);

        /// <summary>
        /// Returns the position offset to paste a control at.
        /// </summary>
        public SMPoint PastePositionOffset => ChannelControlViewModelImplementation.PastePositionOffset;
    }
}
