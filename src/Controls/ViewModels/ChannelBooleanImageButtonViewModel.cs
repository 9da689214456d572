/*
 * A channel-bound boolean image button view model that keeps the base image button's behavior and
 * adds channel behavior by delegating to a BooleanChannelControlViewModelImplementation created in
 * the constructor. View creation routes the button's value changes to that implementation. Model
 * property changes, detach, placement and property sets call both the base class and the
 * implementation. The configuration pane gets a behavior group with range rules and bound inputs,
 * then the base content, then the implementation's content. The adorner members hand the base
 * adorners to the implementation to extend, and the reparenting and soft-selection members forward
 * to the implementation alone.
 */
using NationalInstruments.Controls;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.SourceModel;
using System.Collections.Generic;
using System.Windows.Documents;
using NITypes = NationalInstruments.DataTypes.NITypes;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    public class ChannelBooleanImageButtonViewModel :
        NationalInstruments.Controls.Design.BooleanImageButtonBaseViewModel,
        IChannelControlViewModel
    {
        /// <summary>
        /// Holds the shared channel logic. Every override and forwarding member below dereferences
        /// it, so it must be set before any of them runs. The protected setter lets a subclass
        /// replace it.
        /// </summary>
        protected BooleanChannelControlViewModelImplementation<ChannelBooleanImageButtonViewModel> ChannelControlViewModelImplementation { get; set; }


        public ChannelBooleanImageButtonViewModel(ChannelBooleanImageButtonModel model)
            : base(model)
        {
            // Passes this so the implementation can call back into this view model. The assignment
            // runs only after the base constructor has finished.
            ChannelControlViewModelImplementation = new BooleanChannelControlViewModelImplementation<ChannelBooleanImageButtonViewModel>(this);
        }

        public override PlatformVisual CreateView(PlatformVisual parent)
        {
            // The base view is built first so that ProxiedElement exists. The cast assumes it is a
            // BooleanButton and throws InvalidCastException otherwise.
            PlatformVisual result = base.CreateView(parent);
            var control = (BooleanButton)ProxiedElement;
            RegisterValueChangeFromView(control);
            // Forces the button to be editable, so the user can toggle the value in the view.
            control.IsReadOnly = false;

            return result;
        }

        /// <summary>
        /// The new value goes only to the channel implementation. The base handler is not called,
        /// so the base value-change handling is replaced rather than extended.
        /// </summary>
        protected override void BooleanButtonOnValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<bool> args)
        {
            ChannelControlViewModelImplementation.OnValueChanged(args.NewValue);
        }

        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            // Builds a Behavior group in the configuration pane. It holds a combo box that chooses
            // how the boolean is derived from a numeric value, followed by the bound inputs.
            using (context.AddConfigurationPaneContent())
            {
                using (context.AddGroup(ConfigurationPaneCommands.BehaviorGroupCommand))
                {
                    using (context.AddGroup(BooleanCommands.BooleanRangeBehaviorCommand, ComboBoxLayoutFactory.ForConfigurationPane))
                    {
                        context.Add(BooleanCommands.TrueInsideBounds);
                        context.Add(BooleanCommands.TrueOutsideBounds);
                        context.Add(BooleanCommands.TrueEqualTo);
                        context.Add(BooleanCommands.TrueNotEqualTo);
                    }

                    // The bounds are edited as doubles. Lower and upper bounds serve the inside
                    // and outside rules, and the single bound serves equal and not-equal.
                    context.Add(BooleanCommands.LowerBoundCommand, new NumericTextBoxFactory(NITypes.Double));
                    context.Add(BooleanCommands.UpperBoundCommand, new NumericTextBoxFactory(NITypes.Double));
                    context.Add(BooleanCommands.SingleBoundCommand, new NumericTextBoxFactory(NITypes.Double));

                    // The separator ends this group before the base and channel content are
                    // appended.
                    context.Add(CommandHelpers.SeparatorItem);
                }
            }

            // Order matters here: this behavior group comes first, then the base content, then the
            // implementation's content last.
            base.CreateCommandContent(context);
            ChannelControlViewModelImplementation.CreateCommandContent(context);
        }

        public override bool ModelDetached(Element modelElement)
        {
            // The implementation is notified before the base class. The value returned comes from
            // the base class only.
            ChannelControlViewModelImplementation.ModelDetached(modelElement);
            return base.ModelDetached(modelElement);
        }

        public override void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            // The base class updates first, then the implementation reacts to the same change.
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);
            ChannelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName, transactionItem);
        }

        protected override void SetProperty(PropertySymbol identifier, object value)
        {
            // The implementation gets the first chance at the property. If it returns true, the
            // property is handled and the base class never sees it. If it returns false, for
            // example for an identifier it does not own, base.SetProperty applies it.
            if (!ChannelControlViewModelImplementation.SetProperty(identifier, value))
            {
                base.SetProperty(identifier, value);
            }
        }

        public override void Placed(PlacementReleaseEventArgs args)
        {
            // Base placement runs before the channel implementation's placement logic.
            base.Placed(args);
            ChannelControlViewModelImplementation.Placed(args);
        }

        #region Adorner Provider Methods

        /// <inheritdoc/>
        public override IEnumerable<Adorner> GetHardSelectAdorners()
        {
            // The base adorners are passed in so the implementation can return them together with
            // its own.
            return ChannelControlViewModelImplementation.GetHardSelectAdorners(base.GetHardSelectAdorners());
        }

        /// <inheritdoc/>
        public override IEnumerable<Adorner> GetSoftSelectAdorners()
        {
            return ChannelControlViewModelImplementation.GetSoftSelectAdorners(base.GetSoftSelectAdorners());
        }

        #endregion

        #region IDesignerParent and ICustomizedSoftSelectVM

        /// <inheritdoc />
        public SMRect SoftSelectionRectangle => ChannelControlViewModelImplementation.SoftSelectionRectangle;

        /// <inheritdoc />
        public bool ShowHighlightRect => ChannelControlViewModelImplementation.ShowHighlightRect;

        /// <inheritdoc />
        public IEnumerable<Adorner> GetDragOverAdorners(IEnumerable<ReparentingInformation> infos) => ChannelControlViewModelImplementation.GetDragOverAdorners(infos);

        /// <inheritdoc />
        public IEnumerable<Adorner> GetBoundsChangeAdorners(IEnumerable<ReparentingInformation> infos) => ChannelControlViewModelImplementation.GetBoundsChangeAdorners(infos);

        /// <inheritdoc />
        public ReparentingStyle ReparentingStyle => ChannelControlViewModelImplementation.ReparentingStyle;

        /// <inheritdoc />
        public bool CanAddChildren(IEnumerable<ReparentingInformation> infos) => ChannelControlViewModelImplementation.CanAddChildren(infos);

        /// <inheritdoc />
        public bool CanRemoveChildren(IEnumerable<ReparentingInformation> infos) => ChannelControlViewModelImplementation.CanRemoveChildren(infos);

        /// <inheritdoc />
        public void AddChildren(IEnumerable<ReparentingInformation> infos) => ChannelControlViewModelImplementation.AddChildren(infos);

        /// <inheritdoc />
        public void RemoveChildren(IEnumerable<ReparentingInformation> infos) => ChannelControlViewModelImplementation.RemoveChildren(infos);

        /// <inheritdoc />
        public void UpdatePositions(IEnumerable<ReparentingInformation> infos) => ChannelControlViewModelImplementation.UpdatePositions(infos);

        /// <inheritdoc />
        public void FinishPlacement(IEnumerable<ReparentingInformation> infos) => ChannelControlViewModelImplementation.FinishPlacement(infos);

        /// <inheritdoc />
        public SMPoint PastePositionOffset => ChannelControlViewModelImplementation.PastePositionOffset;

        #endregion
    }
}
