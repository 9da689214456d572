using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using NationalInstruments.Controls.Design;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Controls;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.DataTypes;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Base view model class for boolean controls implementing <see cref="IChannelControlViewModel"/>.
    /// This should not be used directly. Use BooleanButtonViewModel, BooleanSwitchViewModel, and
    /// BooleanLEDViewModel instead.
    /// </summary>
    /// <typeparam name="TOwner">The Visual view model with a BooleanControlModel.</typeparam>
    public class BooleanChannelControlViewModelImplementation<TOwner> : ChannelControlViewModelImplementation<TOwner>
        where TOwner : BooleanControlViewModel, IChannelControlViewModel
    {
        // True, false, and all mappable types from numeric
        internal override IReadOnlyList<NIType> AllowedMappingDataTypes =>
            new ReadOnlyCollection<NIType>(new List<NIType>
                {NITypes.Double, NITypes.Boolean});

        /// <summary>
        /// Constructor for the class.
        /// </summary>
        /// <param name="viewModel"></param>
        public BooleanChannelControlViewModelImplementation(TOwner viewModel) : base(viewModel)
        {
        }

        /// <inheritdoc/>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            // The base adds the shared channel commands first; the default value entry is removed
            // afterwards, so the order must stay, or the removal would run before the entry
            // exists.
            base.CreateCommandContent(context);

            // Remove Default Value
            using (context.AddConfigurationPaneContent())
            {
                // The removal happens inside the configuration pane scope because that is the pane
                // the entry sits in.
                context.Remove(BooleanControlCommands.DefaultValueCommandInstance);
            }
        }

        /// <inheritdoc/>
        public override void UpdateViewValue(object view, object newValue)
        {
            // The direct cast throws for any view that is not a BooleanButton, so the null check
            // below only covers a null view.
            BooleanButton visualElem = (BooleanButton) view;
            // Convert.ToBoolean maps a null value to false and any nonzero number to true, so a
            // Double of 0.5 shows as on.
            var convertedValue = Convert.ToBoolean(newValue, CultureInfo.CurrentCulture);
            // Writing only on a real change keeps the control from raising its value changed
            // event, which would otherwise push the same value straight back to the channel.
            if (visualElem != null && visualElem.Value != convertedValue)
            {
                visualElem.Value = convertedValue;
            }
        }

        /// <summary>
        /// OnValueChange will try to write the new value specified. It also sets the value
        /// on the ModelChannel.
        /// </summary>
        /// <param name="newValue">The new value to write.</param>
        public virtual void OnValueChanged(object newValue)
        {
            // Both sides are converted to bool, so a channel holding a Double or null is compared
            // as well. The guard stops an incoming value that was just shown
            // from being written again.
            if (Convert.ToBoolean(ChannelControlModel.ChannelValue, CultureInfo.CurrentCulture) != Convert.ToBoolean(newValue, CultureInfo.CurrentCulture))
            {
                ChannelControlModel.SetChannelValue(newValue);
            }
        }

        /// <summary>
        /// Sets the corresponding properties on the model.
        /// </summary>
        /// <param name="identifier"> The property to set.</param>
        /// <param name="value"> The value to set.</param>
        /// <returns>Returns true if the identifier handled the property change, false otherwise.</returns>
        public override bool SetProperty(DynamicProperties.PropertySymbol identifier, object value)
        {
            // Base handling wins; the IsReadOnly case below is reached only when the base declined
            // the property.
            bool handled = base.SetProperty(identifier, value);
            
            if (!handled)
            {
                BooleanButton booleanButton = (BooleanButton)OwningViewModel.ProxiedElement;
                switch (identifier.Name)
                {
                    // IsReadOnly goes straight to the proxied button, yet handled stays false, so
                    // the caller also passes it to its own base.
                    case "IsReadOnly":
                        booleanButton.IsReadOnly = (bool)value;
                        break;
                    default:
                        // This second base call repeats the one above, which already returned
                        // false for this property.
                        base.SetProperty(identifier, value);
                        break;
                }
            }
            
            return handled;
        }
    }
}
