namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Action run type enum.
    /// </summary>
    public static class ActionType
    {
        /// <summary>
        /// Constant representing EXE file run on button click.
        /// </summary>
        public const int Exe = 1;

        /// <summary>
        /// Constant representing BAT file run on button click.
        /// </summary>
        public const int Bat = 2;
    }
}
