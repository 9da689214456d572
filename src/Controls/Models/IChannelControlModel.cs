namespace NationalInstruments.Hmi.Core.Controls.Models
{
    using System;
    using NationalInstruments.Core;
    using NationalInstruments.DataTypes;
    using NationalInstruments.Hmi.Core.Services;
    using NationalInstruments.SourceModel;
    using System.Threading.Tasks;

    /// <summary>
    /// Representation for an item that can be bound to a data channel.
    /// </summary>
    /// <exclude />
    /// <retentionpolicy target="package" overwrite="false" attributeArgumentsPreservationRegex="^Metadata$|^Description$" />
    public interface IChannelControlModel : IChannelBoundModel, IDataEngineStateChangeObserver
    {
       /// <summary>
        /// Gets the type that is represented by the <see cref="ChannelValue"/> property.
        /// </summary>
        NIType ChannelRepresentationType
        {
            // ChannelValue is typed as object, so this type tells callers what it actually holds
            // before they cast.
            get;
        }

        /// <summary>
        /// Gets the current value of the channel.
        /// </summary>
        object ChannelValue
        {
            // Not updated by itself as the engine changes. It reflects the latest engine value
            // only after RequestRefreshValueAsync has been called.
            get;
        }

        /// <summary>
        /// Sets the channel value. 
        /// </summary>
        /// <remarks>Implementations should implement event handling with <see cref="RegisterChannelValueChangedEventHandler"/> or
        /// the equivalent implementation code.</remarks>
        void SetChannelValue(object newChannelValue);
        
        /// <summary>
        /// Request this object to update its display state with the latest value in the engine. Controls will not
        /// automatically update as channel values changes; they will only update when this method gets called.
        /// </summary>
        Task RequestRefreshValueAsync();

        /// <summary>
        /// Registers an event handler for channel value changed events.
        /// </summary>
        void RegisterChannelValueChangedEventHandler(EventHandler<ChannelValueChangedEventArgs> channelValueChangedEventHandler);

        /// <summary>
        /// Unregisters an event handler for channel value changed events.
        /// </summary>
        void UnregisterChannelValueChangedEventHandler(EventHandler<ChannelValueChangedEventArgs> channelValueChangedEventHandler);

        /// <summary>
        /// PropertyChanged
        /// </summary>
        /// <param name="modelElement">The model element.</param>
        /// <param name="propertyName">The property name.</param>
        /// <param name="transactionItem">The transaction item.</param>
        void PropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem);
    }
}
