using System;
using System.Windows;
using System.Windows.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Base ViewModel for Boolean Buttons that have an action when they are pressed.
    /// </summary>
    public class ActionBooleanBaseButtonViewModel : BooleanButtonViewModel, ICreateChildViewModels
    {
        /// <summary>
        /// Gets the ViewModel containing the implementation of <see cref="IBooleanActionControlViewModelImplementation{TBoolean}"/>.
        /// </summary>
        public virtual IBooleanActionControlViewModelImplementation<ActionBooleanBaseButtonViewModel> ActionControlViewModelImplementation => null;

        /// <summary>
        /// Initializes an instance of the <see cref="ActionBooleanBaseButtonViewModel"/> class.
        /// </summary>
        /// <param name="model"> The model element for this view model. </param>
        public ActionBooleanBaseButtonViewModel(ActionBooleanBaseButtonModel model) : base(model) { }

        /// <inheritdoc/>
        protected override void BooleanButtonOnValueChanged(object sender, RoutedPropertyChangedEventArgs<bool> args)
        {
            BooleanButtonValueChange(args);
        }

        /// <summary>
        /// Invokes the action when the button is released (release click mode) or pressed (press click mode).
        /// </summary>
        /// <param name="args"> eventArg from ValueChangedEvent of viewModel's ProxiedElement. </param>
        public virtual void BooleanButtonValueChange(RoutedPropertyChangedEventArgs<bool> args)
        {
            // In Release mode the action fires on the transition to false, in Press mode on the
            // transition to true; each change fires at most once. Any other click mode throws. The
            // base property returns null, so derived classes must override
            // ActionControlViewModelImplementation or every member here fails.
            if (ActionControlViewModelImplementation.ClickMode.Equals(ClickMode.Release))
            {
                if (!args.NewValue)
                {
                    ActionControlViewModelImplementation.OnPressed();
                }
            }
            else if (ActionControlViewModelImplementation.ClickMode.Equals(ClickMode.Press))
            {
                if (args.NewValue)
                {
                    ActionControlViewModelImplementation.OnPressed();
                }
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <inheritdoc/>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);
            ActionControlViewModelImplementation.CreateCommandContent(context);
        }

        /// <inheritdoc />
        protected override void SetProperty(PropertySymbol identifier, object value)
        {
            // The action implementation gets the first chance at the property; only symbols it
            // does not handle reach the base.
            if (!ActionControlViewModelImplementation.SetProperty(identifier, value))
            {
                base.SetProperty(identifier, value);
            }
        }

        /// <inheritdoc />
        public override bool ModelDetached(Element modelElement)
        {
            // The implementation detaches before the base runs its own detach.
            ActionControlViewModelImplementation.ModelDetached(modelElement);
            return base.ModelDetached(modelElement);
        }

        /// <inheritdoc/>
        public IElementViewModel FindOrCreateChildViewModelForElement(Element modelElement)
        {
            return FindOrCreateChildViewModel(modelElement);
        }
    }
}
