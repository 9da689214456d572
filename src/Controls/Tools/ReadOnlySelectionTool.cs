using NationalInstruments.Core;
using NationalInstruments.Design;
using System.Windows;
using System.Windows.Input;

namespace NationalInstruments.Hmi.Core.Controls.Tools
{
    /// <summary>
    /// Designer tool that forwards mouse moves and left button presses to its view model.
    /// </summary>
    public class ReadOnlySelectionTool : DesignerTool
    {
        #region Dependency Properties

        /// <summary>
        /// Identifies the ReadOnlySelectionTool dependency property.
        /// </summary>
        public static readonly DependencyProperty ReadOnlySelectionToolProperty =
            DependencyProperty.Register(
                "ReadOnlySelectionTool",
                typeof(ReadOnlySelectionTool),
                typeof(DesignerEditControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the ReadOnlySelectionTool class.
        /// </summary>
        /// <param name="viewModel">The viewModel of the Tool.</param>
        public ReadOnlySelectionTool(ReadOnlySelectionToolViewModel viewModel)
            : base(viewModel)
        {
            // Only mouse moves and left button presses are forwarded to the view model.
            MouseMove += HandleMouseMove;
            MouseLeftButtonDown += HandleMouseLeftButtonDown;
        }

        #endregion // Construction

        #region Public Properties
        /// <summary>
        /// Returns the ReadOnlySelectionToolViewModel of the visual tree. 
        /// </summary>
        /// <param name="source">Any view element in the visual tree.</param>
        /// <returns>The current view model.</returns>
        public static ReadOnlySelectionToolViewModel ReadOnlySelectionToolViewModel(FrameworkElement source)
        {
            // The source must be a PlatformVisual or the cast throws; the result is null when no
            // designer is found.
            var designer = (PlatformVisual)source;
            return DesignerEditControl.GetDesigner(designer)?.FindTool<ReadOnlySelectionToolViewModel>();
        }

        /// <summary>
        /// Gets the view model.
        /// </summary>
        public new ReadOnlySelectionToolViewModel ViewModel
        {
            // The cast assumes the tool was built with a ReadOnlySelectionToolViewModel, as the
            // constructor requires.
            get { return (ReadOnlySelectionToolViewModel)base.ViewModel; }
        }

        #endregion


        #region Event Handling

        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            ViewModel.ProcessMouseMove(new UIPosition(this, e));
        }

        private void HandleMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            ViewModel.ProcessMouseLeftButtonDown(new UIPosition(this, e));
        }

        #endregion // Event Handling
    }
}
