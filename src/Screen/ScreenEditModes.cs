namespace NationalInstruments.Hmi.Core.Screen
{
    /// <summary>
    /// The editors of a screen document, by their index.
    /// </summary>
    public enum ScreenEditModes
    {
        /// <summary>
        /// The editor in which the screen is edited.
        /// </summary>
        EditMode = 0
    }
}
