using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NationalInstruments.CommonModel;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.SourceModel;
using static NationalInstruments.Hmi.Core.Resources.LocalizedStrings;

namespace NationalInstruments.Hmi.Core.Screen
{
	/// <summary>
	/// Defines the ScreenCanvasViewModel
	/// </summary>
    public class BackgroundCanvasViewModel : CanvasViewModel
    {
        #region Const Strings

        /// <summary>
        /// Registering and clearing screen errors both use this category, so clearing removes only
        /// background image errors.
        /// </summary>
        private const string ScreenExceptionMessageCategory = "ScreenException";

        #endregion

		#region Fields

		/// <summary>
		/// Stores our last painted path, so we don't show errors if we try to paint the same bad path repeatedly.
		/// </summary>
		private string _lastImagePath = string.Empty;

		#endregion

		/// <summary>
		/// Constructs the canvas view model.
		/// </summary>
		/// <param name="model">The model.</param>
        public BackgroundCanvasViewModel(Element model) : base(model)
        {
        }
        
        /// <summary>
        /// Gets the URI that identifies foreground bitmap.
        /// </summary>
        protected override ResourceUri ForegroundUri
        {
            get
            {
                // The foreground resource is looked up by path inside the assembly of
                // RefnumControlFactory.
                return new ResourceUri(typeof(RefnumControlFactory), "Resources/FrontPanel/NeutralCanvas");
            }
        }

		/// <summary>
		/// Paints the specified background image, if possible, or the background color if the image cannot be found.
		/// </summary>
		/// <param name="imagePath">The image path</param>
		/// <param name="backgroundColor">The background color</param>
		private void PaintBackground(string imagePath, Brush backgroundColor)
		{
			var panel = (Panel)ProxiedElement;

			// If the panel we're trying to paint on are both very small, don't bother, do that when the size changes.
			// Otherwise, we end up with several repaints and when the window is loading tons of panels
			// end up stalling their entire UI thread painting something that's not even big enough
			// to display yet. Hook SizeChanged to this method to retry painting when the window is big
			// enough.
			if ((panel.ActualHeight < 1) && (panel.ActualWidth < 1))
			{
				// CanvasInitialized removes this handler after it runs, so the retry happens only
				// once for each time the panel is found too small.
				panel.SizeChanged += CanvasInitialized;
				// Returns before _lastImagePath is updated, so the repaint after the size change
				// still reports or clears errors for this path.
				return;
			}

			// If an image path is given, try to paint the image over the background color,
			//  registering an error if the image cannot be loaded.
			if (!string.IsNullOrEmpty(imagePath))
			{
				Action<Exception> registerAndPaint = (exception) =>
				{
					// Comparing with _lastImagePath keeps the same bad path from being reported
					// again on each repaint, for example on resize.
					if (imagePath != _lastImagePath)
						RegisterError(exception.Message);
					panel.Background = backgroundColor;
				};

				// Try to load the image.
				try
				{
					// An ordinary file path like C:\a.png is a valid absolute URI; a relative path
					// throws UriFormatException.
					ImageSource image = new BitmapImage(new Uri(imagePath));
					var drawingBrush = new DrawingBrush();
					var backgroundDrawGroup = new DrawingGroup();

					// first add the background color
					backgroundDrawGroup.Children.Add(new GeometryDrawing(backgroundColor, null,
						new RectangleGeometry(new Rect(0, 0, 1, 1))));

					// if the screen is wider or taller than the image size then
					// make corresponding adjustments to the size (0-1, fraction of the screen) and position 
					// of the Image Drawing to crop it around the center
					double width, left;

					// When the image is larger than the panel, it fills the full unit range and is
					// scaled down to fit rather than cropped.
					if (image.Width > panel.ActualWidth)
					{
						width = 1;
						left = 0;
					}
					else
					{
						// The image is centred in unit space. A 200-wide image on a 500-wide panel
						// gives left = 300/1000 = 0.3 and width = 0.4.
						left = (panel.ActualWidth - image.Width) / (2 * panel.ActualWidth);
						width = image.Width / panel.ActualWidth;
					}

					double height, top;

					if (image.Height > panel.ActualHeight)
					{
						height = 1;
						top = 0;
					}
					else
					{
						top = (panel.ActualHeight - image.Height) / (2 * panel.ActualHeight);
						height = image.Height / panel.ActualHeight;
					}

					// then add the image
					var idOblong = new ImageDrawing(image, new Rect(left, top, width, height));
					backgroundDrawGroup.Children.Add(idOblong);

					drawingBrush.Drawing = backgroundDrawGroup;
					// The brush's Viewbox defaults to the drawing's bounds. The colour rectangle
					// fixes those bounds at 0..1, so the image keeps its fraction of the panel.
					panel.Background = drawingBrush;

					// Don't bother clearing errors every time.
					if (imagePath != _lastImagePath)
						ClearErrorsByCategory(ScreenExceptionMessageCategory);
				}
				catch (UriFormatException)
				{
					// The path is not a valid URI, so just use the background color.
					panel.Background = backgroundColor;
					
					// Don't bother clearing errors every time.
					if (imagePath != _lastImagePath)
						ClearErrorsByCategory(ScreenExceptionMessageCategory);
				}
				catch (NotSupportedException)
				{
					// An unreadable image format is reported with a fixed localized message rather
					// than the exception text.
					if (imagePath != _lastImagePath)
						RegisterError(LocalizedStrings.InvalidImageType);
					panel.Background = backgroundColor;
				}
				catch (IOException e)
				{
					// IO failures, such as a missing file, report the exception's own message.
					registerAndPaint(e);
				}
			}
			else  // No Image for Canvas
			{
				panel.Background = backgroundColor;

				// Don't bother clearing errors every time.
				if (imagePath != _lastImagePath)
					ClearErrorsByCategory(ScreenExceptionMessageCategory);
			}

			// Updated after every paint that gets this far, so the next call only reports or
			// clears errors when the path has changed.
			_lastImagePath = imagePath;
		}

		/// <summary>
		/// When the canvas is initialized and finally has size, paint it.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event arguments.</param>
		private void CanvasInitialized(object sender, EventArgs e)
		{
			// This repaints using the model's current values rather than the arguments of the
			// deferred call.
			PaintBackground();
			((Panel)ProxiedElement).SizeChanged -= CanvasInitialized;
		}

		/// <summary>
		/// Get the background color and image path, then paint the background.
		/// </summary>
		private void PaintBackground()
		{
			// The model must implement IBackgroundCanvasModel, or the cast throws.
			PaintBackground(((IBackgroundCanvasModel)Model).ImagePath, ((IBackgroundCanvasModel)Model).BackgroundColor.ToBrush());
		}

		/// <summary>
		/// Get the background color, with the specified path, then paint the background.
		/// </summary>
		/// <param name="imagePath">The path to image</param>
		private void PaintBackground(string imagePath)
		{
			PaintBackground(imagePath, ((IBackgroundCanvasModel)Model).BackgroundColor.ToBrush());
		}

		/// <summary>
		/// Paint the background with the specified background color, using the canvas model for location.
		/// </summary>
		/// <param name="backgroundColor">The background color</param>
		private void PaintBackground(Brush backgroundColor)
		{
			PaintBackground(((IBackgroundCanvasModel)Model).ImagePath, backgroundColor);
		}

		/// <summary>
		/// Clears any error of the specified category from the host associated with the model.
		/// </summary>
		/// <param name="category">The category of error to clear.</param>
		private void ClearErrorsByCategory(string category)
		{
			// Clearing is queued at error-reporting priority so it runs in order with errors
			// queued by RegisterError.
			Host.BeginInvoke(PriorityGroups.ErrorReportingPriority, () =>
			{
				var messageScope = ((Element)Model).MessageScope;
				if (messageScope != null)
				{
					messageScope.AllMessages.ClearByCategory(category, null);
				}
			}, "ClearErrorsByCategory");
		}
		
		/// <summary>
		/// Registers an error to the error list, if the model belongs to a screen.
		///  BeginInvoke with ErrorReportingPriority to properly receive errors in the error list.
		/// </summary>
		/// <param name="error">The error to be displayed.</param>
		private void RegisterError(string error)
		{
            // Errors are dropped when the model has no screen ancestor.
            if ((BaseScreenModel.GetBaseScreen(Model) != null))
            {
                Host.BeginInvoke(PriorityGroups.ErrorReportingPriority, () =>
                {
                    ((Element)Model).ReportError(ScreenExceptionMessageCategory, (NationalInstruments.SourceModel.Element)null, MessageDescriptor.Empty, error);
                }, "RegisterError");
            }
        }

		/// <summary>
		/// Overridden to paint the background or set the size, if the size is changed.
		/// </summary>
		/// <param name="identifier">The identifier.</param>
		/// <param name="value">The value.</param>
		protected override void SetProperty(PropertySymbol identifier, object value)
		{
			string name = identifier.Name;
			switch (name)
			{
				// The view is repainted from the incoming value. These two cases do not call
				// base.SetProperty.
				case BackgroundCanvasModel.ImagePathName:
					PaintBackground((string)value);
					break;
				case BackgroundCanvasModel.BackgroundColorName:
					Brush color = ((SMBrush)value).ToBrush();
					PaintBackground(color);
					break;
				case "Height":
				case "Width":
					// The first repaint happens before base applies the new size, so it uses the panel's
					// current ActualWidth and ActualHeight. The panel is repainted again once its size changes.
					PaintBackground();
					((Panel)ProxiedElement).SizeChanged -= CanvasInitialized;
					((Panel)ProxiedElement).SizeChanged += CanvasInitialized;
					base.SetProperty(identifier,value);
					break;
				default:
					base.SetProperty(identifier, value);
					break;
			}
		}

		/// <summary>
		/// Overridden to add the canvas background image properties. Used to configure a screen in the configuration pane.
		/// </summary>
		/// <param name="context">The command presentation context.</param>
		public override void CreateCommandContent(ICommandPresentationContext context)
		{
			base.CreateCommandContent(context);
			using (context.AddConfigurationPaneContent())
			{
				using (context.AddGroup(ConfigurationPaneCommands.VisualStyleGroupCommand))
				{
					context.Add(CanvasCommands.SetImagePathCommand);
                    context.Add(CanvasCommands.RemoveImagePathCommand);
					// ColorOnly = false lets the background editor offer brushes, not only solid
					// colours.
					context.Add(CanvasCommands.BackgroundBrushCommand, new ColorBoxFactory { ColorOnly = false });
				}

				using (context.AddGroup(ConfigurationPaneCommands.LayoutGroupCommand))
				{
					SizeEditorHelpers.AddSizeEditor(context);
				}
			}
		}
   }
}
