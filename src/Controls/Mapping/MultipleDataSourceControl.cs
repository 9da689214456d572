using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using NationalInstruments.Core;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// A stripped down version of DataSourceControl that can be used for mapping editors to allow resetting.
    /// </summary>
    public class MultipleDataSourceControl : Control, ICommandSourceEx
    {
        /// <summary>
        /// The command that is handled by button click actions.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command",
            typeof(ICommand), typeof(MultipleDataSourceControl), new FrameworkPropertyMetadata(null,
                OnCommandChanged));

        /// <summary>
        /// The command parameter that is passed to the command.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter",
            typeof(object), typeof(MultipleDataSourceControl), new PropertyMetadata(null, OnCommandParameterChanged));

        /// <summary>
        /// The command target to raise the command against.
        /// </summary>
        public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register("CommandTarget",
            typeof(object), typeof(MultipleDataSourceControl), new PropertyMetadata(null));

        private IMappingControl _mappingControl;
        private TextBox _bindableTextControl;
        private Binding _binding;
        private EventHandler _canExecuteChangedHandler;
        private Grid _panel;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="mappingControl">The mapping control.</param>
        public MultipleDataSourceControl(IMappingControl mappingControl)
        {
            _mappingControl = mappingControl;
            DefaultStyleKey = typeof(MultipleDataSourceControl);
            CommandParameter = new TextCommandParameter();
        }

        /// <summary>
        /// Gets the command handled by button click actions which invokes server-side logic.
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Gets the command parameter, which can be a text command parameter (a resource
        /// identifier) or a binding.
        /// </summary>
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// Gets the command target, which is the object command should be raised by.
        /// </summary>
        public IInputElement CommandTarget
        {
            get => (IInputElement)GetValue(CommandTargetProperty);
            set => SetValue(CommandTargetProperty, value);
        }

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A missing PART_Panel leaves the control empty, but a part that is not a Grid makes
            // the cast throw.
            _panel = (Grid) GetTemplateChild("PART_Panel");
            // The check keeps the children from being added twice when the template is applied
            // again.
            if (_panel != null && _panel.Children.Count == 0)
            {
                // The button is not kept in a field; it lives only in the panel and goes away when
                // Cleanup clears the panel.
                var mappingButton = new MappingButton(_mappingControl, Placement.BottomLeft, null)
                {
                    HardSelected = true, Width = 26, Height = 22
                };

                var textBox = new TextBox
                {
                    IsReadOnly = true,
                    BorderThickness = new Thickness(0),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Center,
                    Style = (Style)FindResource(HmiCoreResourceKeys.MappingTextBlockStyleKey),
                    Margin = new Thickness(4,0,10,0)
                };
                _bindableTextControl = textBox;

                // The template Grid is expected to define two columns. If it has fewer, WPF places
                // both children in the last column, where they overlap.
                _panel.Children.Add(mappingButton);
                _panel.Children.Add(textBox);
                Grid.SetColumn(mappingButton, 0);
                Grid.SetColumn(textBox, 1);

                // Applies a binding that was set before the template built the text box.
                if(_binding != null)
                {
                    SetTextBinding(_binding);
                }
            }
        }

        /// <summary>
        /// Sets the Binding used for Text.
        /// </summary>
        public void SetTextBinding(Binding binding)
        {
            // Unlike DataSourceControl, null is stored as well. Once the text box exists, a null
            // reaches SetBinding, which throws ArgumentNullException.
            _binding = binding;
            _bindableTextControl?.SetBinding(TextBox.TextProperty, binding);
        }

        /// <summary>
        /// The old command is unhooked before the new one is hooked, because HookCommand overwrites
        /// the stored handler.
        /// </summary>
        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (MultipleDataSourceControl) d;
            var oldCommand = (ICommand)e.OldValue;
            var newCommand = (ICommand)e.NewValue;

            if (oldCommand != null)
            {
                control.UnhookCommand(oldCommand);
            }

            BaseCommandParameter.HandleCommandChanged(d, e);

            if (newCommand != null)
            {
                control.HookCommand(newCommand);
            }
        }

        private void HookCommand(ICommand command)
        {
            // The delegate is kept so that -= can remove this same instance.
            _canExecuteChangedHandler = (o, args) => UpdateCanExecute();
            command.CanExecuteChanged += _canExecuteChangedHandler;
        }

        private void UnhookCommand(ICommand command)
        {
            if (_canExecuteChangedHandler != null)
            {
                command.CanExecuteChanged -= _canExecuteChangedHandler;
                _canExecuteChangedHandler = null;
            }
        }

        private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BaseCommandParameter.HandleCommandParameterChanged(d, e);
        }

        private void UpdateCanExecute()
        {
            IsEnabled = CommandHelpers.CanExecuteCommandSource(this);
        }

        /// <summary>
        /// Unsubscribe from all events
        /// </summary>
        public void Cleanup()
        {
            // Only an AliasBrowserViewModel is asked to drop its events; other mapping controls
            // are just released.
            if (_mappingControl is AliasBrowserViewModel browserViewModel)
            {
                browserViewModel.CleanupEvents();
            }

            _mappingControl = null;
            _bindableTextControl = null;
            _binding = null;
            // A template applied again after this would rebuild the panel with a null mapping
            // control and no binding.
            _panel?.Children?.Clear();
        }
    }
}
