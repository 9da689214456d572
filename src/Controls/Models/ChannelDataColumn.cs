using System;
using System.Xml.Linq;
using NationalInstruments.Controls.Tables.Model;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Data column representing a channel name, which can either be a
    /// static channel or a live data column.
    /// </summary>
    public class ChannelDataColumn : DataColumn
    {
        /// <summary>
        /// Constructor for ChannelDataColumn.
        /// </summary>
        /// <param name="name">The name of the column.</param>
        /// <param name="type">The type of the column.</param>
        /// <param name="isReadOnly">If the column is read only.</param>
        /// <param name="liveColumn">If this column is for live data.</param>
        public ChannelDataColumn(XName name, Type type, bool isReadOnly, bool liveColumn) :
            this(name, name.LocalName, type, isReadOnly, liveColumn)
        {
        }

        /// <summary>
        /// Constructor for ChannelDataColumn.
        /// </summary>
        /// <param name="name">The name of the column.</param>
        /// <param name="displayName">The display name of the column.</param>
        /// <param name="type">The type of the column.</param>
        /// <param name="isReadOnly">If the column is read only.</param>
        /// <param name="liveColumn">If this column is for live data.</param>
        public ChannelDataColumn(XName name, string displayName, Type type, bool isReadOnly, bool liveColumn) :
            base(name, displayName, type, isReadOnly)
        {
            // Only this constructor sets the flag. The other constructor delegates here and uses
            // the name's LocalName as the display name.
            LiveDataColumn = liveColumn;
        }

        /// <summary>
        /// Indicates if the column supports batch edit.
        /// </summary>
        public override bool IsBatchEditable => false;

        /// <summary>
        /// Live columns allows the default value to be null.
        /// </summary>
        public override object DefaultValue => null;

        #region LiveDataColumn property

        /// <summary>
        /// If the column is for live data.
        /// </summary>
        public sealed override bool LiveDataColumn { get; set; }
        #endregion
    }
}
