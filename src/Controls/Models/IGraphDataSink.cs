namespace NationalInstruments.Hmi.Core.Controls.Models
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using NationalInstruments.Composition;
    using NationalInstruments.Hmi.Core.SystemReflection;
    using NationalInstruments.SourceModel;

    /// <summary>
    /// Represents a data sink for datalogging type historical graphs.
    /// </summary>
    /// <exclude />
    /// <retentionpolicy target="package" overwrite="false" attributeArgumentsPreservationRegex="^Metadata$|^Description$" />
    public interface IGraphDataSink : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the host that contains this <see cref="ISourceModelGraph"/>.
        /// </summary>
        /// <remarks>
        /// <para>Plots use this host and its primary project container to request connections -
        /// <see cref="IPrimaryProjectContainerProvider.PrimaryProjectContainer"/>.</para>
        /// </remarks>
        ICompositionHost Host
        {
            // Read-only here. Plots take the primary project container from this host to request
            // their connections, so it must be available before plots connect.
            get;
        }

        /// <summary>
        /// Gets or sets the data source. Old plot data decimators are cleared before setting this property.
        /// </summary>
        /// <remarks>
        /// <para>May contain: <see cref="SingleChannelBinding"/>, <see cref="ArrayBinding"/>, <see cref="RowBinding"/>,
        ///  and <see cref="ColumnBinding"/>.</para>
        /// Subclasses should implement the logic to re-route data binding to the correct UI graphs.
        /// </remarks>
        object DataSource
        {
            // Typed as object because it may hold any of the four binding kinds. Setting it clears
            // the old plot data decimators first, so data decimated for the previous source is not
            // kept. Implementations route the new binding to the right UI graphs.
            get;
            set;
        }
        
        /// <summary>
        /// Called when new data is dropped via UI.
        /// </summary>
        void OnDataDropped();

        /// <summary>
        /// Gets a value indicating whether the graph is being held on screen, even when no data is drawn.
        /// </summary>
        /// <remarks><see cref="IHoldDataStrategy"/> is responsible for setting this.</remarks>
        bool HoldingData { get; }

        /// <summary>
        /// Gets a value indicating whether the graph is displaying data in the plot area.
        /// </summary>
        /// <remarks><see cref="IHoldDataStrategy"/> is responsible for setting this.</remarks>
        bool DisplayData { get; }

        /// <summary>
        /// Acquires a read lock for latest data.
        /// </summary>
        IDisposable AcquireReadLock();

        /// <summary>
        /// Gets the channels within this plot. 
        /// </summary>
        ObservableCollection<string> Channels { get; }

        /// <summary>
        /// Gets a value indicating whether the graph is connected to a engine data communicator.
        /// </summary>
        bool Connected { get; }

        /// <summary>
        /// Report message.
        /// </summary>
        /// <param name="messageToReport">The messageToReport</param>
        void ReportMessage(Message messageToReport);

        /// <summary>
        /// Clear message category.
        /// </summary>
        /// <param name="category">The message category to remove</param>
        void ClearMessageCategory(string category);
    }
}
