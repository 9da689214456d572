/*
 * Channel behaviour shared by check-box view models. It limits channel mapping to Double and
 * Boolean types, hooks the view's toggle events and pushes channel values into the view. User
 * input flows from the ToggleButton events through OnValueChanged to SetChannelValue on the model.
 * Channel updates flow the other way through UpdateViewValue, which leaves the view alone when it
 * already shows the value. It also removes the default-value command from the configuration pane.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls.Primitives;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Controls.Models;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Implementation shared by ViewModels using the CheckBoxChannelControlModelImplementation.
    /// </summary>
    /// <typeparam name="TOwner">The check box view model that owns this implementation.</typeparam>
    public class CheckBoxChannelControlViewModelImplementation<TOwner> : ChannelControlViewModelImplementation<TOwner>
        where TOwner : LVCheckBoxViewModel, IChannelControlViewModel
    {
        /// <inheritdoc/>
        internal override IReadOnlyList<NIType> AllowedMappingDataTypes =>
            new ReadOnlyCollection<NIType>(new List<NIType> {NITypes.Double, NITypes.Boolean});

        /// <inheritdoc/>
        public CheckBoxChannelControlViewModelImplementation(TOwner viewModel) : base(viewModel)
        {
        }

        #region Shared Runtime View Implementation

        /// <summary>
        /// The View as a LVCheckBox.
        /// </summary>
        protected LVCheckBox View => ((LVCheckBox)base.View);

        /// <inheritdoc/>
        public override void OnCreateView(object view, object channelValue)
        {
            base.OnCreateView(view, channelValue);
            // The LVCheckBox cast throws InvalidCastException for any other view type. Treating
            // the check box as a ToggleButton gives access to its Checked, Unchecked and
            // Indeterminate events.
            var toggleButton = (ToggleButton)(LVCheckBox)view;
            toggleButton.Checked += ToggleButtonOnValueChanged;
            toggleButton.Unchecked += ToggleButtonOnValueChanged;
            toggleButton.Indeterminate += ToggleButtonOnValueChanged;
        }

        private void ToggleButtonOnValueChanged(object sender, RoutedEventArgs e)
        {
            // The indeterminate state becomes false through GetValueOrDefault, so the channel only
            // ever receives true or false.
            var newValue = (View as ToggleButton).IsChecked.GetValueOrDefault();
            OnValueChanged(newValue);
        }

        /// <inheritdoc/>
        public override void UpdateViewValue(object view, object newValue)
        {
            var checkBox = (LVCheckBox)view;
            // A double channel value converts to true for any nonzero number and false for zero:
            // 0.5 gives true and 0.0 gives false.
            var newBool = Convert.ToBoolean(newValue, CultureInfo.CurrentCulture);
            // Value is set only when it differs, so the view is left untouched when it already
            // matches the channel.
            if (checkBox != null && checkBox.Value != newBool)
            {
                checkBox.Value = newBool;
            }
        }

        /// <inheritdoc/>
        public void OnValueChanged(object newValue)
        {
            // newValue must be a boxed bool because the comparison below unboxes it. The callers
            // shown here pass the result of GetValueOrDefault.
            var model = ChannelControlModel;
            // The channel value is converted to bool, so a double is nonzero for true. A null
            // channel value is always written. The comparison keeps redundant writes out of the model.
            if (model.ChannelValue == null || (bool)newValue != Convert.ToBoolean(model.ChannelValue, CultureInfo.CurrentCulture))
            {
                model.SetChannelValue(newValue);
            }
        }

        #endregion Shared Runtime View Implementation
        
        /// <inheritdoc/>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);
            
            using(context.AddConfigurationPaneContent())
            {
                // Removal happens inside the configuration pane scope, after the base has added
                // its commands, so the inherited default-value command does not appear there.
                context.Remove(BooleanControlCommands.DefaultValueCommandInstance);
            }
        }
    }
}
