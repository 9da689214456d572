using System;
using System.Globalization;
using System.Linq;
using NationalInstruments.DataTypes;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Factory to generate tags.
    /// </summary>
    public static class TagFactory
    {
        #region TagCreation

        /// <summary>
        /// Creates a empty tag with as type of the specified tag type, and the value is not set.
        /// </summary>
        /// <param name="tagType">The type of the tag.</param>
        /// <returns>The <see cref='ITagValue'/> with the specified type which value is not set.</returns>
        public static ITagValue CreateUnsetTag(NIType tagType)
        {
            // Only Double and String have an unset form. Any other type throws
            // NotSupportedException.
            if (tagType == NITypes.Double)
            {
                // NaN stands in for the missing double, and IsUnset marks the value as a
                // placeholder, not real data.
                return new ScalarTag(PrecisionDateTime.Now, double.NaN, tagType){IsUnset = true};
            }

            if (tagType == NITypes.String)
            {
                return new ScalarTag(PrecisionDateTime.Now, string.Empty, tagType) { IsUnset = true };
            }

            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Creates a tag from the specified value.
        /// </summary>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(string value)
        {
            // The overloads without a time stamp the tag with PrecisionDateTime.Now at the moment
            // of the call.
            return CreateTag(PrecisionDateTime.Now, value);
        }

        /// <summary>
        /// Creates a tag from the specified value with the specified timestamp.
        /// </summary>
        /// <param name="time">The timestamp of the tag.</param>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(PrecisionDateTime time, string value)
        {
            return new ScalarTag(time, value, NITypes.String);
        }

        /// <summary>
        /// Creates a tag from the specified value.
        /// </summary>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(int value)
        {
            return CreateTag(PrecisionDateTime.Now, value);
        }

        /// <summary>
        /// Creates a tag from the specified value with the specified timestamp.
        /// </summary>
        /// <param name="time">The timestamp of the tag.</param>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(PrecisionDateTime time, int value)
        {
            return new ScalarTag(time, value, NITypes.Int32);
        }

        /// <summary>
        /// Creates a tag from the specified value.
        /// </summary>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(double value)
        {
            return CreateTag(PrecisionDateTime.Now, value);
        }

        /// <summary>
        /// Creates a tag from the specified value with the specified timestamp.
        /// </summary>
        /// <param name="time">The timestamp of the tag.</param>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(PrecisionDateTime time, double value)
        {
            return new ScalarTag(time, value, NITypes.Double);
        }

        /// <summary>
        /// Creates a tag from the specified value.
        /// </summary>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(int[,] value)
        {
            return CreateTag(PrecisionDateTime.Now, value);
        }

        /// <summary>
        /// Creates a tag from the specified value with the specified timestamp.
        /// </summary>
        /// <param name="time">The timestamp of the tag.</param>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(PrecisionDateTime time, int[,] value)
        {
            // The array is stored by reference, not copied. Changing it later also changes the
            // tag.
            return new MatrixTag(time, value, NITypes.Int32Array2D);
        }

        /// <summary>
        /// Creates a tag from the specified value.
        /// </summary>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(long[,] value)
        {
            return CreateTag(PrecisionDateTime.Now, value);
        }

        /// <summary>
        /// Creates a tag from the specified value with the specified timestamp.
        /// </summary>
        /// <param name="time">The timestamp of the tag.</param>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(PrecisionDateTime time, long[,] value)
        {
            return new MatrixTag(time, value, NITypes.Int64Array2D);
        }

        /// <summary>
        /// Creates a tag from the specified value.
        /// </summary>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(double[,] value)
        {
            return CreateTag(PrecisionDateTime.Now, value);
        }

        /// <summary>
        /// Creates a tag from the specified value with the specified timestamp.
        /// </summary>
        /// <param name="time">The timestamp of the tag.</param>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(PrecisionDateTime time, double[,] value)
        {
            return new MatrixTag(time, value, NITypes.DoubleArray2D);
        }

        /// <summary>
        /// Creates a tag from the specified value.
        /// </summary>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(double[] value)
        {
            return CreateTag(PrecisionDateTime.Now, value);
        }

        /// <summary>
        /// Creates a tag from the specified value with the specified timestamp.
        /// </summary>
        /// <param name="time">The timestamp of the tag.</param>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(PrecisionDateTime time, double[] value)
        {
            // VectorTag keeps the array it is given. Comparisons convert it to double[] each time
            // they run.
            return new VectorTag(time, value, NITypes.DoubleArray1D);
        }

        /// <summary>
        /// Creates a tag from the specified value.
        /// </summary>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(int[] value)
        {
            return CreateTag(PrecisionDateTime.Now, value);
        }

        /// <summary>
        /// Creates a tag from the specified value with the specified timestamp.
        /// </summary>
        /// <param name="time">The timestamp of the tag.</param>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(PrecisionDateTime time, int[] value)
        {
            return new VectorTag(time, value, NITypes.Int32Array1D);
        }

        /// <summary>
        /// Creates a tag from the specified value.
        /// </summary>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(long[] value)
        {
            return CreateTag(PrecisionDateTime.Now, value);
        }

        /// <summary>
        /// Creates a tag from the specified value with the specified timestamp.
        /// </summary>
        /// <param name="time">The timestamp of the tag.</param>
        /// <param name="value">The value that is set in the tag.</param>
        /// <returns>The <see cref='ITagValue'/> that contains the specified value.</returns>
        public static ITagValue CreateTag(PrecisionDateTime time, long[] value)
        {
            return new VectorTag(time, value, NITypes.Int64Array1D);
        }

        #endregion

        /// <summary>
        /// Set of Vector tags.
        /// </summary>
        private class VectorTag : TagValue
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="VectorTag"/> class with the specified parameters.
            /// </summary>
            /// <param name="time">The timestamp of the tag.</param>
            /// <param name="value">The value of the tag.</param>
            /// <param name="valueType">Vector type of the tag.</param>
            public VectorTag(PrecisionDateTime time, object value, NIType valueType)
            {
                // Weight, CompareTo and Equals all assume Value is a one-dimensional numeric array
                // that converts to double[].
                Timestamp = time;
                Value = value;
                ValueType = valueType;
            }

            /// <summary>
            /// Gets the weight of the vector tag - Array is highest
            /// </summary>
            public override double Weight => 2.0;
            
            /// <summary>
            /// Compares this instance from the specified tag.
            /// </summary>
            /// <param name="other">Another tag to compare.</param>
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
            public override int CompareTo(ITagValue other)
            {
                if (other == null)
                {
                    return 1;
                }

                switch (other)
                {
                    case VectorTag _:
                        // Vectors order by length only, and longer sorts first. Example: a
                        // 5-element vector compared with a 3-element vector returns -1. Element
                        // values are ignored.
                        if (((double[])Value.ConvertData(NITypes.DoubleArray1D)).Length >
                            ((double[])other.Value.ConvertData(NITypes.DoubleArray1D)).Length)
                        {
                            return -1;
                        }

                        if (((double[])Value.ConvertData(NITypes.DoubleArray1D)).Length <
                            ((double[])other.Value.ConvertData(NITypes.DoubleArray1D)).Length)
                        {
                            return 1;
                        }

                        return 0;
                    default:
                        // For a non-vector, the base class decides by Weight.
                        return base.CompareTo(other);
                }
            }

            /// <summary>
            /// ToString method of this class.
            /// </summary>
            /// <returns>String representing the values.</returns>
            public override string ToString()
            {
                string result = "[";

                // Every element gets a leading space. For example, {1, 2} becomes "[ 1 2]".
                foreach (var i in (Array)Value)
                {
                    result = result + " " + i;
                }

                result += "]";

                return result;
            }

            /// <summary>
            /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="object"/>.
            /// </summary>
            /// <param name="obj">The object to compare with the current object.</param>
            /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                // Equality is element by element after conversion to double. Equal vectors can
                // have different time stamps and still be equal.
                if (obj is VectorTag tv)
                {
                    var thisValue = (double[])Value.ConvertData(NITypes.DoubleArray1D);
                    var otherValue = (double[])tv.Value.ConvertData(NITypes.DoubleArray1D);
                    if (thisValue.Length != otherValue.Length)
                    {
                        return false;
                    }

                    for (int i = 0; i < thisValue.Length; i++)
                    {
                        // double.Equals treats NaN as equal to NaN, so vectors that both contain
                        // NaN in the same place compare equal.
                        if (!thisValue[i].Equals(otherValue[i]))
                        {
                            return false;
                        }
                    }

                    return true;
                }

                return base.Equals(obj);
            }

            /// <summary>
            /// Clones this instance.
            /// </summary>
            /// <returns>Cloned tag with the same value and timestamp and status is set to invalid.</returns>
            public override ITagValue Clone()
            {
                // Clone shares the same array instance and does not copy IsUnset, so a clone of an
                // unset tag reports IsUnset as false.
                return new VectorTag(Timestamp, Value, ValueType);
            }

            /// <summary>
            /// Serves as a hash function for a particular type.
            /// </summary>
            /// <returns>A hash code for the current object.</returns>
            public override int GetHashCode()
            {
                // The hash comes from the elements converted to double, matching Equals.
                var values = (double[])Value.ConvertData(NITypes.DoubleArray1D);
                int hash = values.Length;
                foreach (var v in values)
                {
                    hash = unchecked((hash * 31) + v.GetHashCode());
                }

                return hash;
            }
        }

        /// <summary>
        /// Set of scalar tags.
        /// </summary>
        private class ScalarTag : TagValue
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ScalarTag"/> class.
            /// </summary>
            /// <param name="time">Time to tag item with.</param>
            /// <param name="value">Value to tag item with.</param>
            /// <param name="valueType">The data type of the Value paramter.</param>
            public ScalarTag(PrecisionDateTime time, object value, NIType valueType)
            {
                Timestamp = time;
                Value = value;
                ValueType = valueType;
            }

            /// <summary>
            /// Gets the weight of the scalar tag - object is highest
            /// </summary>
            public override double Weight => 1.0;

            /// <summary>
            /// Compares this instance from the specified tag.
            /// </summary>
            /// <param name="other">Another tag to compare.</param>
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
            public override int CompareTo(ITagValue other)
            {
                if (other == null)
                {
                    return 1;
                }

                if (other is ScalarTag st)
                {
                    // If either side is a string, both are compared as text in the invariant
                    // culture. For example, "10" sorts before "9".
                    if (NITypes.String == ValueType || NITypes.String == st.ValueType)
                    {
                        var thisValue = Value.ToString();
                        var otherValue = st.Value.ToString();
                        return string.Compare(thisValue, otherValue, StringComparison.InvariantCulture);
                    }

                    // Numeric scalars of any type are converted to double before comparing, so
                    // Int32 5 and Double 5.0 compare as 0.
                    return ((double)Value.ConvertData(NITypes.Double)).CompareTo(
                        (double)other.Value.ConvertData(NITypes.Double));
                }

                return base.CompareTo(other);
            }

            /// <summary>
            /// Implementaion of ToString for scalar tags.
            /// </summary>
            /// <returns>The string interpretation of the value.</returns>
            public override string ToString()
            {
                // String tags return their text; other tags are converted to double.
                if (NITypes.String == ValueType)
                {
                    return Value?.ToString() ?? string.Empty;
                }

                return Convert.ToString(this.TagToDouble(), CultureInfo.CurrentCulture);
            }

            /// <summary>
            /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="object"/>.
            /// </summary>
            /// <param name="obj">The object to compare with the current object.</param>
            /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                if (obj is ScalarTag st)
                {
                    if (NITypes.String == ValueType || NITypes.String == st.ValueType)
                    {
                        var thisValue = Value.ToString();
                        var otherValue = st.Value.ToString();
                        // Equality follows the same rules as CompareTo: text comparison if either
                        // side is a string, otherwise double comparison.
                        return string.Compare(thisValue, otherValue, StringComparison.InvariantCulture) == 0;
                    }

                    // Converting to double means an Int64 above 2^53 can equal a neighbouring
                    // value.
                    return ((double)Value.ConvertData(NITypes.Double)).Equals(
                        (double)st.Value.ConvertData(NITypes.Double));
                }

                return base.Equals(obj);                
            }

            /// <summary>
            /// Clones this instance.
            /// </summary>
            /// <returns>Cloned tag with the same value and timestamp and status is set to invalid.</returns>
            public override ITagValue Clone()
            {
                return new ScalarTag(Timestamp, Value, ValueType);
            }

            /// <summary>
            /// Serves as a hash function for a particular type.
            /// </summary>
            /// <returns>An hash value for the current object.</returns>
            public override int GetHashCode()
            {
                // Int32 5 and Double 5.0 are equal here but hash from their own boxed types, so
                // the hash code does not always match Equals.
                return Value.GetHashCode();
            }
        }

        /// <summary>
        /// Implementation of matrix tag for IEEE 754 doubles.
        /// </summary>
        private class MatrixTag : TagValue
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="MatrixTag"/> class.
            /// </summary>
            /// <param name="time">Time to tag item with.</param>
            /// <param name="value">Value to tag item with.</param>
            /// <param name="valueType">The data type of the Value paramter.</param>
            public MatrixTag(PrecisionDateTime time, object value, NIType valueType)
            {
                Timestamp = time;
                Value = value;
                ValueType = valueType;
            }

            /// <summary>
            /// Gets the weight of the matrix tag - 2d array is highest
            /// </summary>
            public override double Weight => 3.0;
            
            /// <summary>
            /// Clones this instance.
            /// </summary>
            /// <returns>Cloned tag with the same value and timestamp and status is set to invalid.</returns>
            public override ITagValue Clone()
            {
                return new MatrixTag(Timestamp, Value, ValueType);
            }

            /// <summary>
            /// Converts the instance to a string.
            /// </summary>
            /// <returns>String format of the tag.</returns>
            public override string ToString()
            {
                // Int32 and Int64 matrices go through conversion to double[,] so they can be
                // printed.
                var matrix = (double[,])Value.ConvertData(NITypes.DoubleArray2D);
                var rows = matrix.GetLength(0);
                var columns = matrix.GetLength(1);
                var cache = new double[rows * columns];
                // Buffer.BlockCopy flattens the matrix in row-major order. For a 2x3 matrix, the
                // six doubles take 48 bytes.
                Buffer.BlockCopy(matrix, 0, cache, 0, cache.Length * sizeof(double));

                string result = "[";

                for (int i = 0; i < rows; i++)
                {
                    // A 2x2 matrix of 1,2,3,4 prints as "[1 2; 3 4]" using the current culture's
                    // number format.
                    var thisrow = cache.Skip(i * columns).Take(columns).ToArray();
                    result = result + string.Join(
                                 " ",
                                 thisrow.Select(x => Convert.ToString(x, CultureInfo.CurrentCulture))) +
                             (i == rows - 1 ? string.Empty : "; ");
                }

                result += "]";

                return result;
            }

            /// <summary>
            /// Determines whether the specified object is equal to this instance.
            /// </summary>
            /// <param name="obj">The object to compare with the current object.</param>
            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                if (obj is MatrixTag tv)
                {
                    var thisValue = (double[,])Value.ConvertData(NITypes.DoubleArray2D);
                    var otherValue = (double[,])tv.Value.ConvertData(NITypes.DoubleArray2D);
                    // Shapes are compared before any elements, so a 2x3 and a 3x2 matrix are never
                    // equal here.
                    if (thisValue.GetLength(0) != otherValue.GetLength(0)
                        || thisValue.GetLength(1) != otherValue.GetLength(1))
                    {
                        return false;
                    }

                    for (int i = 0; i < thisValue.GetLength(0); i++)
                    {
                        for (int j = 0; j < thisValue.GetLength(1); j++)
                        {
                            if (!thisValue[i, j].Equals(otherValue[i, j]))
                            {
                                return false;
                            }
                        }
                    }

                    return true;
                }

                return base.Equals(obj);                                   
            }

            /// <summary>
            /// Serves as a hash function for a particular type.
            /// </summary>
            /// <returns>An hash value for the current object.</returns>
            public override int GetHashCode()
            {
                // The hash comes from the elements converted to double, matching Equals.
                int hash = 0;
                foreach (var v in (double[,])Value.ConvertData(NITypes.DoubleArray2D))
                {
                    hash = unchecked((hash * 31) + v.GetHashCode());
                }

                return hash;
            }
        }
    }
}
