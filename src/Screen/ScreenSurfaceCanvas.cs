using System.ComponentModel;
using NationalInstruments.Core;
using NationalInstruments.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Screen;

namespace NationalInstruments.Hmi.Core.Screen
{
	/// <summary>
	/// Defines the canvas which the screen surface sits in, as the canvas is different in Probe than the
	/// DSE it needs to be specified somehow.
	/// </summary>
	public class ScreenSurfaceCanvas : GuidelinePanel
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public ScreenSurfaceCanvas()
		{
			// Focusable is needed so Focus() in the mouse handler can take keyboard focus onto the
			// canvas itself.
			this.SetFocusable(true);
			// Handles the direct event; a child that marks the click as handled keeps this handler
			// from running.
			this.MouseLeftButtonDown += this.HandleMouseLeftButtonDown;
			// by default design-time view controls are centered
			this.HorizontalAlignment = HorizontalAlignment.Center;
			// Centring the canvas in its host only works while the canvas has a finite size, since
			// Stretch would ignore the alignment.
			this.VerticalAlignment = VerticalAlignment.Center;
			this.Background = Brushes.White;
			// Clipping keeps controls dragged past the edge from painting outside the screen area.
			this.ClipToBounds = true;
			// A fresh name scope keeps names registered by controls on this surface separate from
			// names in the enclosing tree, so equal names on two screens do not collide.
			NameScope.SetNameScope(this, new NameScope());
			this.AllowDrop = true;
			// Resources
			this.SetResourceReference(StyleProperty, "ScreenSurfaceCanvasStyle");
		}

		/// <summary>
		/// Get or set whether the screen surface should resize itself.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public ScreenSurfaceResizeMode ScreenSurfaceResizeMode
		{
			// The default is FixedSize, from the registration metadata below.
			get { return (ScreenSurfaceResizeMode)GetValue(ScreenSurfaceResizeModeProperty); }
			set { SetValue(ScreenSurfaceResizeModeProperty, value); }
		}

		/// <summary>
		/// Get or set the control skin.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string ControlSkin
		{
			get { return (string)GetValue(ControlSkinProperty); }
			set { SetValue(ControlSkinProperty, value); }
		}

		/// <summary>
		/// Handle a mouse left button down, setting focus if this panel does not have focus.
		/// Set focus to this panel if the panel is not already focus and the current keyboard
		/// focus ancestors is a member of this panel.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
		/// <remarks>
		/// This allows focus to only be set if the mouse goes down directly over this panel, or over a child that is
		/// a member of this panel who also happens to be a Panel. This allows, for instance, a group in a graph to steal
		/// focus, but not a TextBlock.
		/// </remarks>
		private void HandleMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Grab the currently focused element
			var currentlyFocusedElement = KeyboardHelpers.FocusedElement;

			// the canvas should receive focus consistently
			// if nothing receives focus then it defaults to the last element with focus which leads to the screen
			// always being the parent of whatever control was clicked on
			if ((currentlyFocusedElement == null) ||
				(this.IsAncestorOf(currentlyFocusedElement) &&
				(Mouse.DirectlyOver is System.Windows.Controls.Panel)))
			{
				// Focus is taken when nothing has it, or when focus sits inside this canvas and
				// the click landed on a Panel; a click on a non-Panel child such as a TextBlock
				// leaves focus where it is.
				Focus();
			}
		}

        /// <summary>
        /// Identifies the <see cref="ControlSkin"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ControlSkinProperty =
            DependencyProperty.Register("ControlSkin", typeof(string), typeof(ScreenSurfaceCanvas), null);

		/// <summary>
		/// Identifies the <see cref="ScreenSurfaceResizeMode"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ScreenSurfaceResizeModeProperty = DependencyProperty.Register(
			"ScreenSurfaceResizeMode",
			typeof(ScreenSurfaceResizeMode),
			typeof(ScreenSurfaceCanvas),
			new PropertyMetadata(ScreenSurfaceResizeMode.FixedSize));
	}
}
