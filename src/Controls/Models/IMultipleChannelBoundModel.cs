namespace NationalInstruments.Hmi.Core.Controls.Models
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using NationalInstruments.SourceModel;

    /// <summary>
    /// Representation for a model that can be bound to multiple data channels.
    /// </summary>
    /// <exclude />
    public interface IMultipleChannelBoundModel
    {
        /// <summary>
        /// Gets the channels that are bound by this model.
        /// </summary>
        ReadOnlyCollection<string> Channels
        {
            // Read-only collection. Change membership through AddChannels and RemoveChannels so
            // the model sees every change.
            get;
        }

        /// <summary>
        /// Adds channels that will be bound by this model.
        /// </summary>
        /// <param name="channels">The channels to add.</param>
        void AddChannels(IEnumerable<string> channels);
        
        /// <summary>
        /// Removes channels from this model.
        /// </summary>
        /// <param name="channels">The channels to remove.</param>
        void RemoveChannels(IEnumerable<string> channels);
    }
}
