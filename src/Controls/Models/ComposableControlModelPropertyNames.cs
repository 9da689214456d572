namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Defines a set of constants meant to be used in conjunction with <see cref="IComposableControlModel"/>.
    /// These values can be used for data binding, attached properties, or anything else that relies on a string to reference a property.
    /// </summary>
    public static class ComposableControlModelPropertyNames
    {
        /// <summary>
        /// Constant for <see cref="IComposableControlModel.BackingCanDelete"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string BackingCanDeleteName = "BackingCanDelete";

        /// <summary>
        /// Constant for <see cref="IComposableControlModel.PartName"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string PartNameName = "PartName";

        /// <summary>
        /// Constant for <see cref="IComposableControlModel.SerializeValueProperty"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string SerializeValuePropertyName = "SerializeValueProperty";
    }
}
