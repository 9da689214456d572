namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    using System.Linq;
    using Controls;
    using Design;
    using DynamicProperties;
    using Models;
    using NationalInstruments.Controls.Design;
    using NationalInstruments.Core;
    using NationalInstruments.SourceModel;

    /// <summary>
    /// Represents the BooleanRangeChannelViewModel that is specific to update the UI from underlying model
    /// </summary>
    /// <typeparam name="TOwner">The view model type that is using this implementation</typeparam>
    public class BooleanRangeChannelControlViewModelImplementation<TOwner>
        : BooleanChannelControlViewModelImplementation<TOwner>
        where TOwner : BooleanControlViewModel, IChannelControlViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanRangeChannelControlViewModelImplementation{TOwner}" /> class.
        /// </summary>
        /// <param name="viewModel">the view model</param>
        public BooleanRangeChannelControlViewModelImplementation(TOwner viewModel)
            : base(viewModel)
        {
            // The handler is registered in the constructor, so latching follows channel values for
            // the life of this object.
            ChannelControlModel.RegisterChannelValueChangedEventHandler(
                SetLatchWhenChannelValueIsTrue);
        }

        /// <inheritdoc />
        public IBooleanRangeBehavior BooleanRangeBehavior => Model.QueryService<IBooleanRangeBehavior>().First();

        /// <inheritdoc />
        public void ClearLatch()
        {
            // The change is made in a top-level transaction that is discarded, so clearing the
            // latch does not stay in undo history.
            OwningViewModel.TransactionManager.TransactTopLevelAndDiscard(
                Resources.LocalizedStrings.LatchViewModel_ClearLatchLabel,
                () => BooleanRangeBehavior.IsLatched = false);
        }

        private void SetLatchWhenChannelValueIsTrue(object sender, ChannelValueChangedEventArgs e)
        {
            // The cast assumes the channel value is a bool; any other value throws.
            var newValueBool = (bool)e.ChannelValue;
            var channelControlModel = BooleanRangeBehavior;
            // Only a true value on a latchable, unlatched control sets the latch. False values
            // never clear it; only ClearLatch does.
            if (channelControlModel.CanLatch && !channelControlModel.IsLatched && newValueBool)
            {
                OwningViewModel.TransactionManager.TransactTopLevelAndDiscard(
                    Resources.LocalizedStrings.LatchViewModel_ChangeChannelLatchStateLabel,
                    () => channelControlModel.IsLatched = true);
            }
        }
    }
}
