using NationalInstruments.Design;
using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core.Controls.Tools
{
    /// <summary>
    /// A view model that can be selected while the screen is read-only (running): hovering it
    /// soft-selects it and clicking it hard-selects it.
    /// </summary>
    public interface IReadOnlySelectable : IElementViewModel
    {
        /// <summary>
        /// Gets how far above and below its view the view model still counts as under the mouse.
        /// </summary>
        int VerticalSelectionDistance { get; }

        /// <summary>
        /// Gets how far left and right of its view the view model still counts as under the mouse.
        /// </summary>
        int HorizontalSelectionDistance { get; }

        /// <summary>
        /// Selects the view model.
        /// </summary>
        /// <param name="selectMode">Whether the view model is soft-selected (hovered) or hard-selected (clicked).</param>
        void ReadOnlySelect(DesignerSelectionMode selectMode);

        /// <summary>
        /// Deselects the view model.
        /// </summary>
        void ReadOnlyDeselect();
    }
}
