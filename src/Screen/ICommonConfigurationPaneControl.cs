namespace NationalInstruments.Hmi.Core.Screen
{
    /// <summary>
    /// A control that tells the common configuration pane what to offer for it.
    /// </summary>
    public interface ICommonConfigurationPaneControl
    {
        /// <summary>
        /// Gets a value indicating whether the pane offers an editor for the control's text content.
        /// </summary>
        bool HasTextContent { get; }
    }
}
