namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// The owners under which the usage events of the screens are logged.
    /// </summary>
    public static class CeipKeys
    {
        /// <summary>
        /// The owner of the channel count and visible range events of the graphs.
        /// </summary>
        public const string ChannelCountAndVisibleRangeOwner = "NationalInstruments.Hmi.Core.Graphs";

        /// <summary>
        /// The owner of the preference change events.
        /// </summary>
        public const string PreferenceChangeOwner = "NationalInstruments.Hmi.Core.Preferences";
    }
}
