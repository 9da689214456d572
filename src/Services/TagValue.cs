using System;
using NationalInstruments.DataTypes;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Represents value of tag item.
    /// </summary>
    public abstract class TagValue : ITagValue, IComparable, IWeightedItem
    {
        #region Properties

        /// <summary>
        /// Gets the weight of the tag - string is lowest
        /// </summary>
        public abstract double Weight { get; }

        /// <summary>
        /// <see cref="ITagValue.Clone"/>
        /// </summary>
        public abstract ITagValue Clone();

        /// <summary>
        /// Gets timestamp information associated with data.
        /// </summary>
        public PrecisionDateTime Timestamp
        {
            get;
            // Only derived classes can set Timestamp and Value. ValueType and IsUnset can also be
            // set within this assembly, which is how the unset tags get their flag.
            protected set;
        }

        /// <summary>
        /// Gets value of tag item.
        /// </summary>
        public object Value
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the type of the value.
        /// </summary>
        public NIType ValueType
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets a value indicating whether the tag is set to a certain value or not.
        /// </summary>
        public bool IsUnset
        {
            get;
            internal set;
        }

        #endregion

        /// <summary>
        /// Compares this value to another value to determine their order.
        /// </summary>
        /// <param name="obj">A TagValue object.</param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and other.
        /// <list type="table">
        /// <listheader>
        /// <term>Return Value</term><description>Description</description></listheader>
        /// <item>
        ///     <term>Less than zero</term>
        ///     <description> This instance precedes value in the sort order.</description>
        ///</item>
        ///<item>
        ///     <term>Zero</term>
        ///     <description> This instance occurs in the same position in the sort order as value.</description>
        ///</item>
        ///<item>
        ///     <term>Greater than zero</term>
        ///     <description> This instance follows value in the sort order.</description>
        ///</item>
        ///</list>
        /// </returns>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            if (!(obj is ITagValue other))
            {
                // CompareTo(object) throws for an object that is not an ITagValue. A null argument
                // sorts before this instance.
                throw new ArgumentException("Invalid class to compare to", nameof(obj));
            }

            return CompareTo(other);
        }

        /// <summary>
        /// Compares this item to another item to determine their order.
        /// </summary>
        /// <param name="other">The other value to compare to.</param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and other.
        /// <list type="table">
        /// <listheader>
        /// <term>Return Value</term><description>Description</description></listheader>
        /// <item>
        ///     <term>Less than zero</term>
        ///     <description> This instance precedes value in the sort order.</description>
        ///</item>
        ///<item>
        ///     <term>Zero</term>
        ///     <description> This instance occurs in the same position in the sort order as value.</description>
        ///</item>
        ///<item>
        ///     <term>Greater than zero</term>
        ///     <description> This instance follows value in the sort order.</description>
        ///</item>
        ///</list>
        /// </returns>
        public virtual int CompareTo(ITagValue other)
        {
            // This throws NullReferenceException when other is null. The scalar and vector
            // overrides check for null first, but MatrixTag falls through to here.
            if (other.Weight > Weight)
            {
                return -1;
            }
            if(other.Weight < Weight)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="object"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Equality by default is reference identity. Each derived class supplies value
            // equality for its own kind.
            return obj == this;
        }

        /// <summary>
        /// Overloads the equal to operator (==) for ITagValues.
        /// </summary>
        /// <param name="left">Left tags for operator.</param>
        /// <param name="right">Right tag for operator.</param>
        /// <returns>True if left is equal to right.</returns>
        public static bool operator ==(TagValue left, TagValue right)
        {
            // The object casts avoid calling this operator again. Two nulls are equal, and a null
            // never equals a non-null.
            if ((object)left == null)
            {
                return (object)right == null;
            }

            // The left side decides. Equals on a scalar returns reference equality when the other
            // tag is a vector, so the result depends on the operand types.
            return left.Equals(right);
        }

        /// <summary>
        /// Overloads the not equal to operator (!=) for TagValues
        /// </summary>
        /// <param name="left">The left side of the condition to evaluate.</param>
        /// <param name="right">The right side of the condition to evaluate.</param>
        /// <returns>True if the two objects are not equal</returns>
        public static bool operator !=(TagValue left, TagValue right)
        {
            return ! (left == right);
        }

        /// <summary>
        /// Overloads the less than operator (&lt;) for TagValues
        /// </summary>
        /// <param name="left">The left side of the condition to evaluate.</param>
        /// <param name="right">The right side of the condition to evaluate.</param>
        /// <returns>True if left is less than right</returns>
        public static bool operator <(TagValue left, TagValue right)
        {
            return Compare(left, right) < 0;
        }

        /// <summary>
        /// Overloads the greater than operator (&gt;) for TagValues
        /// </summary>
        /// <param name="left">The left side of the condition to evaluate.</param>
        /// <param name="right">The right side of the condition to evaluate.</param>
        /// <returns>True if left is greater than right</returns>
        public static bool operator >(TagValue left, TagValue right)
        {
            return Compare(left, right) > 0;
        }

        /// <summary>
        /// Compare operator for TagValues
        /// </summary>
        /// <param name="left">The left side of the condition to evaluate.</param>
        /// <param name="right">The right side of the condition to evaluate.</param>
        /// <returns>A value indicating the relationship between the two items specified by the left and right parameters.
        ///     Less than zero Left precedes Right in the sort order.
        ///     Zero Left occurs in the same position in the sort order as Right.
        ///     Greater than zero Left follows Right in the sort order.
        /// </returns>
        public static int Compare(TagValue left, TagValue right)
        {
            // The same reference, including two nulls, compares as 0 without calling CompareTo.
            if (ReferenceEquals(left, right))
            {
                return 0;
            }

            // A null on the left sorts first. A null on the right is passed to CompareTo, which
            // handles it in each override except the matrix one.
            if ((object)left == null)
            {
                return -1;
            }

            return left.CompareTo(right);
        }

        /// <summary>
        /// Gets the hash code for this instance.
        /// </summary>
        /// <returns>The hash code this represents.</returns>
        public override int GetHashCode()
        {
            // This throws when Value is null.
            return Value.GetHashCode();
        }
    }
}
