/*
 * Connects an LVSelector-based channel control to its channel. Values the user picks are
 * range-checked against the channel node's expected limits before they are written to the channel.
 * Incoming channel values are converted to the channel's representation type before being shown.
 * The ring's items are rebuilt when the system configuration changes. The constructor subscribes
 * to the active system reflector's batched change event, and OnCreateView hooks the selector's
 * ValueChanged event. Out-of-range messages are cleared and reported later through
 * Host.BeginInvoke at error-reporting priority, so they can land after the channel value has been
 * written.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.DataTypes;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.CommonModel;
using System.Collections.Generic;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// The view model implementation used for channel controls that are instances of <see cref="LVSelector"/> and/or <see cref="XControlModel"/>.
    /// </summary>
    /// <typeparam name="TOwner">
    /// The type of the owner of this view model implementation.
    /// </typeparam>
    public class SelectorChannelControlViewModelImplementation<TOwner> : ChannelControlViewModelImplementation<TOwner>
        where TOwner : ChannelRingSelectorViewModel, IChannelControlViewModel
    {
        #region Fields

        /// <summary>
        /// Kept with its TOwner type so BatchedSystemConfigurationChanged can test whether its
        /// Model is a ChannelRingSelectorModel.
        /// </summary>
        private readonly TOwner _viewModel;
        /// <summary>
        /// Captured from the owner at construction. It is used to reach the active system reflector
        /// when validating values and to queue the items refresh.
        /// </summary>
        private readonly Composition.ICompositionHost _host;
        /// <summary>
        /// Category shared by every clear and report call in this class, so the clear calls remove
        /// only the out-of-range message this class reports.
        /// </summary>
        private const string OutOfRangeErrorCategory = "SelectorOutOfRangeCategory";
        #endregion


        #region Construction

        /// <summary>
        /// Constructs a new instance of the SelectorChannelControlViewModelImplementation class.
        /// </summary>
        /// <param name="viewModel">
        /// The owner of this view model implementation.
        /// </param>
        public SelectorChannelControlViewModelImplementation(TOwner viewModel)
            : base(viewModel)
        {
            _viewModel = viewModel;
            _host = viewModel.Host;
            // The weak subscription means the reflector's event does not hold this implementation
            // alive.
            WeakEventManager<ISystemReflector, NodesChangedBatchedEventArgs>.AddHandler(
                SystemReflectionExtensions.ActiveSystemReflector(_viewModel.Model.Host),
                "BatchedSystemConfigurationChanged",
                BatchedSystemConfigurationChanged);
        }
        #endregion

        #region ChannelControlViewModelImplementation Overrides

        /// <inheritdoc />
        public override void OnCreateView(object view, object channelValue)
        {
            base.OnCreateView(view, channelValue);
            // The cast throws InvalidCastException if the created view is not an LVSelector.
            var control = (LVSelector)view;

            control.ValueChanged += SelectorValueChanged;
        }

        private void SelectorValueChanged(object sender, ValueChangedEventArgs<object> args)
        {
            // Validate the incoming value to make sure it doesn't exceed the expected value
            var channelControlModel = ChannelUtilities.GetChannelControlModel(Model);
            // Set to false when the selector reports the value the channel already holds, so that
            // value is not written back.
            var updateModel = !channelControlModel.ChannelValue.Equals(args.NewValue);
            var validValue = true;

            var node = SystemReflectionExtensions.ActiveSystemReflector(_host).GetNode(channelControlModel.Channel);
            // Only double values are checked, and only when the reflector knows the channel. Other
            // types and unknown channels pass. Example: with a minimum of 0, a maximum of 10 and a
            // new value of 12.5, validValue becomes false and the channel keeps its old value.
            if (args.NewValue is double newValue && node != null)
            {
                // Prevent  out of range of expected min or max values.
                if (node.TryGetCapability(out IExpectedMinimumCapability minimum) && newValue < minimum.Value)
                    validValue = false;
                if (node.TryGetCapability(out IExpectedMaximumCapability maximum) && newValue > maximum.Value)
                    validValue = false;
            }

            if (validValue)
            {
                // Any earlier out-of-range message is cleared later on the host, while the channel
                // value below is written straight away.
                Model.Host.BeginInvoke(PriorityGroups.ErrorReportingPriority, () =>
                {
                    // Valid value so clear the out of range error
                    var messageScope = Model.MessageScope;
                    // With no message scope there is nothing to clear.
                    if (messageScope == null)
                        return;
                    messageScope.AllMessages.ClearMessageByCategoryAndReportingElement(OutOfRangeErrorCategory, Model);
                }, "SelectorValueChanged");
                if (updateModel)
                {
                    channelControlModel.SetChannelValue(args.NewValue);
                }
            }
            else
            {
                // Invalid path: the channel is not updated. The queued action drops any existing
                // out-of-range message before reporting a new one.
                Model.Host.BeginInvoke(PriorityGroups.ErrorReportingPriority, () =>
                {
                    var messageScope = Model.MessageScope;
                    if (messageScope != null)
                    {
                        messageScope.AllMessages.ClearMessageByCategoryAndReportingElement(OutOfRangeErrorCategory, Model);
                    }
                    Model.ReportError(OutOfRangeErrorCategory, null, MessageDescriptor.Empty, LocalizedStrings.ChannelValueOutOfRange);
                }, "SelectorValueChanged");
            }
        }

        /// <inheritdoc />
        public override void UpdateViewValue(object view, object newValue)
        {
            // The channel's representation NIType is mapped to a runtime type, so every value
            // shown matches it.
            var channelControlValueType = PFTypes.NITypeToRuntimeType(this.ChannelControlModel.ChannelRepresentationType);

            object sanitizedValue = null;
            // Convert.ChangeType rounds when it narrows, so 2.6 shown on an Int32 channel becomes
            // 3.
            if (newValue != null)
                sanitizedValue = Convert.ChangeType(
                    newValue,
                    channelControlValueType,
                    CultureInfo.InvariantCulture);

            // A null incoming value is shown as zero of the channel's type, for example (int)0 for
            // an Int32 channel.
            if (sanitizedValue == null)
                sanitizedValue = Convert.ChangeType(0,
                    channelControlValueType,
                    CultureInfo.InvariantCulture);

            OwningViewModel.SetViewValue(sanitizedValue);
        }

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);

            using (context.AddConfigurationPaneContent())
            {
                using (context.AddGroup(ConfigurationPaneCommands.ItemsGroupCommand))
                {
                    // Adds the option to fill the ring's items from channel data.
                    context.Add(RingCommands.PopulateRingWithChannelDataCommand, CheckBoxFactory.ForConfigurationPane);
                    // Can not have undefined values if the directionality is ReadOnly
                    if (OwningViewModel.Model.GetDirection() == Directionality.ReadOnly)
                        context.Remove(LVSelectorCommands.AllowUndefinedValuesCommand);
                }
            }
        }

        /// <inheritdoc />
        public override bool SetProperty(PropertySymbol identifier, object value)
        {
            // InteractionMode is written straight to the proxied LVSelector and reported as
            // handled. The base class never sees it, and the value must be a
            // SelectorInteractionModes.
            if (identifier.Name == "InteractionMode")
            {
                var selector = (LVSelector)OwningViewModel.ProxiedElement;
                selector.InteractionMode = (SelectorInteractionModes)value;
                return true;
            }

            return base.SetProperty(identifier, value);
        }
        #endregion

        private void BatchedSystemConfigurationChanged(object sender, NodesChangedBatchedEventArgs e)
        {
            // Any other model type, or a null owner, ignores the configuration change.
            if (!(_viewModel?.Model is ChannelRingSelectorModel model))
                return;

            _host?.BeginInvoke(PriorityGroups.SingleScreenUpdatePriority, () =>
            {
                // Checked inside the queued action because the model may have left the tree
                // between the event and this action running.
                if (!model.Rooted)
                    return;

                // The items update runs in a DataOnly transaction. If UpdateItemsWithChannelData
                // throws, the using block disposes the transaction without committing it.
                using (var transaction = model.TransactionManager.BeginTransaction(
                    "Update items list",
                    TransactionPurpose.DataOnly))
                {
                    model.UpdateItemsWithChannelData(
                        ChannelUtilities.GetChannelControlModel(model).Channel,
                        _host);
                    transaction.Commit();
                }
            }, "BatchedSystemConfigurationChanged");
        }
    }
}
