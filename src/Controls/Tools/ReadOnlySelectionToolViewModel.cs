using System.Windows;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core.Controls.Tools
{
	/// <summary>
	/// ReadOnly Selection tool class
	/// </summary>
	public class ReadOnlySelectionToolViewModel : DesignerToolViewModel
	{
		public ReadOnlySelectionToolViewModel()
		{
			// The tool is cast to a visual, so the tool itself serves as the coordinate reference
			// for hover hit tests.
			_hoverSelectRectangle = new HoverSelectRectangle((PlatformVisual)(DependencyObject)SelectionTool);
		}

		public override bool IsEditTool => false;

		private ReadOnlySelectionTool SelectionTool => (ReadOnlySelectionTool) Tool;

		/// <summary>
		/// This ivar stores the selectable item that delivers events to the control hit by mouse up
		/// </summary>
		internal IReadOnlySelectable HardSelection
		{
			get { return _hardSelection; }
			set
			{
				// The old selection is deselected before the new one is selected, so at most one
				// item is ever hard selected. Setting the same item again deselects and then
				// reselects it.
				_hardSelection?.ReadOnlyDeselect();
				_hardSelection = value;
				_hardSelection?.ReadOnlySelect(DesignerSelectionMode.HardSelect);
			}
		}

		/// <summary>
		/// This ivar stores the selectable item that is highlighted based on the current mouse position.
		/// </summary>
		internal IReadOnlySelectable HoverSelection
		{
			get { return _hoverSelection; }
			set
			{
				// Returning early on the same item avoids a deselect and reselect on every mouse
				// move over one control.
				if (value == _hoverSelection)
				{
					return;
				}
				_hoverSelection?.ReadOnlyDeselect();
				_hoverSelection = value;
				_hoverSelection?.ReadOnlySelect(DesignerSelectionMode.SoftSelect);
			}
		}

		protected override IDesignerTool CreateTool()
		{
			return new ReadOnlySelectionTool(this);
		}

		/// <summary>
		/// Set the selectable item to hover over
		/// </summary>
		/// <param name="model">The item to hover over</param>
		internal void SelectModel(IReadOnlySelectable model)
		{
			HoverSelection = model;
		}

		/// <summary>
		/// The viewmodel that is under the mouse
		/// </summary>
		/// <param name="position">The position of the mouse.</param>
		/// <returns>The view model that is under the mouse.</returns>
		private IElementViewModel ModelUnderMouse(UIPosition position)
		{
			// While the mouse stays inside the inflated rectangle, the current hover item wins
			// over the real hit test. This keeps the margin around a control selectable.
			if (_hoverSelectRectangle.IsOverHoverSelect(position))
			{
				//Over an item that can be soft-selected, return it as the model under the mouse
				return HoverSelection;
			}
			//Not over an item that can be soft-selected, delegate to the default implementation for this method
			return Designer.GetCurrentHitTest(position).BestViewModel();
		}

		/// <summary>
		/// This handles hovering, moving the mouse and updating the selection.
		/// </summary>
		/// <param name="position">The position of the mouse.</param>
		internal void ProcessMouseMove(UIPosition position)
		{
			var selectable = ModelUnderMouse(position) as IReadOnlySelectable;
			if (selectable == null)
			{
				//If we are no longer hovering over a valid control, clear the selection and select rectangle.
				HoverSelection = null;
				// The rectangle is cleared along with the hover, so a stale rectangle cannot keep
				// returning a null hover item.
				_hoverSelectRectangle.ClearSelectRect();
				return;
			}
			//Otherwise the current position is over a control, hover select it and update the select rect
			HoverSelection = selectable;
			// The rectangle is rebuilt on every move, so it follows the control if it has moved.
			_hoverSelectRectangle.UpdateHoverSelectRectForModel(selectable);
		}

		/// <summary>
		/// This handles hard selecting at a given position on a mouse button event.
		/// </summary>
		/// <param name="position">The position of the mouse.</param>
		internal void ProcessMouseLeftButtonDown(UIPosition position)
		{
			// A click uses the same hover-aware hit test, so clicking in a control's margin hard
			// selects that control.
			var selectable = ModelUnderMouse(position) as IReadOnlySelectable;
			if (selectable == null)
			{
				//If there is no valid selection, clear the previous selection.
				HardSelection = null;
				return;
			}
			//Otherwise the current position is over a control, hard select it
			HardSelection = selectable;
		}

		private IReadOnlySelectable _hoverSelection;
		private readonly HoverSelectRectangle _hoverSelectRectangle;
		private IReadOnlySelectable _hardSelection;
	}
}
