using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using NationalInstruments.Core;
using NationalInstruments.Controls.Shell;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// Represents a Control that is utilized a median in selecting channels of interest.
    /// </summary>
    public class AliasBrowserControl : Control
    {
        #region Fields + Dependency Properties

        /// <summary>
        /// OpacityForDisabledItemsProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty OpacityForDisabledItemsProperty =
            DependencyProperty.Register(nameof(OpacityForDisabledItems), typeof(double), typeof(AliasBrowserControl), new PropertyMetadata(0.45));

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for AliasBrowserControl.
        /// </summary>
        public AliasBrowserControl()
        {
            DefaultStyleKey = typeof(AliasBrowserControl);

            // A weak handler keeps the control collectable if Loaded never fires again.
            WeakEventManager<AliasBrowserControl, RoutedEventArgs>.AddHandler(this, nameof(FrameworkElement.Loaded), OnAliasBrowserControlLoaded);
        }

        #endregion Constructor

        #region Overrides and Accessors

        /// <summary>
        /// Filtered Tree View type.
        /// </summary>
        public FilteredTreeView FilteredTreeView { get; private set; }

        /// <summary>
        /// Gets the popup that the control is contained in, if any.
        /// </summary>
        public Popup PopupControl
        {
            get
            {
                // Assumes the control sits directly in a Popup; any other parent gives null.
                var parent = LogicalTreeWalker.GetParent(this);   // Border -> Popup

                return parent != PlatformVisual.NullVisual ? parent.Visual as Popup : null;
            }
        }
        
        /// <summary>
        /// Gets or sets the opacity value of disabled items.
        /// </summary>
        public double OpacityForDisabledItems
        {
            get { return (double)this.GetValue(OpacityForDisabledItemsProperty); }
            set { this.SetValue(OpacityForDisabledItemsProperty, value); }
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            #region AssignChildElements

            // Throws an InvalidCastException if the template part has another type, and the lines
            // below throw a NullReferenceException if it is missing.
            this.FilteredTreeView = (FilteredTreeView)this.GetTemplateChild("PART_FilteredTreeView");
            #endregion AssignChildElements

            var uri = new System.Uri("/NationalInstruments.PlatformFramework;component/Themes/generic.xaml", System.UriKind.Relative);
            var resource = new ResourceDictionary { Source = uri };
            this.FilteredTreeView.Resources.MergedDictionaries.Add(resource);
            this.FilteredTreeView.ToolbarVisibleInListMode = true;
            this.FilteredTreeView.SelectAllButtonVisible = true;
            this.FilteredTreeView.TreeViewItemTemplate = this.FindResource(HmiCoreResourceKeys.FilteredTreeViewDataTemplateKey) as HierarchicalDataTemplate;
            // The messages are copied once when the template is applied, so setting them later has
            // no effect on the tree view.
            this.FilteredTreeView.NoItemsMessage = this.NoItemsMessage;
            this.FilteredTreeView.NoItemsMessageDescription = this.NoItemsMessageDescription;
            // The tree view's readonly opacity is moved to this control and then reset to 1, so
            // the tree view no longer dims items itself. This control's opacity then takes over.
            this.OpacityForDisabledItems = this.FilteredTreeView.OpacityForReadonlyItem;
            this.FilteredTreeView.OpacityForReadonlyItem = 1 ;
        }

        /// <summary>
        /// Gets or sets the no items message for filtered tree view.
        /// </summary>
        public string NoItemsMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the no items message description for filtered tree view.
        /// </summary>
        public string NoItemsMessageDescription
        {
            get;
            set;
        }

        private void OnAliasBrowserControlLoaded(object sender, RoutedEventArgs e)
        {
            // The control must be placed in the popup by the time Loaded fires, or outside clicks
            // will not close it.
            if (this.PopupControl != null)
            {
                WeakEventManager<Popup, MouseButtonEventArgs>.AddHandler(this.PopupControl, nameof(UIElement.PreviewMouseDown), OnPopupPreviewMouseDown);
            }

            // Depends on OnApplyTemplate having run before Loaded fires.
            if (this.FilteredTreeView != null)
            {
                // Register for 'Return' and 'Esc' KeyDown events
                WeakEventManager<FilteredTreeView, KeyEventArgs>.AddHandler(this.FilteredTreeView, nameof(UIElement.PreviewKeyDown), OnFilteredTreeViewPreviewKeyDown);
                // Set focus to the search box.
                this.FilteredTreeView.FocusOnSearchBox();
            }
        }

        private void OnPopupPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.IsMouseOver)
            {
                // Close the flyout when user clicks outside of the control.
                CloseFlyout();
                // Marks the click handled so it does not reach the element beneath the popup.
                e.Handled = true;
            }
        }

        private void OnFilteredTreeViewPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Close the Flyout on Pressing the Return Key
            if (e.Key == Key.Return)
            {
                // Close the flyout as 'Return' key is pressed in the search box in a **tunneling fashion** (preview event)
                CloseFlyout();
            }
            else if (e.Key == Key.Escape)
            {
                // Close the flyout as 'Esc' key is pressed in the search box in a **tunneling fashion** (preview event)
                CloseFlyout();
            }
        }
        
        /// <summary>
        /// Closes the flyout control.
        /// </summary>
        public void CloseFlyout()
        {
            // Reads the parent on each access; after Child is set to null the control is detached,
            // so later calls find no popup.
            if (PopupControl != null)
            {
                PopupControl.IsOpen = false;
                // Detaching the child lets the control be released once the popup closes.
                PopupControl.Child = null;
            }
        }

        #endregion
    }
}
