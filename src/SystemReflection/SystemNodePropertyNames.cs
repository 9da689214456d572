namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// Property names known to the SystemNodeProviderBase code.
    /// </summary>
    public static class SystemNodePropertyNames
    {
        /// <summary>
        /// Sample Rate = SampleRate (e.g. System/SampleRate)
        /// </summary>
        public const string SampleRateName = "SampleRate";

        /// <summary>
        /// Expected Maximum Value (e.g. DAQmx/AI/Max)
        /// </summary>
        public const string ExpectedMaximumName = "ExpectedMaximum";

        /// <summary>
        /// Expected Minimum Value (e.g. DAQmx/AI/Min)
        /// </summary>
        public const string ExpectedMinimumName = "ExpectedMinimum";

        /// <summary>
        /// Units (e.g. DAQmx/AI/Units)
        /// </summary>
        public const string UnitsName = "Units";

        /// <summary>
        /// Reset Value Enabled (e.g. MySystem/BinsPerSecond/ResetValueEnabled)
        /// </summary>
        public const string ResetValueEnabledName = "ResetValueEnabled";

        /// <summary>
        /// Reset Value (e.g. MySystem/DigitalValue/ResetValue)
        /// </summary>
        public const string ResetValueName = "ResetValue";

        /// <summary>
        /// Critical Alarm Enabled (e.g. System/CriticalAlarmEnabled)
        /// </summary>
        public const string CriticalAlarmEnabledName = "CriticalAlarmEnabled";

        /// <summary>
        /// Warning Alarm Enabled (e.g. System/WarningAlarmEnabled)
        /// </summary>
        public const string WarningAlarmEnabledName = "WarningAlarmEnabled";
    }
}
