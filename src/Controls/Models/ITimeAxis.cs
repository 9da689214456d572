using System.ComponentModel;
using NationalInstruments.Controls.Primitives;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// The time axis of a streaming graph; it tells when its range changes.
    /// </summary>
    public interface ITimeAxis : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the visible time range.
        /// </summary>
        IRange Range { get; set; }
    }
}
