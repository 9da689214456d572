using System;
using NationalInstruments.Controls.Tables.Model;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Arguments for column value changed.
    /// </summary>
    /// <typeparam name="T">The type of the row.</typeparam>
    public class ColumnValueChangedEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        public IDataColumn Column { get; set; }

        /// <summary>
        /// Gets or sets the row.
        /// </summary>
        public T Row { get; set; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnValueChangedEventArgs{T}"/> class.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        public ColumnValueChangedEventArgs(T row, IDataColumn column)
        {
            // Index is not set here, so it stays zero until a caller assigns it.
            Row = row;
            // The column may be null; nothing here checks it.
            Column = column;
        }
    }
}
