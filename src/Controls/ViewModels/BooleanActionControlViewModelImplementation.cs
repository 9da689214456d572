using System;
using System.Windows.Controls;
using NationalInstruments.Design;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// ViewModel implementation for the button action controls in HMI.
    /// </summary>
    /// <typeparam name="TOwner">The type of the owning viewmodel.</typeparam>
    public class BooleanActionControlViewModelImplementation<TOwner> : ActionControlViewModelImplementation<TOwner>,
        IBooleanActionControlViewModelImplementation<TOwner>
        where TOwner : VisualViewModel
    {
        /// <summary>
        /// Constructor for the BooleanActionControlViewModelImplementation class.
        /// </summary>
        /// <param name="viewModel">View model for Boolean action control.</param>
        public BooleanActionControlViewModelImplementation(TOwner viewModel) : base(viewModel)
        {
        }

        /// <summary>
        /// Executes the action on button press.
        /// </summary>
        public void OnPressed()
        {
            // The press only triggers the model's action; it writes no channel value, so nothing
            // here echoes back into a channel.
            ActionControlModel.RunAction();
        }
        
        /// <summary>
        /// Gets the ClickMode for the action control.
        /// </summary>
        public ClickMode ClickMode => ActionControlModel.ActionClickMode;
    }
}
