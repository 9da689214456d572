using System;
using System.Diagnostics;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Base class for implementing <see cref="IStreamItemSpecification"/> this class only
    /// implements equality comparisons and does not support any stream type specfic features.
    /// </summary>
    [DebuggerDisplay("BaseStreamSpecification: {StreamItem,nq}")]
    public class BaseStreamSpecification : IStreamItemSpecification, IEquatable<IStreamItemSpecification>
    {
        /// <inheritdoc />
        public string StreamItem { get; }

        /// <summary>
        /// Constructor accepting a fully qualified item name to stream.
        /// </summary>
        public BaseStreamSpecification(string streamItem)
        {
            StreamItem = streamItem;
        }

        #region Equality Comparisons

        /// <inheritdoc />
        public virtual bool Equals(IStreamItemSpecification other)
        {
            // Null is never equal; reference equality is checked before comparing names.
            if (other == null)
            {
                return false;
            }

            if (this == other)
            {
                return true;
            }

            // Names are compared ordinally and case-sensitively; a null StreamItem here throws,
            // while the hash code maps it to zero.
            return StreamItem.Equals(other.StreamItem);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return StreamItem?.GetHashCode() ?? 0;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as IStreamItemSpecification);
        }

        #endregion
    }
}
