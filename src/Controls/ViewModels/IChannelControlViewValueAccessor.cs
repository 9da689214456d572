namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// A channel control view model whose view shows the channel value; the channel helper reads and
    /// writes that value through it.
    /// </summary>
    public interface IChannelControlViewValueAccessor : IChannelControlViewModel
    {
        /// <summary>
        /// Gets or sets the value the view shows.
        /// </summary>
        object ViewValue { get; set; }
    }
}
