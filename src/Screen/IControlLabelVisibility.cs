namespace NationalInstruments.Hmi.Core.Screen
{
    /// <summary>
    /// A control that chooses whether its label shows when it is added to a screen.
    /// </summary>
    public interface IControlLabelVisibility
    {
        /// <summary>
        /// Gets or sets a value indicating whether the label shows when the control is added.
        /// </summary>
        bool DefaultLabelVisibility { get; set; }
    }
}
