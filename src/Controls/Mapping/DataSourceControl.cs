/*
 * Builds a mapping button, a caption and a read-only text box held inside an error visual, the
 * first time the template is applied. It uses one of two layouts: a single grid row for the
 * configuration pane, or a caption above a bordered grid otherwise. Text and font-style bindings
 * can be set before or after that point: they are kept in fields and applied once the text box
 * exists. Setting Command subscribes to its CanExecuteChanged so IsEnabled follows the command.
 * Cleanup drops the mapping control, cached bindings and built children, and ShowMappingPopup
 * forwards to the button.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.CBSCommon.Controls.Factories;
using NationalInstruments.DataTypes;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.SystemReflection;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// Shows the data source an element is mapped to, together with a button that opens the mapping editor.
    /// </summary>
    public class DataSourceControl : Control, ICommandSourceEx
    {
        /// <summary>
        /// OnCommandChanged moves the CanExecuteChanged subscription from the old command to the
        /// new one, so only one command drives IsEnabled at a time.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command",
            typeof(ICommand), typeof(DataSourceControl), new FrameworkPropertyMetadata(null,
                OnCommandChanged));

        /// <summary>
        /// The constructor seeds this with a new TextCommandParameter; every change is passed on to
        /// BaseCommandParameter.HandleCommandParameterChanged.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter",
            typeof(object), typeof(DataSourceControl), new PropertyMetadata(null, OnCommandParameterChanged));

        public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register(
            "CommandTarget",
            typeof(object), typeof(DataSourceControl), new PropertyMetadata(null));

        /// <summary>
        /// Handed to the mapping button built in OnApplyTemplate and set to null by Cleanup.
        /// </summary>
        private IMappingControl _mappingControl;
        private MappingButton _mappingButton;
        /// <summary>
        /// Null until OnApplyTemplate builds the text box and again after Cleanup, which is why
        /// both binding setters use a null-conditional call.
        /// </summary>
        private TextBox _bindableTextControl;

        /// <summary>
        /// Last non-null bindings, cached so OnApplyTemplate can apply bindings that were set
        /// before the text box existed.
        /// </summary>
        private Binding _textBinding;
        private Binding _fontStyleBinding;
        /// <summary>
        /// Kept so UnhookCommand removes the exact delegate HookCommand added; a freshly created
        /// lambda would not match and the old subscription would stay.
        /// </summary>
        private EventHandler _canExecuteChangedHandler;
        private StackPanel _topLevelPanel;
        /// <summary>
        /// Chooses between the configuration-pane layout and the stacked layout in OnApplyTemplate.
        /// </summary>
        private readonly bool _forConfigurationPane;
        private string _labelTitle;

        /// <summary>
        /// Stores the arguments only; no visuals are built until the template is applied, so
        /// ChannelErrorVisual and the text box start out null.
        /// </summary>
        public DataSourceControl(IMappingControl mappingControl, bool forConfigurationPane, string labelTitle)
        {
            _mappingControl = mappingControl;
            DefaultStyleKey = typeof(DataSourceControl);
            CommandParameter = new TextCommandParameter();
            _forConfigurationPane = forConfigurationPane;
            _labelTitle = labelTitle;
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

        public ErrorVisual ChannelErrorVisual { get; private set; }

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must supply a StackPanel named PART_Panel, since it is cast directly
            // and used on the next line.
            _topLevelPanel = (StackPanel) GetTemplateChild("PART_Panel");

            // Building only into an empty panel keeps a repeated template application from adding
            // a second button, caption and text box.
            if (_topLevelPanel.Children.Count == 0)
            {
                ColumnDefinition[] columnDefinitions;
                if (_forConfigurationPane)
                {
                    // Configuration pane: button and caption take their natural width, and the
                    // error visual with the text box fills the rest.
                    columnDefinitions = new[]
                    {
                        new ColumnDefinition{Width = GridLength.Auto},
                        new ColumnDefinition{Width = GridLength.Auto},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    };
                }
                else
                {
                    // Other hosts: the error visual stretches and the button keeps its natural
                    // width on the right; the caption is not in this grid.
                    columnDefinitions = new[]
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition{Width = GridLength.Auto},
                    };
                }

                var grid = new Grid();
                EnumerableHelper.AddRange(grid.ColumnDefinitions, columnDefinitions);

                var border = new Border
                {
                    BorderBrush = PlatformBrushes.NIGrayCool81
                };

                // No view model is passed, so the button's ShowPopup skips its selection step and
                // only opens the popup.
                _mappingButton = new MappingButton(_mappingControl, Placement.BottomLeft, null)
                {
                    HardSelected = true, Width = 26, Height = 22
                };

                var labelText = new TextBlock
                {
                    Text = _labelTitle,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = _forConfigurationPane ? new Thickness(4,0,10,0) : new Thickness(0, 7, 0, 2),
                };

                ChannelErrorVisual = new ErrorVisual();
                // The text box is placed inside the error visual's grid named OriginalVisual;
                // First throws if that grid is absent.
                var visualGrid = ChannelErrorVisual.FindVisualChildren<Grid>().First(child => child.Name.Equals("OriginalVisual"));
                visualGrid.Children.Add(new TextBox
                {
                    IsReadOnly = true,
                    BorderThickness = new Thickness(0),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Style = (Style)FindResource(HmiCoreResourceKeys.MappingTextBlockStyleKey),
                });

                // Kept so the binding setters have a target.
                _bindableTextControl = visualGrid.Children.OfType<TextBox>().First();

                // In the configuration pane everything sits in one grid row and the border is
                // invisible (thickness 0).
                if (_forConfigurationPane)
                {
                    grid.Children.Add(_mappingButton);
                    grid.Children.Add(labelText);
                    grid.Children.Add(ChannelErrorVisual);
                    Grid.SetColumn(_mappingButton, 0);
                    Grid.SetColumn(labelText, 1);
                    Grid.SetColumn(ChannelErrorVisual, 2);
                    border.BorderThickness = new Thickness(0);
                }
                // Otherwise the caption is added straight to the stack panel, so it sits above the
                // bordered grid that is added later.
                if(!_forConfigurationPane)
                {
                    _topLevelPanel.Children.Add(labelText);
                    _mappingButton.HorizontalAlignment = HorizontalAlignment.Right;
                    grid.Children.Add(ChannelErrorVisual);
                    grid.Children.Add(_mappingButton);
                    Grid.SetColumn(ChannelErrorVisual, 0);
                    Grid.SetColumn(_mappingButton, 1);
                    border.BorderThickness = new Thickness(1);
                }

                // Applies bindings cached before the template existed; a null cache is skipped by
                // the setters' null check.
                SetTextBinding(_textBinding);
                SetFontStyleBinding(_fontStyleBinding);

                border.Child = grid;
                // Added after any caption, so in the stacked layout the bordered grid comes second
                // in the panel.
                _topLevelPanel.Children.Add(border);
            }
        }

        /// <summary>
        /// Sets the Binding used for Text.
        /// </summary>
        public void SetTextBinding(Binding binding)
        {
            // A null binding is ignored, so this method cannot remove a binding; the previous one
            // stays cached and applied.
            if (binding == null)
            {
                return;
            }

            _textBinding = binding;
            // Before the template has been applied this only caches the binding for
            // OnApplyTemplate.
            _bindableTextControl?.SetBinding(TextBox.TextProperty, binding);
        }

        /// <summary>
        /// Sets the FontStyle binding.
        /// </summary>
        public void SetFontStyleBinding(Binding binding)
        {
            if (binding == null)
            {
                return;
            }

            _fontStyleBinding = binding;
            // Binds the text box's font style, so the mapped text can change style without
            // affecting the caption.
            _bindableTextControl?.SetBinding(FontStyleProperty, binding);
        }

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DataSourceControl)d;
            var oldCommand = (ICommand)e.OldValue;
            var newCommand = (ICommand)e.NewValue;

            // Order: detach from the old command, let BaseCommandParameter react, then attach to
            // the new command.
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
            // Overwrites the stored handler; UnhookCommand runs first in OnCommandChanged, so the
            // previous one has already been removed.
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
            // Enabled state is recomputed from the command source each time the command signals a
            // change.
            IsEnabled = CommandHelpers.CanExecuteCommandSource(this);
        }

        /// <summary>
        /// Unsubscribe from all events
        /// </summary>
        public void Cleanup()
        {
            // Only an AliasBrowserViewModel gets its events cleaned up here; other mapping
            // controls are just released.
            if (_mappingControl is AliasBrowserViewModel browserViewModel)
            {
                browserViewModel.CleanupEvents();
            }

            _mappingControl = null;
            _bindableTextControl = null;
            _textBinding = null;
            _fontStyleBinding = null;
            // Emptying the panel makes the Count == 0 check in OnApplyTemplate pass again if the
            // template is reapplied.
            _topLevelPanel?.Children?.Clear();
        }

        /// <summary>
        /// Shows the mapping popup if it is not already shown and returns
        /// a bool indicating whether it was shown or not
        /// </summary>
        public bool ShowMappingPopup()
        {
            // Returns false before the template has been applied (no button yet) or when the
            // button reports the popup as already open.
            return _mappingButton?.ShowPopup() ?? false;
        }
    }
}
