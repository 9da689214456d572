namespace NationalInstruments.Hmi.Core.Controls
{
    /// <summary>
    /// Represents the possible plot selection states for a single plot within a graph..
    /// </summary>
    public enum PlotSelectionState
    {
        /// <summary>
        /// Represents a plot that has been selected and can be, but is not necessarily impacted by action of a pointer device over it.
        /// </summary>
        HardSelectName,

        /// <summary>
        /// Represents a plot that has not been selected and can be, but is not necessarily impacted by action of a pointer device over it.
        /// </summary>
        SoftSelectName,

        /// <summary>
        /// Represents a plot that can no longer be selected and will not be impacted by the action of a pointer device over it.
        /// </summary>
        DeselectName,
    }
}
