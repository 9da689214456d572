/*
 * Gives the Boolean action button view model its shared action behavior by creating a
 * BooleanActionControlViewModelImplementation bound to itself and exposing it through the
 * overridden ActionControlViewModelImplementation property.
 */
using NationalInstruments.Hmi.Core.Controls.Models;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    public class ActionBooleanButtonViewModel : ActionBooleanBaseButtonViewModel
    {
        private readonly BooleanActionControlViewModelImplementation<ActionBooleanBaseButtonViewModel>
            _actionControlViewModelImplementation;

        public override IBooleanActionControlViewModelImplementation<ActionBooleanBaseButtonViewModel>
            ActionControlViewModelImplementation =>
            _actionControlViewModelImplementation;

        public ActionBooleanButtonViewModel(ActionBooleanBaseButtonModel model) : base(model)
        {
            // Passing this lets the implementation read the label and action data from this view
            // model's model.
            _actionControlViewModelImplementation =
                new BooleanActionControlViewModelImplementation<ActionBooleanBaseButtonViewModel>(this);
        }
    }
}
