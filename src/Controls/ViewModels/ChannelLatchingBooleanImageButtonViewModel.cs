using NationalInstruments.Controls;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Tools;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// View Model of ChannelLatchingBooleanImageButton.
    /// </summary>
    public class ChannelLatchingBooleanImageButtonViewModel : ChannelBooleanImageButtonViewModel, IReadOnlySelectable
    {
        /// <summary>
        /// Instantiates a new instance of ChannelLatchingBooleanImageButtonViewModel.
        /// </summary>
        /// <param name="model">The model.</param>
        public ChannelLatchingBooleanImageButtonViewModel(ChannelBooleanImageButtonModel model)
            : base(model)
        {
            // This replaces the implementation assigned by the base constructor with the latching
            // variant. LatchingChannelControlViewModelImplementation casts to this type, so
            // assigning any other type later makes that cast throw InvalidCastException.
            ChannelControlViewModelImplementation = new BooleanRangeChannelControlViewModelImplementation<ChannelBooleanImageButtonViewModel>(this);
        }

        private BooleanRangeChannelControlViewModelImplementation<ChannelBooleanImageButtonViewModel> LatchingChannelControlViewModelImplementation
            => (BooleanRangeChannelControlViewModelImplementation<ChannelBooleanImageButtonViewModel>)ChannelControlViewModelImplementation;
        
        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            // The base content goes first, then the latch checkbox is appended to the behaviour
            // group. The LED view model does this in the opposite order.
            base.CreateCommandContent(context);

            using (context.AddConfigurationPaneContent())
            {
                using (context.AddGroup(ConfigurationPaneCommands.BehaviorGroupCommand))
                {
                    context.Add(BooleanCommands.ToggleLatchCommand, new CheckBoxFactory());
                }
            }
        }

        /// <summary>
        /// Called to set the whether or not this element has been selected.
        /// </summary>
        /// <param name="selectMode">Describes the select mode (via mouse click) triggering item selection.</param>
        public void ReadOnlySelect(DesignerSelectionMode selectMode)
        {
            if (selectMode == DesignerSelectionMode.HardSelect)
            {
                // Only a hard select clears the latch. Soft selection, such as mouse-over, leaves
                // the latched state as it is.
                LatchingChannelControlViewModelImplementation.ClearLatch();
            }
        }

        /// <summary>
        /// Called to clear soft and hard selections.
        /// </summary>
        public void ReadOnlyDeselect()
        {
            Deselect(false, true);
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        /// <remarks>
        /// This distance without the Rug selection will be 0.
        /// </remarks>
        public int VerticalSelectionDistance => 0;

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        /// <remarks>
        /// This distance without the Rug selection will be 0.
        /// </remarks>
        public int HorizontalSelectionDistance => 0;
    }
}
