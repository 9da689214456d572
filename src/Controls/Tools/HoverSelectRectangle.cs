using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Shell;

//This defininition creates a rectangle surrounding a certain viewModel, to help determine hovers over a control
//It provides some convenience methods for managing the area and refreshing the select rect after property changes that would move the control
namespace NationalInstruments.Hmi.Core.Controls.Tools
{
	/// <summary>
	/// Tracks an inflated rectangle around the hovered control in the reference visual's
	/// coordinates, so small mouse moves near its edges keep the same hover target.
	/// </summary>
	public class HoverSelectRectangle
	{
		public HoverSelectRectangle(PlatformVisual referenceVisual)
		{
			_referenceVisual = referenceVisual;
			// Starts empty, so no position counts as over a hover target until a model is set.
			HoverSelectRect = SMRect.EmptySMRect;
		}

		/// <summary>
		/// Returns true if there is a valid hover selection, and the position is over the hover selectable rect.
		/// </summary>
		/// <param name="position">The location of the mouse.</param>
		/// <returns> True if the position is over the selectable rect.</returns>
		public bool IsOverHoverSelect(UIPosition position)
		{
			// The position is converted into the reference visual's coordinates, the same space
			// the rectangle was measured in.
			var point = position.GetPosition(_referenceVisual);
			return HoverSelectRect.Contains(point);
		}

		/// <summary>
		/// Clear the select rectangle to empty
		/// </summary>
		public void ClearSelectRect()
		{
			HoverSelectRect = SMRect.EmptySMRect;
		}

		/// <summary>
		/// Set the selection rect the selectable item around it is extended by the selection.
		/// </summary>
		/// <param name="selectableItem">The item the selection rectangle should be around.</param>
		public void UpdateHoverSelectRectForModel(IReadOnlySelectable selectableItem)
		{
			// The rectangle is taken from the item's view, which means every selectable passed in
			// must also be an IViewModel or the cast throws.
			HoverSelectRect = DesignerNodeHelpers.GetVisualRect(((IViewModel)selectableItem).View, _referenceVisual);
			//extends the select rect out along its edges
			HoverSelectRect = HoverSelectRect.Inflated((float) selectableItem.HorizontalSelectionDistance, (float) selectableItem.VerticalSelectionDistance);
		}

		/// <summary>
		/// The rectangle around the object.
		/// </summary>
		private SMRect HoverSelectRect { get; set; }

		/// <summary>
		/// Every rectangle and mouse position is measured against this visual.
		/// </summary>
		private readonly PlatformVisual _referenceVisual;
	}
}
