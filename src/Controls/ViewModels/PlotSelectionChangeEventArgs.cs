using System;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Represents event args for the <see cref="HmiGraphViewModel.PlotSelectionChangeEvent"/>.
    /// </summary>
    public class PlotSelectionChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlotSelectionChangeEventArgs"/> class.
        /// </summary>
        /// <param name="plot">plot</param>
        /// <param name="selectionType">Selection type</param>
        public PlotSelectionChangeEventArgs(NationalInstruments.Controls.Plot plot, PlotSelectionState selectionType)
        {
            // The argument type is Plot, but the stored property is typed as Object, so readers
            // need to cast it back.
            SelectionType = selectionType;
            Plot = plot;
        }

        /// <summary>
        /// Gets or sets the selection type for plot.
        /// </summary>
        public PlotSelectionState SelectionType { get; set; }

        /// <summary>
        /// Gets or sets the plot.
        /// </summary>
        public Object Plot { get; set; }
    }
}
