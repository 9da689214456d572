using System.Windows;
using System.Windows.Controls;
using NationalInstruments.Composition;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// The button that opens the mapping editor.
    /// </summary>
    public class MappingButton : Control
    {
        /// <summary>
        /// Read-only. It is set only in OnMappingControlChanged and mirrors the mapping control's
        /// IconPath.
        /// </summary>
        private static readonly PlatformDependencyPropertyKey _iconPathPropertyKey =
            PlatformDependencyProperty.RegisterReadOnly<string>(nameof(IconPath), typeof(MappingButton), null);

        /// <summary>
        /// Represents the IconPath.
        /// </summary>
        public static readonly PlatformDependencyProperty IconPathProperty = _iconPathPropertyKey.Property;

        /// <summary>
        /// Represents the HardSelected property.
        /// </summary>
        public static readonly PlatformDependencyProperty HardSelectedProperty =
            PlatformDependencyProperty.Register<bool>(nameof(HardSelected), typeof(MappingButton), false);

        /// <summary>
        /// Represents the MappingControl property.
        /// </summary>
        public static readonly PlatformDependencyProperty MappingControlProperty =
            PlatformDependencyProperty.Register<IMappingControl>(nameof(MappingControl), typeof(MappingButton), null,
                (source, args) => OnMappingControlChanged(source, args));

        private readonly Placement _placement;
        private readonly IElementViewModel _viewModel;

        /// <summary>
        /// Gets the popup control. Null if the popup is hidden.
        /// </summary>
        internal PopupControl Popup { get; private set; }

        /// <summary>
        /// Gets the icon path.
        /// </summary>
        /// <value>
        /// The path for the button icon to use.
        /// </value>
        public string IconPath
        {
            get => (string)GetValue(IconPathProperty);
            private set => SetValue(_iconPathPropertyKey, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the button should be hard selected
        /// </summary>
        public bool HardSelected
        {
            get => (bool)GetValue(HardSelectedProperty);
            set => SetValue(HardSelectedProperty, value);
        }

        /// <summary>
        /// Gets the mapping control.
        /// </summary>
        public IMappingControl MappingControl
        {
            get => (IMappingControl)GetValue(MappingControlProperty);
            set => SetValue(MappingControlProperty, value);
        }

        public MappingButton(IMappingControl mappingControl, Placement placement, IElementViewModel viewModel)
        {
            _placement = placement;
            // Assigning through the dependency property runs OnMappingControlChanged, so IconPath
            // is already filled when construction ends.
            MappingControl = mappingControl;
            _viewModel = viewModel;

            DefaultStyleKey = typeof(MappingButton);
            ButtonPressedCommand = new ShellRelayCommand(ButtonPressed, CanPressButton);
        }

        /// <summary>
        /// Command associated with pressing the button that will show the DataSource mapping control
        /// </summary>
        public ICommandEx ButtonPressedCommand { get; }

        /// <summary>
        /// The command is enabled only with a mapping control, which ShowPopup needs because it
        /// reads MappingControl.Visual.
        /// </summary>
        internal bool CanPressButton(ICommandParameter parameter, ICompositionHost host, DocumentEditSite site)
        {
            return MappingControl != null;
        }

        internal void ButtonPressed(ICommandParameter parameter, ICompositionHost host, DocumentEditSite site)
        {
            ShowPopup();
        }

        /// <summary>
        /// Show the mapping popup and returns a bool indicating whether
        /// it was shown.
        /// </summary>
        internal bool ShowPopup()
        {
            // A non-null Popup means one is open. It is cleared only in OnPopupClosed, so a second
            // press while it is open does nothing.
            if (Popup != null)
            {
                return false;
            }

            // Executing selection in soft selection.
            if (_viewModel != null)
            {
                // Selecting the element as a hard selection makes the element whose button opened
                // the popup the current selection.
                var st = SelectionToolViewModel.GetSelectionTool(_viewModel);
                st?.SelectItem(_viewModel, true, DesignerSelectionMode.HardSelect);
            }

            var visual = MappingControl.Visual;

            // With StaysOpen false, clicking outside closes the popup and raises Closed, which
            // resets Popup.
            Popup = new PopupControl { StaysOpen = false };
            Popup.Closed += OnPopupClosed;

            return Popup.ShowPopup(visual, this, _placement);
        }

        private void OnPopupClosed(object sender, object e)
        {
            // Unsubscribing and clearing Popup lets the next ShowPopup create a fresh popup. The
            // mapping control drops its events on every close.
            Popup.Closed -= OnPopupClosed;
            MappingControl?.CleanupEvents();
            Popup = null;
        }

        private static void OnMappingControlChanged(PlatformVisual source,
            DependencyPropertyChangedEventArgs args)
        {
            var control = source.AsType<MappingButton>();
            control.IconPath = control.MappingControl?.IconPath;
        }
    }
}
