using System;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// The interface for the base data type stored in the SubTable stream service output.
    /// </summary>
    public interface IXYStreamItemData : IStreamItemData
    {
        /// <summary>
        /// Gets the array length for the SubTableData.
        /// </summary>
        int Samples { get; }

        /// <summary>
        /// A method that takes the stored data and transforms it back into the type it holds.
        /// </summary>
        Tuple<double[], double[]> ToXYData();
    }
}
