using NationalInstruments.DataTypes;

namespace NationalInstruments.Hmi.Core
{
    /// <summary>
    /// Static utility class for HMI custom types.
    /// </summary>
    public static class CustomTypes
    {
        /// <summary>
        /// The double field name for the f0 data.
        /// </summary>
        public const string FrequencyWaveformF0FieldName = "f0";

        /// <summary>
        /// The double field name for the individual component X data.
        /// </summary>
        public const string FrequencyWaveformDfFieldName = "df";

        /// <summary>
        /// The String field name for Y data.
        /// </summary>
        public const string FrequencyWaveformYBase64FieldName = "YBase64";

        /// <summary>
        /// The alarm type for the Alarm Log
        /// </summary>
        public static NIType Alarm { get; } = CreateAlarm("Alarm");

        /// <summary>
        /// The XY data type for the XY Graph
        /// </summary>
        public static NIType XY { get; } = CreateXY();

        /// <summary>
        /// The Event type for the Tab Control
        /// </summary>
        public static NIType Event { get; } = CreateEvent();

        /// <summary>
        /// The frequency waveform type for the frequency graph.
        /// </summary>
        public static NIType FrequencyWaveform { get; } = CreateFrequencyWaveform();

        /// <summary>
        /// Creates the alarm type for the Alarm Log.
        /// </summary>
        /// <param name="className">The class name.</param>
        /// <returns>The alarm type.</returns>
        private static NIType CreateAlarm(string className)
        {
            // The true argument is passed to DefineValueClass unchanged; callers outside this
            // class only ever see the type through the Alarm property.
            var valueClassBuilder = NITypeExtensions.DefineValueClass(NITypes.Factory, className, true);
            // ChannelName is the only field, so an alarm value carries no other data in this type.
            valueClassBuilder.DefineField(NITypes.String, "ChannelName", NIFieldAccessPolicies.ReadWrite);

            // CreateType is called once per static property, so every reader of Alarm shares the
            // same NIType instance.
            return valueClassBuilder.CreateType();
        }

        /// <summary>
        /// Creates the XY data type for the XY Graph
        /// </summary>
        /// <returns>The XY datatype.</returns>
        private static NIType CreateXY()
        {
            var xyClusterBuilder = NITypeExtensions.DefineCluster(NITypes.Factory);
            // Timestamps and Values are separate arrays; nothing in this type ties their lengths
            // together.
            xyClusterBuilder.DefineField(NITypeExtensions.MakeArray(NITypes.Factory.Timestamp), "Timestamps");
            xyClusterBuilder.DefineField(NITypes.DoubleArray1D, "Values");

            return xyClusterBuilder.CreateType();
        }

        /// <summary>
        /// Creates the Event Type for the tab control
        /// </summary>
        /// <returns>the event datatype</returns>
        private static NIType CreateEvent()
        {
            // A cluster rather than a value class, so the fields take no access policy argument
            // here.
            var eventClusterBuilder = NITypeExtensions.DefineCluster(NITypes.Factory);
            eventClusterBuilder.DefineField(NITypes.String, "Name");
            // Value is a Variant, so an event can carry a payload of any type.
            eventClusterBuilder.DefineField(NITypes.Variant, "Value");

            return eventClusterBuilder.CreateType();
        }

        /// <summary>
        /// Creates the frequency waveform type for the frequency graph.
        /// </summary>
        /// <returns>The frequency waveform type.</returns>
        private static NIType CreateFrequencyWaveform()
        {
            // Field names come from the public constants above, so readers of the waveform should
            // use those constants instead of literal strings.
            var frequencyWaveformValueClass = NITypeExtensions.DefineValueClass(NITypes.Factory, "FrequencyWaveform", true);
            frequencyWaveformValueClass.DefineField(NITypes.Double, FrequencyWaveformDfFieldName, NIFieldAccessPolicies.ReadWrite);
            frequencyWaveformValueClass.DefineField(NITypes.Double, FrequencyWaveformF0FieldName, NIFieldAccessPolicies.ReadWrite);
            // Y is held as a Base64 string, not a numeric array, so it must be encoded before it
            // is written and decoded after it is read.
            frequencyWaveformValueClass.DefineField(NITypes.String, FrequencyWaveformYBase64FieldName, NIFieldAccessPolicies.ReadWrite);

            return frequencyWaveformValueClass.CreateType();
        }
    }
}
