using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Indicates the the object is a named data source.
    /// </summary>
    public interface IDecimatedDataSource
    {
        /// <summary>
        /// Reads data from BDOs and performs the wrapped action using the new data.
        /// </summary>
        /// <remarks>
        /// Used by an IDataSourceAvailable service implementation to enable this object to write a new value to
        /// the DataSource.
        /// </remarks>
        void PerformBatchUpdate(Action updateLockingDataSource);

        /// <summary>
        /// Gets or sets a value indicating whether the object is currently transfering information into the data
        /// source.
        /// </summary>
        bool ReadyForUpdate { get; set; }

        /// <summary>
        /// Gets or sets the data source read from for display purposes.
        /// </summary>
        IReadOnlyList<LockingScatterData> DataSource { get; set; }

        /// <summary>
        /// Gets a value indicating whether device connected to data source is paused.
        /// </summary>
        bool Paused { get; }

        /// <summary>
        /// Delegates to source for messages.
        /// </summary>
        /// <param name="messageToReport">The message to report.</param>
        void ReportMessage(NationalInstruments.SourceModel.Message messageToReport);

        /// <summary>
        /// Delegates to source for clearing message by message category.
        /// </summary>
        /// <param name="category">The category of the message to be cleared.</param>
        void ClearMessageCategory(string category);
    }
}
