namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Defines a set of constants meant to be used in conjunction with <see cref="IActionControlModel"/>.
    /// These values can be used for data binding, attached properties, or anything else that relies on a string to reference a property.
    /// </summary>
    public static class ActionControlModelPropertyNames
    {
        /// <summary>
        /// Constant for <see cref="IActionControlModel.ActionRunType"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string ActionRunTypeName = "ActionType";

        /// <summary>
        /// Constant for <see cref="IActionControlModel.FilePath"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string ActionName = "Action";

        /// <summary>
        /// Constant for <see cref="IActionControlModel.IsLabelBoundToAction"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string IsLabelBoundToActionName = "IsLabelBoundToAction";

        /// <summary>
        /// Constant for the action target.
        /// This value is also used in the model.
        /// </summary>
        public const string TargetName = "Target";

        /// <summary>
        /// Constant for <see cref="IActionControlModel.Arguments"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string CommandLineName = "CommandLine";

        /// <summary>
        /// Constant for <see cref="IActionControlModel.Description"/>.
        /// This value is also used in the model.
        /// </summary>
        public const string DescriptionName = "Description";

        /// <summary>
        /// Constant for the session GUID.
        /// This value is also used in the model.
        /// </summary>
        public const string SessionGuidName = "SessionGuid";
    }
}
