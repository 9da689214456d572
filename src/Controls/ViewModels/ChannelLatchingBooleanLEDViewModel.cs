using NationalInstruments.Controls;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Tools;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// View Model of ChannelLatchingBooleanLED.
    /// </summary>
    public class ChannelLatchingBooleanLEDViewModel : ChannelBooleanLEDViewModel, IReadOnlySelectable
    {
        /// <summary>
        /// Instantiates a new instance of ChannelLatchingBooleanLEDViewModel.
        /// </summary>
        /// <param name="model">The model.</param>
        public ChannelLatchingBooleanLEDViewModel(BooleanLEDModel model)
            : base(model)
        {
            // This overrides the implementation set by the base constructor with the latching
            // variant. The direct cast in LatchingChannelControlViewModelImplementation relies on
            // this exact type and throws InvalidCastException for any other.
            ChannelControlViewModelImplementation = new BooleanRangeChannelControlViewModelImplementation<ChannelBooleanLEDViewModel>(this);
        }

        private BooleanRangeChannelControlViewModelImplementation<ChannelBooleanLEDViewModel> LatchingChannelControlViewModelImplementation
            => (BooleanRangeChannelControlViewModelImplementation<ChannelBooleanLEDViewModel>)ChannelControlViewModelImplementation;

        /// <summary>
        /// Adds commands to the command presentation context that will be part of the view's context menus.
        /// </summary>
        /// <param name="context">The command presentation context to which this view adds content.</param>
        /// <seealso cref="ElementViewModel.CreateCommandContent(ICommandPresentationContext)"/>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            // The latch checkbox is added before the base content here, whereas the image button
            // view model adds it after. Keep this in mind if both should list their commands the
            // same way.
            using (context.AddConfigurationPaneContent())
            {
                using (context.AddGroup(ConfigurationPaneCommands.BehaviorGroupCommand))
                {
                    context.Add(BooleanCommands.ToggleLatchCommand, new CheckBoxFactory());
                }
            }

            base.CreateCommandContent(context);
        }

        /// <summary>
        /// Called to set the whether or not this element has been selected.
        /// </summary>
        /// <param name="selectMode">Describes the select mode (via mouse click) triggering item selection.</param>
        public void ReadOnlySelect(DesignerSelectionMode selectMode)
        {
            if (selectMode == DesignerSelectionMode.HardSelect)
            {
                // Only a hard select clears the latch. A soft selection leaves the latched state
                // unchanged.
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
