using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using NationalInstruments.Controls;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Screen;
using System.Text;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// This wrapper class contains a border and a text block in it and is used to modify UI of the plot popup on mouse move and on mouse wheel events.
    /// </summary>
    internal class PlotPopupInfo
    {
        /// <summary>
        /// Trimmed from the joined text so the trailing line break added after the last entry does
        /// not leave an empty line in the popup.
        /// </summary>
        private static readonly char[] _whiteSpace = new char[] { '\n', '\r', ' ' };

        #region Private Constants
        /// <summary>
        /// The popup's position math subtracts this margin and the border width twice, once per
        /// side, so changing either value moves where the popup flips.
        /// </summary>
        private const double MarginThickness = 3.0;
        private const double BorderThickness = 1.0;
        private const double DefaultXPopupOffset = 10.0;
        private const double DefaultYPopupOffset = 20.0;
        private const double AlternatePopupOffset = -5.0;
        #endregion

        #region Private Variables
        private readonly TextBlock _plotPopupInfoTextBlock;
        private Graph _graph;
        #endregion

        #region Public members
        /// <summary>
        /// Creates a visual representation of <see cref="PlotPopupInfo"/>.
        /// </summary>
        /// <returns>A bordered visual.</returns>
        public Border PlotPopupInfoVisual { get; private set; }
        #endregion

        #region Constructors
        public PlotPopupInfo()
        {
            _plotPopupInfoTextBlock = new TextBlock
                {
                    Margin = new Thickness(MarginThickness)
                };
            PlotPopupInfoVisual = CreatePlotPopupInfo();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds PlotPopupInfo view to the logical tree of the given graph.
        /// </summary>
        /// <param name="graph">The graph below which the plot popup info should be added.</param>
        public void AddToVisualTree(Graph graph)
        {
            // Kept so PositionPopupNextToMouse can find the graph; it is cleared again by
            // RemoveFromVisualTree.
            _graph = graph;
            Panel parenOfPlotPopupInfoVisual = PlotPopupInfoVisual.Parent as Panel;
            // A visual can have only one logical parent, so it is detached from any earlier panel
            // before it is added to this graph's panel.
            if (parenOfPlotPopupInfoVisual != null && parenOfPlotPopupInfoVisual.Children.Contains(PlotPopupInfoVisual))
            {
                parenOfPlotPopupInfoVisual.Children.Remove(PlotPopupInfoVisual);
            }

            GetParentOfGraphsContentPresenter(graph).Children.Add(PlotPopupInfoVisual);
        }

        /// <summary>
        /// Removes PlotPopupInfo view from the logical tree of the given graph.
        /// </summary>
        /// <param name="graph">The graph from which the plot popup info should be removed.</param>
        public void RemoveFromVisualTree(Graph graph)
        {
            _graph = null;
            GetParentOfGraphsContentPresenter(graph).Children.Remove(PlotPopupInfoVisual);
        }
        #region Private methods

        /// <summary>
        /// Assumes the graph sits directly in a GridContentPresenter whose parent is a Panel; any
        /// other layout makes the casts throw.
        /// </summary>
        private Panel GetParentOfGraphsContentPresenter(Graph graph)
        {
            return (Panel)((GridContentPresenter)graph.Parent).Parent;
        }

        /// <summary>
        /// Creates UI of the plot popup by wrapping information text block in the border.
        /// </summary>
        /// <returns>A border which contains the information text block.</returns>
        private Border CreatePlotPopupInfo()
        {
            Grid popupBackgroundGrid = new Grid
                {
                    Background = Brushes.White
                };
            popupBackgroundGrid.Children.Add(_plotPopupInfoTextBlock);

            Border popupContent = new Border
                {
                    BorderBrush = Brushes.Black,
                    BorderThickness = new Thickness(BorderThickness),
                    Child = popupBackgroundGrid,
                    Visibility = Visibility.Collapsed
                };

            return popupContent;
        }

        /// <summary>
        /// Updates UI of the plot popup by updating its information text block and triggers its repositioning with respect to mouse position.
        /// </summary>
        /// <param name="info">A list of information string about the plot.</param>
        public void UpdatePlotPopupInfo(IList<string> info)
        {
            // A null or empty list leaves the popup exactly as it was, neither updated nor
            // collapsed.
            if (info != null && info.Count != 0)
            {
                var sb = new StringBuilder();
                foreach (string str in info)
                {
                    sb.AppendLine(str);
                }

                _plotPopupInfoTextBlock.Text = sb.ToString().TrimEnd(_whiteSpace);
                PlotPopupInfoVisual.Visibility = Visibility.Visible;
                PositionPopupNextToMouse();
            }
        }

        /// <summary>
        /// Collapses the plot popup from UI.
        /// </summary>
        public void CollapsePlotPopupInfo()
        {
            PlotPopupInfoVisual.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Positions the plot popup by calculating required offset with respect to current mouse coordinates.
        /// </summary>
        internal void PositionPopupNextToMouse()
        {
            // Nothing is positioned until AddToVisualTree has supplied a graph.
            if (_graph == null)
            {
                return;
            }

            // Screen-side coordinates are taken relative to the popup's own parent, because that
            // panel's Left/Top are what get set.
            Point positionRelativeToScreen = Mouse.GetPosition((IInputElement)PlotPopupInfoVisual.Parent);
            // Graph-side coordinates are converted to model space so they can be compared with the
            // plot-area extent below.
            Point positionRelativeToGraph = GetMousePositionRelativeToGraph();

            SetPopupPosition(positionRelativeToScreen, positionRelativeToGraph);
        }

        private Point GetMousePositionRelativeToGraph()
        {
            return DesignerSurfaceProperties.GetAsModelPosition(UIPosition.GetMousePositionRelativeTo(_graph), _graph).Point;
        }

        private void SetPopupPosition(Point positionRelativeToScreen, Point positionRelativeToGraph)
        {
            Size plotAreaSize = _graph.GetPlotAreaSize();
            double plotAreaEndPositionX = plotAreaSize.Width + _graph.PlotAreaMargin.Left;
            double plotAreaEndPositionY = plotAreaSize.Height + _graph.PlotAreaMargin.Top;

            double popupXPosition = positionRelativeToScreen.X + DefaultXPopupOffset;
            double popupYPosition = positionRelativeToScreen.Y + DefaultYPopupOffset;
            // Predicted right edge of the popup. For example, a mouse X of 100, width 60 and
            // offset 10 give 100 + 60 + 10 - 8 = 162; the popup flips left when the plot area ends
            // before that.
            double popupEndPositionX = positionRelativeToGraph.X + PlotPopupInfoVisual.ActualWidth +
                                       DefaultXPopupOffset - (BorderThickness + MarginThickness) * 2;

            double popupEndPositionY = positionRelativeToGraph.Y + PlotPopupInfoVisual.ActualHeight +
                                       DefaultYPopupOffset - (BorderThickness + MarginThickness) * 2;

            // Flipping puts the popup's right edge 5 units left of the mouse instead of 10 to its
            // right.
            if (popupEndPositionX > plotAreaEndPositionX)
            {
                popupXPosition = positionRelativeToScreen.X + AlternatePopupOffset - PlotPopupInfoVisual.ActualWidth;
            }
            // Same flip vertically: the popup moves above the mouse when its bottom would pass the
            // plot area's end.
            if (popupEndPositionY > plotAreaEndPositionY)
            {
                popupYPosition = positionRelativeToScreen.Y + AlternatePopupOffset - PlotPopupInfoVisual.ActualHeight;
            }

            SetPlotPopupInfoVisualCoordinates(new Point(popupXPosition, popupYPosition));
        }

        private void SetPlotPopupInfoVisualCoordinates(Point popupCoordinate)
        {
            var screenSurfaceCanvas = PlotPopupInfoVisual.Parent as ScreenSurfaceCanvas;
            var canvas = PlotPopupInfoVisual.Parent as Canvas;

            // ScreenSurfaceCanvas is tested first because it may also be a Canvas, and it uses
            // GuidelinePanel coordinates. Any other parent type leaves the position unchanged.
            if (screenSurfaceCanvas != null)
            {
                GuidelinePanel.SetLeft(PlotPopupInfoVisual, popupCoordinate.X);
                GuidelinePanel.SetTop(PlotPopupInfoVisual, popupCoordinate.Y);
            }
            else if (canvas != null)
            {
                Canvas.SetLeft(PlotPopupInfoVisual, popupCoordinate.X);
                Canvas.SetTop(PlotPopupInfoVisual, popupCoordinate.Y);
            }
        }

        /// <summary>
        /// Lets tests run the placement rules with fixed points instead of the live mouse position.
        /// </summary>
        internal void PositionPopupForTest(Point pointRelativeToScreen, Point pointRelativeToGraph)
        {
            SetPopupPosition(pointRelativeToScreen, pointRelativeToGraph);
        }
        #endregion
        #endregion
    }
}
