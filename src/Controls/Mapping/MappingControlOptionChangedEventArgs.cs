using System;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// Event arguments carrying the name of a changed mapping control option and its new value.
    /// </summary>
    public class MappingControlOptionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for the event arguments.
        /// </summary>
        public MappingControlOptionChangedEventArgs(string option, object newValue)
        {
            MappingControlOption = option;
            Value = newValue;
        }

        /// <summary>
        /// MappingControlOption
        /// </summary>
        public string MappingControlOption { get; }

        /// <summary>
        /// Value
        /// </summary>
        public object Value { get; }
    }
}
