using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

using NationalInstruments.CommonModel;
using NationalInstruments.Composition;
using NationalInstruments.Controls;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.Restricted.DataTypes;
using NationalInstruments.SourceModel;

using Log = NationalInstruments.Core.Log;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// The implementation of the <see cref="IChannelControlModel"/>.
    /// Derived classes should be largely thin wrappers around this class.
    /// </summary>
    public abstract class ChannelControlModelImplementation<TOwner> : IChannelControlModel, IChannelBoundModel, IDataEngineStateChangeObserver
        where TOwner : VisualModel
    {
        /// <summary>
        /// The property symbol for the Channel property.
        /// </summary>
        public static readonly PropertySymbol ChannelSymbol =
            UIModel.ExposePropertySymbol<TOwner>("Channel", string.Empty);

        /// <summary>
        /// The property symbol for the IsLabelBoundToChannel property.
        /// </summary>
        public static readonly PropertySymbol IsLabelBoundToChannelSymbol =
            UIModel.ExposePropertySymbol<TOwner>("IsLabelBoundToChannel", true);

        /// <summary>
        /// The channel representation type.
        /// </summary>
        public abstract NIType ChannelRepresentationType { get; }

        /// <summary>
        /// The c-tor.
        /// </summary>
        protected ChannelControlModelImplementation(TOwner owningModel)
        {
            OwningModel = owningModel;
        }

        #region Configuration Based Software

        /// <summary>
        /// Called when node names have been batched on the system reflector.
        /// </summary>
        private void OnBatchedSystemConfigurationChanged(object sender, NodesChangedBatchedEventArgs e)
        {
            // Only batches that name this control's channel refresh the message, so unrelated node
            // changes cause no UI message work.
            if (!e.NodeNames.Contains(Channel))
            {
                return;
            }

            UpdateConfigurationMessage();
        }

        #endregion

        #region Model Properties

        /// <summary>
        /// Gets or sets the Channel property.  This property states channel
        /// will be used to update the control's data.
        /// </summary>
        public virtual string Channel
        {
            get
            {
                return OwningModel.ImmediateValueOrDefault<string>(ChannelSymbol);
            }

            set
            {
                OwningModel.SetOrReplaceImmediateValue(ChannelSymbol, value);

                // The label follows the channel only while binding is on and a label exists. An
                // empty converted label leaves the existing text unchanged.
                if (IsLabelBoundToChannel && OwningModel.ToPanelControl().Label != null)
                {
                    var label = ChannelUtilities.ConvertChannelToLabel(value);
                    if (!string.IsNullOrEmpty(label))
                    {
                        OwningModel.ToPanelControl().Label.Text = label;
                    }
                }

                // Errors from reading or writing the previous channel no longer apply once the
                // channel changes.
                ClearChannelErrorMessages();
            }
        }
        #endregion

        #region Messaging

        private const string ChannelConfigurationError = "ChannelControlConfigurationError";

        /// <summary>
        /// Reports the configuration message.
        /// </summary>
        private void ReportConfigurationMessage(string message, MessageSeverity severity)
        {
            // The check fails once the host is null or disposed, so no work is posted to a host
            // that has gone away.
            if (ModelStateValid)
            {
                // Clearing and reporting run together on the host's error-reporting priority. Each
                // element then keeps at most one configuration message.
                OwningModel.Host.BeginInvoke(PriorityGroups.ErrorReportingPriority, () =>
                {
                    // Checked again inside the posted work, because the element may have been
                    // unrooted between scheduling and running.
                    if (OwningModel.Rooted)
                    {
                        OwningModel.MessageScope
                            ?.AllMessages
                            .ClearMessageByCategoryAndReportingElement(ChannelConfigurationError, OwningModel);
                        OwningModel.ReportMessage(
                            severity,
                            ChannelConfigurationError,
                            null,
                            MessageDescriptor.Empty,
                            message);
                    }
                }, "ReportConfigurationMessage");
            }
        }

        /// <summary>
        /// Clears the configuration message.
        /// </summary>
        protected void ClearConfigurationMessages()
        {
            ClearMessageByCategory(ChannelConfigurationError);
        }

        /// <summary>
        /// Reports the set channel error message.
        /// </summary>
        protected void ReportSetChannelErrorMessage(string messageType, Exception exception)
        {
            if (exception != null && ModelStateValid)
            {
                // The message is chosen in this order: the host's error-message provider, then the
                // text of a CodedException, then a generic localized message that names the
                // channel. The final fallback makes the message non-null.
                var message = OwningModel.Host?
                                .GetErrorMessageProvider()?
                                .GetMessage(exception)
                                ?? GetCodedExceptionMessage(exception)
                                ?? string.Format(CultureInfo.CurrentCulture, LocalizedStrings.ChannelError, Channel);

                // The previous message of the same type from this element is cleared first, so
                // repeated failures replace each other instead of piling up.
                OwningModel.Host.BeginInvoke(PriorityGroups.ErrorReportingPriority, () =>
                {
                    if (OwningModel.Rooted)
                    {
                        OwningModel.MessageScope
                            ?.AllMessages
                            .ClearMessageByCategoryAndReportingElement(messageType, OwningModel);
                        OwningModel.ReportError(messageType, null, MessageDescriptor.Empty, message);
                    }
                }, "ReportSetChannelErrorMessage");
            }
        }

        private static string GetCodedExceptionMessage(Exception exception)
        {
            // Only CodedException text is used directly. Other exceptions return null so the
            // generic channel message takes over.
            return exception is CodedException ? exception.Message : null;
        }

        /// <summary>
        /// Clears the messages related to getting and setting the channel errors.
        /// </summary>
        protected void ClearChannelErrorMessages()
        {
            ClearMessageByCategory("GetChannelException");
            ClearMessageByCategory("SetChannelException");
        }
        #endregion

        #region Channel Value Conversion

        private (NIType NIType, Type DotNetType) _channelRepresentationTypes;

        // Indicates the current value of the channel.
        private object _channelValue;

        /// <summary>
        /// Indicates the representation type as a .Net type.  The runtime value will be coerced to this
        /// type before given to the Model.
        /// </summary>
        private Type ChannelRepresentationTypeAsDotNetType
        {
            get
            {
                var nType = ChannelRepresentationType;
                // Equals is used rather than a reference check so that an equal NIType returned as
                // a new instance still hits the cache. The default tuple holds a null NIType, so
                // the first read always converts.
                if (!Equals(nType, _channelRepresentationTypes.NIType))
                {
                    var dotNetType = nType.NITypeToRuntimeType();
                    _channelRepresentationTypes = (nType, dotNetType);
                }

                return _channelRepresentationTypes.DotNetType;
            }
        }

        /// <summary>
        /// Gets or sets the ChannelValue property.
        /// </summary>
        public object ChannelValue
        {
            get
            {
                // When no live value has been received, or the last conversion failed, readers get
                // the default value instead of null.
                return _channelValue ?? DefaultChannelValue;
            }
            protected set
            {
                _channelValue = value;
            }
        }
        #endregion

        #region Default Channel Value Conversion

        // Default remembers the Channel value that cannot be calculated at
        // the time of control configuration.
        private object _defaultValue = 0.0;

        /// <summary>
        /// Gets or sets the default channel value.
        /// </summary>
        public virtual object DefaultChannelValue
        {
            get
            {
                return _defaultValue;
            }

            set
            {
                // A value of another runtime type than the current default's is converted; one of
                // the same type is stored as it is. A null value leaves the default unchanged.
                if (!Equals(_defaultValue, value))
                {
                    var currentValueType = _defaultValue;
                    if (value != null &&
                    (currentValueType == null || currentValueType.GetType() != value.GetType()))
                    {
                        // Converts to the channel's representation type, so ChannelValue falls
                        // back to a value of the type the control expects.
                        _defaultValue = DataServices.ConvertData(value, ChannelRepresentationType);
                    }
                    else if (value != null)
                    {
                        _defaultValue = value;
                    }
                }
            }
        }

        /// <summary>
        /// Indicates if the Element should set the Label to the Channel value.
        /// </summary>
        public bool IsLabelBoundToChannel
        {
            get
            {
                return OwningModel.ImmediateValueOrDefault<bool>(IsLabelBoundToChannelSymbol);
            }

            set
            {
                var current = IsLabelBoundToChannel;
                if (current != value)
                {
                    OwningModel.SetOrReplaceImmediateValue(IsLabelBoundToChannelSymbol, value);

                    // Binding is applied at once only when turning it on with a channel set.
                    // Turning it off leaves the current label text.
                    if (value && ChannelUtilities.IsSet(Channel))
                    {
                        // when turning property on, change label to match channel
                        var label = ChannelUtilities.ConvertChannelToLabel(Channel);

                        if (!string.IsNullOrEmpty(label) && OwningModel.ToPanelControl().Label != null)
                        {
                            OwningModel.ToPanelControl().Label.Text = label;
                        }
                    }
                }
            }
        }
        #endregion

        #region Watching Channel Value Changes
        /// <summary>
        ///   Gets our owning model.
        /// </summary>
        protected TOwner OwningModel { get; }

        /// <summary>
        /// This event is raised whenever the ChannelValue property has been changed.
        /// </summary>
        public event EventHandler<ChannelValueChangedEventArgs> ChannelValueChangedEvent;

        /// <summary>
        ///  Invokes the ChannelValueChangedEvent.
        /// </summary>
        protected virtual void OnChannelValueChangedEvent()
        {
            ChannelValueChangedEvent?.Invoke(this, new ChannelValueChangedEventArgs(ChannelValue));
        }
        #endregion

        #region Setting Channel Value
        /// <summary>
        /// Sets the channel value on the model.
        /// </summary>
        /// <param name="newChannelValue">New value for the channel.</param>
        public virtual void SetChannelValue(object newChannelValue)
        {
            // The write is only queued here. The local value updates at once and does not wait for
            // the server's acceptance.
            SetTagValue(newChannelValue);
            _channelValue = newChannelValue;
        }
        #endregion

        #region Update from server

        /// <summary>
        /// Directly querie the server for the current value
        /// </summary>
        public async Task RequestRefreshValueAsync()
        {
            // An unrooted control has no screen to update, so the server is not queried.
            if (!OwningModel.Rooted) return;

            try
            {
                var service = OwningModel.Host.ActiveRunTimeServiceProvider().GetService<ITagService>();

                if (service != null)
                {
                    var value = await service.GetTagValueAsync(Channel);

                    // A null reply leaves the current value untouched instead of clearing it.
                    if (value != null)
                    {
                        OnChannelValueChange(value);
                    }
                }
            }
            catch (Exception e) when (ExceptionHelper.ShouldExceptionBeCaught(e))
            {
                // Channel is set to misbehaving value.
                ReportSetChannelErrorMessage("GetChannelException", e);
            }
        }

        /// <summary>
        /// Sets the value of a tag with the specified channel value.
        /// </summary>
        /// <param name="newChannelValue"></param>
        protected void SetTagValue(object newChannelValue)
        {
            // Writes are dropped when the host is gone, the runtime is not connected, or no
            // channel is set.
            if (CanSetTagValue)
            {
                // Remove a previous action if any.
                var baseScreenModel = BaseScreenModel.GetBaseScreen(OwningModel);

                if (baseScreenModel != null)
                {
                    ClearChannelErrorMessages();

                    // The collator is keyed by this control, so queued writes are collected per
                    // control before reaching the gateway.
                    baseScreenModel
                        .ToGatewayActionCollator
                        .AddAction(this, async () => await SetTagValueCoreAsync(newChannelValue));
                }
            }
        }

        /// <summary>
        /// Channel only has to be non-null here. An empty string still passes this check.
        /// </summary>
        private bool CanSetTagValue => ModelStateValid &&
                                       OwningModel.Host.ActiveRunTimeServiceProvider().Status ==
                                       RunTimeProviderStatus.Connected &&
                                       Channel != null;

        private async Task SetTagValueCoreAsync(object newChannelValue)
        {
            try
            {
                // Checked again when the queued action runs, because the connection or host may
                // have changed since queuing.
                if (CanSetTagValue)
                {
                    await OwningModel.Host.GetRunTimeService<ITagService>().SetTagValueAsync(Channel, CreateTag(newChannelValue));
                }
            }
            catch (Exception e) when (ExceptionHelper.ShouldExceptionBeCaught(e))
            {
                // Channel is set to misbehaving value.
                ReportSetChannelErrorMessage("SetChannelException", e);
            }
        }

        /// <summary>
        /// Creates the tag value that should be written to the server based on the model provided created value.
        /// Override to manipulate value (such as flip boolean)
        /// </summary>
        protected virtual ITagValue CreateTag(object newChannelValue) => TagFactory.CreateTag(ConversionHelper.ConvertToDouble(newChannelValue));

        private bool ModelStateValid
        {
            get
            {
                // Held under the model read lock, so the host state is read consistently with
                // other model access.
                using (AcquireReadLock())
                {
                    return OwningModel.Host != null && !OwningModel.Host.IsDisposed;
                }
            }
        }

        /// <summary>
        /// Assumes the model is in a valid state for writes 
        /// (not inside a using (AcquireReadLock()) block)
        /// </summary>
        protected void OnNewChannelValue(object newChannelValue)
        {
            // The change event fires even when the value is unchanged, so listeners are notified
            // on every update.
            if (!Equals(_channelValue, newChannelValue))
            {
                if (newChannelValue == null)
                {
                    _channelValue = null;
                }
                else if (newChannelValue.GetType() == ChannelRepresentationTypeAsDotNetType)
                {
                    _channelValue = newChannelValue;
                }
                else
                {
                    try
                    {
                        _channelValue = ConversionHelper.ConvertToRepresentationType(newChannelValue,
                            ChannelRepresentationType);
                        ClearMessageByCategory("GetChannelException");
                    }
                    catch (ConvertDataException e)
                    {
                        // A value that cannot be converted becomes null, so ChannelValue shows the
                        // default while the error message is reported.
                        _channelValue = null;

                        // Channel is set to misbehaving value.
                        ReportSetChannelErrorMessage("GetChannelException", e);
                    }
                }
            }

            OnChannelValueChangedEvent();
        }

        #region Weak event registration
        /// <summary>
        /// Registers with the weak event manager.
        /// </summary>
        /// <param name="channelValueChangedEventHandler">ChannelValueChangedEventHandler</param>
        public void RegisterChannelValueChangedEventHandler(EventHandler<ChannelValueChangedEventArgs> channelValueChangedEventHandler)
        {
            // A weak registration keeps the subscriber from holding this model alive, and the
            // model from holding the subscriber alive.
            WeakEventManager<ChannelControlModelImplementation<TOwner>, ChannelValueChangedEventArgs>
                .AddHandler(this, nameof(ChannelValueChangedEvent), channelValueChangedEventHandler);
        }

        /// <summary>
        /// Unregisters from the weak event manager.
        /// </summary>
        /// <param name="channelValueChangedEventHandler">ChannelValueChangedEventHandler</param>
        public void UnregisterChannelValueChangedEventHandler(EventHandler<ChannelValueChangedEventArgs> channelValueChangedEventHandler)
        {
            WeakEventManager<ChannelControlModelImplementation<TOwner>, ChannelValueChangedEventArgs>
                .RemoveHandler(this, nameof(ChannelValueChangedEvent), channelValueChangedEventHandler);
        }
        #endregion

        #endregion
        #region UIModel Members

        #region UIModel Property Typing

        /// <summary>
        /// Returns the type of the given PropertySymbol as if it were a DynamicPropertySource
        /// UIModel Property or Attached UIModel Property.  These delegate the call
        /// to DynamicPropertyHandler.GetPropertyType.
        /// </summary>
        /// <param name="identifier"> Symbol for which we need a type result. </param>
        /// <param name="propertyType"> Where to put the type. </param>
        /// <returns> True if the symbol was recognized ( and propertyType is set ). </returns>
        public virtual bool GetPropertyType(PropertySymbol identifier, out Type propertyType)
        {
            propertyType = null;

            // Only the two properties declared here are answered. Any other symbol returns false
            // so other handlers can resolve it.
            switch (identifier.Name)
            {
            case "IsLabelBoundToChannel":
                propertyType = typeof(bool);
                return true;
            case "Channel":
                propertyType = typeof(string);
                return true;
            }

            return false;
        }
        #endregion

        #region UIModel Property Defaults

        /// <summary>
        /// Returns the default value of the given PropertySymbol as if it were a
        /// DynamicPropertySource UIModel Property or Attached UIModel Property.
        /// These delegate the call to DynamicPropertyHandler.GetDefaultValue.
        /// </summary>
        /// <param name="identifier"> Symbol for which we need a type result. </param>
        /// <param name="defaultValue"> Where to put the default. </param>
        /// <returns> True if the symbol was recognized ( and defaultValue is set ). </returns>
        public virtual bool GetDefaultValue(PropertySymbol identifier, out object defaultValue)
        {
            defaultValue = null;

            // These defaults must match the ones passed to ExposePropertySymbol for ChannelSymbol
            // and IsLabelBoundToChannelSymbol.
            switch (identifier.Name)
            {
            case "IsLabelBoundToChannel":
                defaultValue = true;
                return true;
            case "Channel":
                defaultValue = string.Empty;
                return true;
            }

            return false;
        }
        #endregion

        #region UIModel Property Changed

        /// <summary>
        /// Implements the property-changed functionality for the owning model.
        /// </summary>
        /// <param name="modelElement">Owning model.</param>
        /// <param name="propertyName">Name of the changed property.</param>
        /// <param name="transactionItem">The transaction change to undo/redo.</param>
        public virtual void PropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            switch (propertyName)
            {
            // A change to read-only status makes earlier read or write errors stale.
            case "IsReadOnly":
                ClearChannelErrorMessages();
                return;
            case "Channel":
                HandleChannelChange(transactionItem);
                break;
            }
        }

        private void HandleChannelChange(TransactionItem transactionItem)
        {
            var propertyChange = transactionItem as PropertyExpressionTransactionItem;
            var collator = CondensingActionCollator;

            // Registration changes are queued only while the host is alive and connected and the
            // value really changed. A null collator also stops them, since
            // CondensingActionCollator returns null once the host is disposed.
            if (!ModelStateValid ||
                propertyChange == null ||
                OwningModel.Host.ActiveRunTimeServiceProvider().Status !=
                RunTimeProviderStatus.Connected ||
                Equals(propertyChange.OldValue, propertyChange.NewValue) ||
                collator == null)
            {
                return;
            }

            // Get the new and old channels based on the transaction state,
            // because transactions can be undone and redone.
            string newChannel;
            string oldChannel;

            // The variable names follow the transaction state. On a normal or redone change,
            // "newChannel" holds the property's OldValue and is unregistered, and "oldChannel"
            // holds its NewValue and is registered. On undo the roles swap, so the value being
            // restored is registered again.
            if (transactionItem.State == TransactionState.Undone)
            {
                newChannel = propertyChange.NewValue as string;
                oldChannel = propertyChange.OldValue as string;
            }
            else
            {
                newChannel = propertyChange.OldValue as string;
                oldChannel = propertyChange.NewValue as string;
            }

            // An empty or null channel is never sent to the gateway. Clearing the channel only
            // unregisters it, and setting it from empty only registers.
            if (!string.IsNullOrEmpty(newChannel))
            {
                collator.AddAction(this, new TagRegistrationAction(OwningModel.Host,
                    TagRegistrationType.UnregisterTag, newChannel, OnChannelValueChange, OnTagRegistrationActionSuccess,
                    OnFailure));
            }

            if (!string.IsNullOrEmpty(oldChannel))
            {
                collator.AddAction(this, new TagRegistrationAction(OwningModel.Host,
                    TagRegistrationType.RegisterTag, oldChannel, OnChannelValueChange, OnTagRegistrationActionSuccess,
                    OnFailure));
            }
            // Runs after queuing the registration actions, so the configuration message reflects
            // the channel that is now current.
            UpdateConfigurationMessage();
        }

        /// <summary>
        /// Refreshes the message displayed to the developer about this element's channel configuration.
        /// </summary>
        private void UpdateConfigurationMessage()
        {
            if (OwningModel.Host == null)
            {
                return;
            }

            var systemReflector = OwningModel.Host.ActiveSystemReflector();

            // The reflector checks run even for an empty Channel, and the message is reported only
            // when Channel is non-empty. An unset channel therefore always clears the
            // configuration message instead of flagging it.
            if ((!systemReflector.NodeExists(Channel) ||
                systemReflector.IsDisabled(Channel) ||
                systemReflector.HasError(Channel) ||
                !systemReflector.IsConfigured(Channel)) &&
                !string.IsNullOrEmpty(Channel))
            {
                ReportConfigurationMessage($"{LocalizedStrings.ChannelConfigurationMessage_ErrorOnChannel}{Channel}", MessageSeverity.Error);
            }
            else
            {
                ClearConfigurationMessages();
            }
        }
        #endregion

        #region UIModel Lifetime Management

        public Task OnConnectingAsync()
        {
            return AsyncHelpers.CompletedTask;
        }

        public Task OnDisconnectingAsync()
        {
            // Queues the unregistration before the connection goes away, while the collator is
            // still reachable.
            DisconnectCleanUp();
            return AsyncHelpers.CompletedTask;
        }

        /// <summary>
        /// Implements the UIModel lifecycle notification.
        /// </summary>
        /// <returns>Completed Task</returns>
        public Task OnConnectedAsync()
        {
            Connected = true;

            // A new connection makes earlier connection failures stale.
            ClearMessageByCategory("ConnectionException");
            string channel = Channel;

            // With no channel set, nothing is registered, but Connected is still true.
            if (!ChannelUtilities.IsSet(channel))
            {
                return AsyncHelpers.CompletedTask;
            }

            // Register to listen for value changed from gateway
            CondensingActionCollator?.AddAction(this, new TagRegistrationAction(OwningModel.Host,
                TagRegistrationType.RegisterTag, channel, OnChannelValueChange, OnTagRegistrationActionSuccess,
                OnFailure));
            return AsyncHelpers.CompletedTask;
        }

        public Task OnDisconnectedAsync()
        {
            return AsyncHelpers.CompletedTask;
        }

        /// <summary>
        /// Called when the host starts.
        /// </summary>
        public Task OnStartAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called when the host shuts down.
        /// </summary>
        public Task OnShutdownAsync()
        {
            return Task.CompletedTask;
        }

        private void DisconnectCleanUp()
        {
            ClearMessageByCategory("ConnectionException");

            var collator = CondensingActionCollator;
            // Nothing is unregistered without a collator or a channel set. Connected is cleared in
            // either case.
            if (collator != null && ChannelUtilities.IsSet(Channel))
            {
                collator.AddAction(this, new TagRegistrationAction(OwningModel.Host,
                    TagRegistrationType.UnregisterTag, Channel, OnChannelValueChange, OnTagRegistrationActionSuccess,
                    OnFailure));
            }
            Connected = false;
        }

        /// <summary>
        /// Implements the UIModel lifecycle notification.
        /// </summary>
        public void OnDeleting()
        {
            // Messages are cleared first, while the host and message scope are still reachable.
            // The cleanup that follows only queues gateway work.
            ClearMessagesBeforeDeleting();
            DisconnectCleanUp();
        }

        internal bool Connected { get; set; }

        private void ClearMessagesBeforeDeleting()
        {
            var messageScope = OwningModel.MessageScope;
            if (!ModelStateValid ||
                messageScope == null)
            {
                return;
            }

            // Clearing must happen on the UI thread. Off that thread it is reported and skipped,
            // because deferred work could run after the messages can no longer be cleared.
            if (OwningModel.Host.CheckAccess())
            {
                messageScope.AllMessages.ClearByReportingElement(OwningModel.CreateModelReferenceIdentifier());
            }
            else
            {
                Log.ReportErrorInternal(2041564426, "expecting to be on UI thread, otherwise by the time this runs we may not be able to clear messages");
            }
        }
        #endregion

        #endregion

        #region Protected Helpers

        /// <summary>
        /// Clears the error message associated with the given MessageType in the context of this 
        /// model element.
        /// </summary>
        /// <param name="category"> The name of the category. </param>
        protected void ClearMessageByCategory(string category)
        {
            if (ModelStateValid)
            {
                OwningModel.Host.BeginInvoke(PriorityGroups.ErrorReportingPriority, () =>
                {
                    if (OwningModel.Rooted)
                    {
                        OwningModel.MessageScope?.AllMessages
                                .ClearMessageByCategoryAndReportingElement(category, OwningModel);
                    }
                }, "ClearMessageByCategory");
            }
        }

        private CondensingActionCollator CondensingActionCollator
        {
            get
            {
                return ModelStateValid ? OwningModel.Host.GetSharedExportedValue<CondensingActionCollator>() : null;
            }
        }
        #endregion

        #region Reading from Gateway

        #region Channel Value Changed Events From Gateway
        /// <summary>
        /// Called when the ChannelValue has changed on the gateway side.
        /// </summary>
        protected virtual void OnChannelValueChange(ITagValue value)
        {
            InvokeScreenUpdateWork(() => OnNewChannelValue(value.Value));
        }

        /// <summary>
        /// Invokes a block of code on the screen update thread.
        /// </summary>
        /// <param name="work">The work to be performed.</param>
        protected void InvokeScreenUpdateWork(Action work)
        {
            // The lock and the Rooted check are applied both when queuing and when the queued work
            // runs. The element may be unrooted in between.
            using (AcquireReadLock())
            {
                if (OwningModel.Rooted)
                {
                    // Queued per control on the screen's incoming collator, so gateway updates go
                    // through the screen's update path.
                    BaseScreenModel.GetBaseScreen(OwningModel)
                        .FromGatewayActionCollator
                        .AddAction(this, () =>
                        {
                            using (AcquireReadLock())
                            {
                                if (OwningModel.Rooted)
                                {
                                    work();
                                }
                            }
                        });
                }
            }
        }

        /// <summary>
        /// Acquires a read lock on the control model's value.
        /// </summary>
        /// <returns></returns>
        protected IDisposable AcquireReadLock()
        {
            return OwningModel.AcquireModelReadLock();
        }
        #endregion

        // Used to interface with the gateway from an appropriate thread.
        private IScheduledActivityManager _scheduledActivityManager;

        // System reflection reference. Stored here as we can't schedule a task to ask
        // the system service for a reference due to needing to clear up the current
        // thread function references on successes.
        private ISystemReflector _systemReflector;

        /// <summary>
        /// A callback for when the checking action succeeds.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="unregisteredTag">The name of the channel that had been previously registered.</param>
        /// <param name="registeredTag">The name of the to-be-registered channel.</param>
        private void OnTagRegistrationActionSuccess(TagRegistrationType action, string unregisteredTag, string registeredTag)
        {
            switch (action)
            {
                case TagRegistrationType.RegisterTag:
                    OnRegisterSuccess();
                    break;
                case TagRegistrationType.UnregisterTag:
                    OnUnregisterSuccess();
                    break;
                case TagRegistrationType.Rebind:
                    OnRebindSuccess();
                    break;
            }
        }

        private void OnRegisterSuccess()
        {
            // used to interface with the gateway from an appropriate thread
            _scheduledActivityManager = OwningModel.Host?.GetSharedExportedValue<IScheduledActivityManager>();

            _scheduledActivityManager?.RunUIActivityAsync(
                AsyncTaskPriorityToken.WorkerNormal,
                nameof(OnTagRegistrationActionSuccess) + "::" + nameof(TagRegistrationType.RegisterTag),
                () =>
                {
                    using (AcquireReadLock())
                    {
                        ClearMessageByCategory("ConnectionException");
                    }

                    // The reflector is stored so the unregister callback can remove the same weak
                    // handler without asking the host again.
                    _systemReflector = OwningModel.Host?.ActiveSystemReflector();
                    if (_systemReflector != null)
                    {
                        UpdateConfigurationMessage();
                        WeakEventManager<ISystemReflector, NodesChangedBatchedEventArgs>
                            .AddHandler(_systemReflector, nameof(ISystemReflector.BatchedSystemConfigurationChanged),
                            OnBatchedSystemConfigurationChanged);
                    }
                }).IgnoreAwait();
        }

        private void OnUnregisterSuccess()
        {
            _scheduledActivityManager?.RunUIActivityAsync(
                AsyncTaskPriorityToken.WorkerNormal,
                nameof(OnTagRegistrationActionSuccess) + "::" + nameof(TagRegistrationType.UnregisterTag),
                () =>
                {
                    // The handler is removed and both references are cleared only if a register
                    // success stored a reflector. Without one, nothing happens.
                    if (_systemReflector != null)
                    {
                        WeakEventManager<ISystemReflector, NodesChangedBatchedEventArgs>
                            .RemoveHandler(_systemReflector, nameof(ISystemReflector.BatchedSystemConfigurationChanged),
                            OnBatchedSystemConfigurationChanged);
                        _systemReflector = null;
                        _scheduledActivityManager = null;
                    }
                }).IgnoreAwait();
        }

        private void OnRebindSuccess()
        {
            _scheduledActivityManager?.RunUIActivityAsync(
                AsyncTaskPriorityToken.WorkerNormal,
                nameof(OnTagRegistrationActionSuccess) + "::" + nameof(TagRegistrationType.Rebind),
                () =>
                {
                    using (AcquireReadLock())
                    {
                        ClearMessageByCategory("ConnectionException");
                    }
                }).IgnoreAwait();
        }

        /// <summary>
        /// A callback for when the checking action fails.
        /// </summary>
        /// <param name="exception"> The resulting exception. </param>
        /// <param name="parameter"> The new Channel. May be empty. </param>
        private void OnFailure(Exception exception, object parameter)
        {
            // A failure without an exception reports nothing.
            if (exception != null)
            {
                using (AcquireReadLock())
                {
                    // Channel not found in the context of the gateway that they last connected to.
                    ReportSetChannelErrorMessage("ConnectionException", exception);
                }
            }
        }
        #endregion

        #region ISearchable

        public void UpdateISearchable(ISearchable searchableService)
        {
            // Adds the channel name to the existing searchable properties instead of replacing
            // them.
            searchableService.SearchableProperties =
                searchableService.SearchableProperties.Append(new SearchableProperty(Channel));
            searchableService.ReplaceFunction = ReplaceText;
        }

        private void ReplaceText(ReplaceInfo replaceInfo)
        {
            var channel = Channel;
            if (!string.IsNullOrEmpty(channel))
            {
                channel = SearchableHelper.ReplaceTextInField(channel, replaceInfo.OldText, replaceInfo.NewText);
                // Setting Channel goes through the setter, so a bound label is updated and channel
                // errors are cleared.
                Channel = channel;
            }

            // A bound label is already updated through Channel. Only an unbound label is searched
            // and replaced separately.
            if (!IsLabelBoundToChannel)
            {
                string label = OwningModel.GetName();
                if (!string.IsNullOrEmpty(label))
                {
                    label = SearchableHelper.ReplaceTextInField(label, replaceInfo.OldText, replaceInfo.NewText);
                    OwningModel.SetName(label);
                }
            }
        }
        #endregion
    }
}
