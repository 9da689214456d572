using NationalInstruments.Core;
using NationalInstruments.Controls;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Core.InternalOptions;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.Primitives;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Desktop.Services;
using NationalInstruments.DynamicProperties;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.Shell;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Design;
using NationalInstruments.MocCommon.Design;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.PanelCommon.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Channel control view model implementation for a numeric based control that can carry a value.
    /// </summary>
    /// <typeparam name="TOwner">The view model type that is the owner.</typeparam>
    /// <typeparam name="TModel">The type of the model.</typeparam>
    public class NumericChannelControlViewModelImplementation<TOwner, TModel> : ChannelControlViewModelImplementation<TOwner>
        where TOwner : NumericControlViewModel, IChannelControlViewValueAccessor
        where TModel : NumericControlModel
    {
        /// <summary>
        /// The <see cref="PropertySymbolCommand"/> object for the <see cref="NumericChannelControlModelImplementation{T}.ChannelScaleFactorSymbol"/> property.
        /// </summary>
        public static readonly PropertySymbolCommand ChannelScaleFactorPropertySymbolCommand = new PropertySymbolCommand(NumericChannelControlModelImplementation<TModel>.ChannelScaleFactorSymbol, UIModelPropertySymbolDataModel.GetCreator())
        {
            LabelTitle = LocalizedStrings.NumericChannelControlViewModelImplementation_ChannelScaleFactorPropertySymbolCommand_LabelTitle,
            UniqueId = "NI.ChannelCommands:ChannelScaleFactorCommand"
        };

        /// <summary>
        /// The <see cref="PropertySymbolCommand"/> object for the <see cref="NumericChannelControlModelImplementation{T}.ChannelOffsetSymbol"/> property.
        /// </summary>
        public static readonly PropertySymbolCommand ChannelOffsetPropertySymbolCommand = new PropertySymbolCommand(NumericChannelControlModelImplementation<TModel>.ChannelOffsetSymbol, UIModelPropertySymbolDataModel.GetCreator())
        {
            LabelTitle = LocalizedStrings.NumericChannelControlViewModelImplementation_ChannelOffsetPropertySymbolCommand_LabelTitle,
            UniqueId = "NI.ChannelCommands:ChannelOffsetCommand"
        };

        /// <summary>
        /// True while channel values must not be pushed into the view, for example during a user
        /// edit.
        /// </summary>
        private bool _suppressValues;
        /// <summary>
        /// Initializes a new instance of the <see cref="NumericChannelControlViewModelImplementation{TOwner,TModel}"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public NumericChannelControlViewModelImplementation(TOwner viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        public NumericControlModel Model
        {
            get { return (NumericControlModel)base.Model; }
        }

        /// <summary>
        /// Called when [model proxyable property changed].
        /// </summary>
        /// <param name="modelElement">The model element.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="transactionItem">The transaction item.</param>
        public override void ModelPropertyChanged(SourceModel.Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);

            // Offset, scale and value type all change how the channel value is shown, so the
            // displayed value is re-derived from the current channel value.
            if (propertyName == "ChannelOffset"
                || propertyName == "ChannelScaleFactor"
                || propertyName == "ValueType")
            {
                // A delayed, try-style set, so several of these changes inside one transaction
                // cause one view update rather than one each.
                OwningViewModel.DelayedUpdatePropertyManager.TrySetProperty(NumericControlModel.ValueSymbol, ChannelControlModel.ChannelValue);
            }
        }

        /// <summary>
        /// Sets the given value to be the current value of the view after the method is called.
        /// </summary>
        /// <param name="view">The view object.</param>
        /// <param name="newValue">The new value to set on the view.</param>
        public override void UpdateViewValue(object view, object newValue)
        {
            // A null view means no view exists yet; suppression keeps the user's in-progress edit
            // from being overwritten.
            if (SuppressValueChanges || view == null)
            {
                return;
            }

            // This is a reference comparison on boxed values, so equal numbers in separate boxes
            // still count as different and are written again.
            if (OwningViewModel.ViewValue != newValue)
            {
                OwningViewModel.ViewValue = newValue;
            }
        }

        /// <summary>
        /// Method called when the value of the numeric has been changed.  This can
        /// be from the UI or from setting things in the model.
        /// This implementation validates the value and notifies the channel.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <param name="source">The property change source.</param>
        public virtual void OnValueChanged(object newValue, PropertyChangeSource source)
        {
            ValidateValueAndApplyToModel(newValue);
        }

        /// <summary>
        /// When implemented this method is expected to create command registrations for this 
        /// element view model.
        /// </summary>
        /// <param name="context">An <see cref="ICommandPresentationContext"/>.</param>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);
            // Non-channel numerics and time stamp text boxes keep their normal configuration pane
            // unchanged.
            if (Models.ChannelUtilities.GetNumericChannelControlModel(Model) == null || OwningViewModel.Model is TimeStampTextBoxModel)
            {
                return;
            }

            using (context.AddConfigurationPaneContent())
            {
                // Remove Representation and DataType
                context.Remove(ConfigurationPaneCommands.RepresentationGroupCommand);
                // Channel controls take their representation from the channel, so the
                // representation and data type choices are taken away.
                context.Remove(NumericDesignerCommands.DataTypeCommand);

                using (context.AddGroup(MocCommonCommands.ControlSettingsCommand))
                {
                    // Offset and scale are always edited as doubles whatever the control's own
                    // value type is.
                    context.Add(
                        ChannelOffsetPropertySymbolCommand,
                        new NumericTextBoxFactory(DataTypes.NITypes.Double));

                    context.Add(
                        ChannelScaleFactorPropertySymbolCommand,
                        new NumericTextBoxFactory(DataTypes.NITypes.Double));
                }
            }
        }

        /// <summary>
        /// Bottleneck for specializing <see cref="OnCreateContextMenu"/> without hooking the event.
        /// </summary>
        /// <param name="args">Contains information about the event, including access to the
        /// context menu that is about to be shown, and information about which elements
        /// were clicked to show the context menu.</param>
        /// <remarks>
        /// Derived classes may override this method and add commands to <see cref="CreateContextMenuRoutedEventArgs.ContextMenu"/>
        /// as needed.
        /// </remarks>
        public override void OnCreateContextMenu(CreateContextMenuRoutedEventArgs args)
        {
            base.OnCreateContextMenu(args);
            args.Remove(TypePickerHelpers.RepresentationContextMenuCommand);
        }

        /// <summary>
        /// Called when the view has been created.
        /// Derived objects can do any initialization or binding operations in this method.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="channelValue">The current value of the channel.</param>
        public override void OnCreateView(object view, object channelValue)
        {
            base.OnCreateView(view, channelValue);
            ((FrameworkElement)view).Loaded += OnNumericControlViewLoaded;
        }

        /// <summary>
        /// Doubles count as equal within 1e-6, e.g. 1.0000001 and 1.0000005 are equal; two NaNs are
        /// also equal although NaN never equals NaN by operator.
        /// </summary>
        internal static bool ValuesEqual(object oldValue, object newValue, Type valueType)
        {
            if (valueType == typeof(double))
            {
                var oldValueAsDouble = ConversionHelper.ConvertToDouble(oldValue);
                var newValueAsDouble = ConversionHelper.ConvertToDouble(newValue);
                if (PlatformSupport.IsNaN(oldValueAsDouble) && PlatformSupport.IsNaN(newValueAsDouble))
                {
                    return true;
                }
                return Math.Abs(oldValueAsDouble - newValueAsDouble) < 1e-6;
            }
            try
            {
                // Both values are converted to the channel's runtime type first, so e.g. 3 as int
                // and 3.0 as double compare equal when that type is int.
                var actualOldValue = Convert.ChangeType(oldValue, valueType, CultureInfo.InvariantCulture);
                var actualNewValue = Convert.ChangeType(newValue, valueType, CultureInfo.InvariantCulture);
                return actualOldValue.Equals(actualNewValue);
            }
            catch (OverflowException)
            {
                // eg if reading U16 as I16
                return ValuesEqual(oldValue, newValue, typeof(double));
            }
        }

        /// <summary>
        /// Errors are reported later at error-reporting priority rather than inline, so reporting
        /// does not run inside the value-change call that found the problem.
        /// </summary>
        private void OnError(string message)
        {
            Model.Host.BeginInvoke(
                PriorityGroups.ErrorReportingPriority,
                () => Model.ReportError("BaseException", null, CommonModel.MessageDescriptor.Empty, message),
                "OnError");
        }

        /// <summary>
        /// Method that validates the new value before settings the value of the channel.  Will report an error if value is not valid.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        protected void ValidateValueAndApplyToModel(object newValue)
        {
            // doubles never lose precision, and attempting the convert can fail for large exponents (eg 5E30)
            if (!(newValue is double))
            {
                // The value is compared as decimal and as double; if they differ, e.g. an integer
                // too large for a double to hold exactly, the value is rejected and reported
                // instead of being applied.
                var convertedValue = ConversionHelper.VSConvertToDecimal(newValue);
                if ((decimal)ConversionHelper.ConvertToDouble(newValue) != convertedValue)
                {
                    OnError(String.Format(CultureInfo.InvariantCulture, LocalizedStrings.InvalidValue, convertedValue));
                    return;
                }
                ApplyNewValue(newValue);
            }
            else
            {
                ApplyNewValue(newValue);
            }
        }

        /// <summary>
        /// The channel is only written when the value really differs in the channel's
        /// representation, which avoids a write and its echo back to the view for an unchanged
        /// value.
        /// </summary>
        private void ApplyNewValue(object newValue)
        {
            var repType = DataTypes.PFTypes.NITypeToRuntimeType(ChannelControlModel.ChannelRepresentationType);
            if (!ValuesEqual(ChannelControlModel.ChannelValue, newValue, repType))
            {
                ChannelControlModel.SetChannelValue(newValue);
            }
        }

        private void OnNumericControlViewLoaded(object sender, RoutedEventArgs e)
        {
            // Units can only be filled in from the channel once the model has a host; before that
            // the load does nothing.
            if (Model.Host != null)
            {
                NumericModelHelpers.UpdateUnitsFromChannelIfUnset(Model as INumericModel, ChannelControlModel.Channel, Model.TransactionManager, Model.Host);
            }
        }

        internal bool SuppressValueChanges
        {
            get
            {
                return _suppressValues;
            }
            set
            {
                // Repeated sets to the same value do nothing, so the refresh below fires once per
                // end of suppression.
                if (_suppressValues == value)
                {
                    return;
                }

                _suppressValues = value;

                // When suppression ends, a fresh channel value is requested so the view catches up
                // with any updates ignored meanwhile; the request is not awaited, and a value it
                // delivers at once already reaches the view.
                if (!value)
                {
                    AsyncHelpers.IgnoreAwait(Models.ChannelUtilities.GetNumericChannelControlModel(Model).RequestRefreshValueAsync(), "SuppressValueChanges");
                }
            }
        }
    }

    /// <summary>
    /// Numeric channel control view model implementation for controls where the view also has
    /// a numeric value that should be synchronized with the channel.  This implementation understands
    /// meters, numeric slider, numeric thermometer, numeric thumbwheel, and numeric knob.
    /// </summary>
    /// <typeparam name="TOwner">The view model type that is the owner.</typeparam>
    /// <typeparam name="TModel">The type of the model.</typeparam>
    public class NumericPointerChannelControlViewModelImplementation<TOwner, TModel> : NumericChannelControlViewModelImplementation<TOwner, TModel>
        where TOwner : NumericPointerViewModel, IChannelControlViewValueAccessor
        where TModel : NumericControlModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NumericPointerChannelControlViewModelImplementation{TOwner,TModel}"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public NumericPointerChannelControlViewModelImplementation(TOwner viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// Called when the view has been created. This calls UpdateViewValue and handles preview mouse events.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="channelValue">The current value of the channel.</param>
        public override void OnCreateView(object view, object channelValue)
        {
            // The base OnCreateView is not called, so the Loaded handler for units is not attached
            // for pointer controls.
            UpdateViewValue(view, channelValue);

            WeakEventManager<UIElement, MouseButtonEventArgs>.AddHandler((UIElement)view, "PreviewMouseLeftButtonDown", OnPreviewMouseLeftButtonDown);
        }

        /// <summary>
        /// Set a property that was not handled by the other methods.
        /// </summary>
        /// <param name="identifier">The identifier of the property.</param>
        /// <param name="value">The value of the property.</param>
        public override bool SetProperty(PropertySymbol identifier, object value)
        {
            // With a two-way binding, an interaction mode of None is turned into all editing modes
            // so the bound pointer stays editable; any other mode passes through unchanged.
            if (identifier.Name == "InteractionMode")
            {
                ((INumericPointerControl)OwningViewModel.ProxiedElement).InteractionMode = (NumericPointerInteractionModes)value == NumericPointerInteractionModes.None
                                                               && ((UIModel)OwningViewModel.Model).ToBindable().Directionality == Directionality.BoundToTWay
                                                               ? NumericPointerInteractionModes.AllEditingModes
                                                               : (NumericPointerInteractionModes)value;
                return true;
            }
            return base.SetProperty(identifier, value);
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only two-way bound pointers suppress updates while dragging, so incoming channel
            // values do not fight the user's drag.
            if (Model.ToBindable().Directionality == Directionality.BoundToTWay)
            {
                // mouse down on numeric, suppress value changes until we get mouse up
                SuppressValueChanges = true;
                // Mouse-up is watched on the root visual because the button may be released
                // outside the control.
                WeakEventManager<UIElement, MouseButtonEventArgs>.AddHandler(UIHelpers.RootVisual, "PreviewMouseLeftButtonUp", OnPreviewMouseLeftButtonUp);
            }
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Removing the handler after use keeps each drag to one mouse-up handler.
            SuppressValueChanges = false;
            WeakEventManager<UIElement, MouseButtonEventArgs>.RemoveHandler(UIHelpers.RootVisual, "PreviewMouseLeftButtonUp", OnPreviewMouseLeftButtonUp);
        }
    }

    /// <summary>
    /// Numeric channel control view model implementation for numeric text box controls whose value
    /// should be synchronized with the channel.  Updates to the view are suppressed for a short time
    /// after the user changes the value.
    /// </summary>
    /// <typeparam name="TOwner">The view model type that is the owner.</typeparam>
    /// <typeparam name="TModel">The type of the model.</typeparam>
    public class NumericTextBoxChannelControlViewModelImplementation<TOwner, TModel> : NumericChannelControlViewModelImplementation<TOwner, TModel>
        where TOwner : NumericTextViewModel, IChannelControlViewValueAccessor
        where TModel : NumericControlModel
    {
        private PlatformDispatcherTimer _suppressUpdatesOnValueChangeTimer;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericTextBoxChannelControlViewModelImplementation{TOwner,TModel}"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public NumericTextBoxChannelControlViewModelImplementation(TOwner viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// Stopping the timer makes it one-shot: suppression ends once per edit.
        /// </summary>
        private void SuppressUpdatesOnValueChangeTimerOnTick(object sender, EventArgs args)
        {
            SuppressUpdatesOnValueChangeTimer.Stop();
            SuppressValueChanges = false;
        }

        internal bool IsSuppressUpdatesOnValueChangeTimerEnabled
        {
            get
            {
                return SuppressUpdatesOnValueChangeTimer.IsEnabled;
            }
        }

        /// <summary>
        /// Gets the timer that ends the suppression of value updates after the user has changed the value.
        /// </summary>
        /// <value>The changed value timer.</value>
        protected PlatformDispatcherTimer SuppressUpdatesOnValueChangeTimer
        {
            get
            {
                // The timer is created on first use through the document editor, which must be a
                // BaseScreenEditControl or the cast throws; the default interval is 400 ms.
                if (_suppressUpdatesOnValueChangeTimer == null)
                {
                    BaseScreenEditControl designer = (BaseScreenEditControl)OwningViewModel.DocumentEditor;
                    _suppressUpdatesOnValueChangeTimer = designer.CreatePlatformDispatcherTimer(TimeSpan.FromMilliseconds(400), PlatformDispatcher.UIDispatcher, PlatformDispatcherPriority.Normal, SuppressUpdatesOnValueChangeTimerOnTick);
                }
                return _suppressUpdatesOnValueChangeTimer;
            }
        }

        /// <summary>
        /// Sets the duration that <see cref="SuppressUpdatesOnValueChangeTimer"/> runs for.
        /// </summary>
        /// <param name="duration">The duration of the timer in milliseconds.</param>
        public void SetSuppressionTimerDuration(int duration)
        {
            this.SuppressUpdatesOnValueChangeTimer.Interval = TimeSpan.FromMilliseconds(duration);
            return;
        }

        /// <summary>
        /// Method called when the value of the numeric has been changed.  This can
        /// be from the UI or from setting things in the model.
        /// This implementation validates the value and notifies the channel.
        /// Also suppressed updates to itself while the user is adjusting the value.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <param name="source">The property change source.</param>
        public override void OnValueChanged(object newValue, PropertyChangeSource source)
        {
            ScheduledActivityManager manager = OwningViewModel.Host.GetSharedExportedValue<ScheduledActivityManager>();
            // For a user edit the timer is stopped and suppression turned on before the value is
            // applied, so the channel's echo cannot replace what the user typed.
            if (source == PropertyChangeSource.View)
            {
                AsyncHelpers.IgnoreAwait(manager.RunUIActivityIfNecessaryAsync("Stop numeric text box suppression timer", () => SuppressUpdatesOnValueChangeTimer.Stop()), "OnValueChanged");
                SuppressValueChanges = true;
            }

            base.OnValueChanged(newValue, source);

            // The timer is restarted after applying the value, so suppression lasts one timer
            // interval after the last edit.
            if (source == PropertyChangeSource.View)
            {
                AsyncHelpers.IgnoreAwait(manager.RunUIActivityIfNecessaryAsync("Start numeric text box suppression timer", () => SuppressUpdatesOnValueChangeTimer.Start()), "OnValueChanged");
            }
        }

        /// <summary>
        /// When implemented this method is expected to create command registrations for this 
        /// element view model.
        /// </summary>
        /// <param name="context">An <see cref="ICommandPresentationContext"/>.</param>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);

            using (context.AddConfigurationPaneContent())
            {
                // The text box's own display format and default value entries are replaced by the
                // format group added below.
                context.Remove(LiteralCommands.SetDisplayFormatCommand);
                context.Remove("NI.NumericCommands:SetNumericDefaultValueCommand");

                using (context.AddGroup(ConfigurationPaneCommands.FormatGroupCommand))
                {
                    DisplayFormatCommands.AddDisplayFormatContent(context);
                }
            }
        }
    }

    /// <summary>
    /// Channel control view model implementation for progress bar
    /// </summary>
    /// <typeparam name="TOwner">The view model type that is the owner.</typeparam>
    public class ProgressBarChannelControlViewModelImplementation<TOwner>
        : ChannelControlViewModelImplementation<TOwner>
        where TOwner : LVProgressBarViewModel, IChannelControlViewModel
    {
        /// <summary>
        /// Initializes a new instance of the ProgressBarChannelControlViewModelImplementation class.
        /// </summary>
        /// <param name="viewModel">View model of the control</param>
        public ProgressBarChannelControlViewModelImplementation(TOwner viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// Sets the given value to be the current value of the view after the method is called.
        /// </summary>
        /// <param name="view">The view object.</param>
        /// <param name="newValue">The new value to set on the view.</param>
        public override void UpdateViewValue(object view, object newValue)
        {
            // The cast throws for any other view type, so the null check only covers a null view;
            // the displayed value comes from ChannelValue, not newValue, and must unbox as a
            // double.
            LVProgressBar hmiProgressBarControl = (LVProgressBar)view;

            if (hmiProgressBarControl != null)
            {
                hmiProgressBarControl.Value = (double)ChannelValue;
            }
        }
    }
}
