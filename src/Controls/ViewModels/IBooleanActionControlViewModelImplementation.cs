using System.Windows.Controls;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// The view model behaviour of a button that runs an action, which the button's view model
    /// delegates to.
    /// </summary>
    /// <typeparam name="TOwner">The type of the view model that owns the implementation.</typeparam>
    public interface IBooleanActionControlViewModelImplementation<TOwner>
        where TOwner : VisualViewModel
    {
        /// <summary>
        /// Gets whether the action runs when the button is pressed or when it is released.
        /// </summary>
        ClickMode ClickMode { get; }

        /// <summary>
        /// Runs the action of the button.
        /// </summary>
        void OnPressed();

        /// <summary>
        /// Adds the action's configuration content to the configuration pane.
        /// </summary>
        /// <param name="context">The context the content is added to.</param>
        void CreateCommandContent(ICommandPresentationContext context);

        /// <summary>
        /// Handles a property the view model is asked to apply to its view.
        /// </summary>
        /// <returns>True when the property was handled and the owner must not apply it.</returns>
        bool SetProperty(PropertySymbol identifier, object value);

        /// <summary>
        /// Called when the model of the owner is detached.
        /// </summary>
        bool ModelDetached(Element modelElement);
    }
}
