using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.PanelCommon.Design;
using NationalInstruments.SourceModel;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace NationalInstruments.Hmi.Core.Screen
{
    /// <summary>
    /// This class provides the base implementation for a screen surface model.
    /// </summary>
    public class BaseScreenSurfaceViewModel : PanelViewModel
    {
        /// <summary>
        /// Holds the image path from the previous paint so that errors are reported or cleared only
        /// when the path changes. Without it, every repaint would post the same error again.
        /// </summary>
        private string _lastImagePath = string.Empty;

        /// <summary>Initializes a new instance of the <see cref="T:NationalInstruments.Hmi.Core.Screen.BaseScreenSurfaceViewModel" /> class.</summary>
        /// <param name="model">The model.</param>
        public BaseScreenSurfaceViewModel(Element model)
          : base(model)
        {
            // A weak handler, so the model's message collection does not keep this view model
            // alive.
            WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.AddHandler(model.MessageScope.AllMessages, "CollectionChanged", new EventHandler<NotifyCollectionChangedEventArgs>(OnReportedMessage));
        }

        /// <inheritdoc />
        public override object CreateView() => new ScreenSurfaceCanvas();

        /// <inheritdoc />
        public override bool IsSelectable(PlatformVisual source) => false;

        /// <inheritdoc />
        public override SMSize ViewMinimumSize
        {
            get
            {
                // The view is never smaller than the model's own width and height.
                return SMSize.Union(base.ViewMinimumSize, new SMSize(((VisualModel)this.Model).Width, ((VisualModel)this.Model).Height));
            }
        }

        /// <inheritdoc />
        protected override void SetProperty(PropertySymbol identifier, object value)
        {
            string localName = identifier.Name;
            switch (localName)
            {
                case ScreenSurfaceModel.ImagePathName:
                    // Image path and color are painted directly and never passed to the base.
                    // Width and Height are painted and also passed to the base.
                    this.PaintBackground((string)value);
                    break;
                case ScreenSurfaceModel.BackgroundColorName:
                    Brush backgroundColor = ((SMBrush)value).ToBrush();
                    PaintBackground(backgroundColor);
                    break;
                case "Width":
                case "Height":
                    // the panel width and height changes but the background remains and therefore need to be repainted
                    PaintBackground();
                    base.SetProperty(identifier, value);
                    break;
                default:
                    base.SetProperty(identifier, value);
                    break;
            }
        }

        /// <summary>
        /// This function is called by a new error or warning is reported. 
        /// It flashes the messages window if possible.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The notify collation changed event args.</param>
        protected virtual void OnReportedMessage(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only additions bring up the message window. Removals and clears do nothing.
                var site = Shell.DocumentEditSite.GetEditSite(this.View);
                if (site != null)
                {
                    FrameworkElement element = site.ShowToolWindow(Shell.StandardToolWindowIDs.MessageWindowID, true);
                    element.FlashPlacedFrameworkElement(null);
                }
            }
        }

        private void RegisterError(string error)
        {
            // Errors are reported only when the model belongs to a base screen. The report is
            // posted at error-reporting priority instead of being raised inline during the paint.
            if (BaseScreenModel.GetBaseScreen(Model) != null)
            {
                Host.BeginInvoke(PriorityGroups.ErrorReportingPriority, () =>
                {
                    Model.ReportError(nameof(NationalInstruments.Hmi.Core.Resources.LocalizedStrings.ScreenException), null, NationalInstruments.CommonModel.MessageDescriptor.Empty, error);
                });
            }
        }

        private void ClearErrorsByCategory(string category)
        {
            Host.BeginInvoke(PriorityGroups.ErrorReportingPriority, () =>
            {
                // The model or its scope may be gone by the time the posted action runs, so both
                // are checked again here.
                var messageGroupScope = Model?.MessageScope;
                if (messageGroupScope == null)
                {
                    return;
                }
                messageGroupScope.AllMessages.ClearByCategory(category);
            });
        }

        private void PaintBackground(string imagePath, Brush backgroundColor)
        {
            // Composes the background color and the image centered at its natural pixel size. The
            // color fills the whole brush, and the image is sized as a fraction of the panel.
            Panel panel = (Panel)ProxiedElement;

            // we cannot override either of these values just by setting the brush
            if (panel.ActualHeight < 1 && panel.ActualWidth < 1)
            {
                // Before layout both actual sizes are 0, which would divide by zero below.
                // Painting is deferred until the first size change. The last path is not updated
                // on this path.
                panel.SizeChanged += CanvasInitialized;
                return;
            }

            if (!string.IsNullOrEmpty(imagePath))
            {
                // Define a local debug failure method for readability.
                Action<Exception> downloadImageFailureMethod = e =>
                {
                    //Don't spam the user and check to see that the path is not updated.
                    if (imagePath != _lastImagePath)
                    {
                        RegisterError(e.Message);
                    }
                    panel.Background = backgroundColor;                    
                };  
                try
                {
                    ImageSource imageSource = new BitmapImage(new Uri(imagePath));
                    DrawingBrush brush = new DrawingBrush();
                    DrawingGroup drawingGroup = new DrawingGroup();

                    drawingGroup.Children.Add(new GeometryDrawing(
                        backgroundColor,
                        null,
                        new RectangleGeometry(
                            new Rect(0, 0, 1, 1))));

                    double rectangleWidth;
                    double xOffset;
                    //figure out the centering on X-axis
                    if (imageSource.Width > panel.ActualWidth)
                    {
                        rectangleWidth = 1;
                        xOffset = 0;
                    }
                    else
                    {
                        // Offsets and sizes are relative to the panel, with the panel spanning 0
                        // to 1. For example, a 200 px image on an 800 px panel gets offset
                        // (800-200)/1600 = 0.375 and width 0.25. An image larger than the panel
                        // fills the full axis and is scaled down to fit it.
                        xOffset = (panel.ActualWidth - imageSource.Width) / (2 * panel.ActualWidth);
                        rectangleWidth = imageSource.Width / panel.ActualWidth;
                    }

                    double rectangleHeight;
                    double yOffset;
                    //figure out the centering on Y-axis
                    if (imageSource.Height > panel.ActualHeight)
                    {
                        rectangleHeight = 1;
                        yOffset = 0;
                    }
                    else
                    {
                        yOffset = (panel.ActualHeight - imageSource.Height) / (2 * panel.ActualHeight);
                        rectangleHeight = imageSource.Height / panel.ActualHeight;
                    }
             
                    //create imageDrawing
                    ImageDrawing imageDrawing = new ImageDrawing(
                        imageSource,
                        new Rect(xOffset, yOffset, rectangleWidth, rectangleHeight));

                    //add drawings to drawingGroup
                    drawingGroup.Children.Add(imageDrawing);

                    //draw the image on the brush
                    brush.Drawing = drawingGroup;

                    //Update Background
                    panel.Background = brush;
                    // The image loaded, so any earlier screen error is cleared, but only when the
                    // path changed.
                    if (imagePath != _lastImagePath)
                    {
                        ClearErrorsByCategory(nameof(NationalInstruments.Hmi.Core.Resources.LocalizedStrings.ScreenException));
                    }
                }
                catch (UriFormatException)
                {
                    // A path that is not a valid URI falls back to the color without reporting an
                    // error.
                    panel.Background = backgroundColor;
                    //Don't spam the user and check to see that the path is not updated.
                    if (imagePath != _lastImagePath)
                    {
                        ClearErrorsByCategory(nameof(NationalInstruments.Hmi.Core.Resources.LocalizedStrings.ScreenException));
                    }
                }
                catch (NotSupportedException)
                {
                    // Failed to process image file given.
                    //Don't spam the user and check to see that the path is not updated.
                    if (imagePath != _lastImagePath)
                    {
                        RegisterError(LocalizedStrings.InvalidImageType);
                    }
                    panel.Background = backgroundColor;
                }
                catch (IOException e)
                {
                    // Failed to read the image
                    downloadImageFailureMethod.Invoke(e);
                }
            }
            else
            {
                panel.Background = backgroundColor;
                //Don't spam the user and check to see that the path is not updated.
                if (imagePath != _lastImagePath)
                {
                    ClearErrorsByCategory(nameof(NationalInstruments.Hmi.Core.Resources.LocalizedStrings.ScreenException));
                }
            }
            // Set after every outcome, success or failure, so the next paint of the same path
            // stays quiet.
            _lastImagePath = imagePath;
        }

        #region Event Handlers

        private void CanvasInitialized(object sender, EventArgs e)
        {
            // Repaints with the model's current values, because the arguments of the deferred call
            // may be stale by now.
            PaintBackground();

            //we only need this event to be fired once after canvas is loaded.
            ((Panel)ProxiedElement).SizeChanged -= CanvasInitialized;
        }
        #endregion
        #region Helper Functions

        private void PaintBackground()
        {
            this.PaintBackground(((IBackgroundCanvasModel)this.Model).ImagePath, ((IBackgroundCanvasModel)this.Model).BackgroundColor.ToBrush());
        }

        private void PaintBackground(string imagePath)
        {
            this.PaintBackground(imagePath, ((IBackgroundCanvasModel)this.Model).BackgroundColor.ToBrush());
        }

        private void PaintBackground(Brush backgroundColor)
        {
            this.PaintBackground(((IBackgroundCanvasModel)this.Model).ImagePath, backgroundColor);
        }

        #endregion
        /// <inheritdoc />
        public override void ComponentAdded(Element owner, Element newComponent, int insertedAtIndex, TransactionItem transactionItem)
        {
            base.ComponentAdded(owner, newComponent, insertedAtIndex, transactionItem);
            // Newly added controls are told about the connection only while the runtime is
            // connected, and only when they are added directly to this surface.
            if (Host.ActiveRunTimeServiceProvider().Status != RunTimeProviderStatus.Connected)
            {
                return;
            }
            if (owner == Model)
            {
                var valuesService = newComponent.GetSelfAndDescendantsWithService<IDataEngineStateChangeObserver>();
                // ToList takes a snapshot before the asynchronous calls start. Those calls are not
                // awaited, so a failure in one does not stop the others.
                foreach (IDataEngineStateChangeObserver service in valuesService.ToList())
                {
                    // This is a fire-and-forget call since we don't want to await the asynchronous return value.
                    AsyncHelpers.IgnoreAwait(service.OnConnectedAsync());
                }
            }
        }
    }
}
