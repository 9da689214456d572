namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Representation for an item that can bind its label to a data channel.
    /// </summary>
    public interface IChannelBoundModel
    {
        /// <summary>
        /// Gets or sets a value indicating whether the label element is configured to follow data channel names.
        /// </summary>
        bool IsLabelBoundToChannel
        {
            // Stored under the name "IsLabelBoundToChannel".
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the data channel associated with this button.
        /// </summary>
        string Channel
        {
            // Stored under the name "Channel".
            get;
            set;
        }
    }
}
