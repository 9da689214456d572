namespace NationalInstruments.Hmi.Core.Commands
{
    /// <summary>
    /// The display formats available for numeric textboxes
    /// </summary>
    public enum NumericTextBoxDisplayFormat
    {
        /// <summary>
        /// No format
        /// </summary>
        Empty = 0,

        /// <summary>
        /// System International format
        /// </summary>
        SystemInternational = 1,

        /// <summary>
        /// Binary format
        /// </summary>
        Binary = 2,

        /// <summary>
        /// Hexadecimal format
        /// </summary>
        Hexadecimal = 3,

        /// <summary>
        /// Octal format
        /// </summary>
        Octal = 4,

        /// <summary>
        /// Integer decimal format
        /// </summary>
        IntegerDecimal = 5,

        /// <summary>
        /// Floating point decimal format
        /// </summary>
        FloatingPointDecimal = 6,

        /// <summary>
        /// The selected numerics do not share one format; never offered as a choice
        /// </summary>
        DoesNotMatch = 7,
    }
}
