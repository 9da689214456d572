namespace NationalInstruments.Hmi.Core.Screen
{
    /// <summary>
    /// How a screen surface canvas takes its size.
    /// </summary>
    public enum ScreenSurfaceResizeMode
    {
        /// <summary>
        /// The surface keeps the size set on the screen.
        /// </summary>
        FixedSize
    }
}
