namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// An interface for the storing of channel information and associated data for SubTable streaming service output.
    /// </summary>
    public interface IStreamItemData
    {
        /// <summary>
        /// Gets the string value for the channel name.
        /// </summary>
        string Name { get; }
    }
}
