using System;
using System.Globalization;
using NationalInstruments.DataTypes;
using NationalInstruments.DataValues;


namespace NationalInstruments.Hmi.Core.Controls.Models
{
    public static class ConversionHelper
    {
        /// <summary>
        /// Converts a value, possibly the value property of an adapted control, to a new type,
        /// while making sure the value will not overflow
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="newType">New type to convert the value to</param>
        /// <param name="canConvert">An out parameter notifies whether conversion is being done right.
        /// If passed false, conversion will not happen and the value will not be changed.</param>
        /// <returns>New value if conversion can be done, or the old value if conversion cannot be done.</returns>
        public static object ConvertInstance(object value, Type newType, out bool canConvert)
        {
            canConvert = true;
            if (value.GetType() == newType)
            {
                return value;
            }

            // Every numeric conversion goes through double, so Int64 and UInt64 values beyond 2^53
            // lose precision.
            double doubleValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);

            switch (PFTypes.TypeToNIType(newType).GetKind())
            {
                case NITypeKind.UInt8:
                    // Out-of-range values are clamped to the type's limits instead of throwing.
                    // Example: 300 to UInt8 gives 255, -5 gives 0.
                    if(doubleValue > 255)
                    {
                        return (byte)255;
                    }
                    else if(doubleValue <= 0)
                    {
                        return (byte)0;
                    }
                    else if(Double.IsNaN(doubleValue))
                    {
                        return (byte)255;
                    }
                    break;
                case NITypeKind.UInt16:
                    if (doubleValue > 65535)
                    {
                        return (UInt16)65535;
                    }
                    else if (doubleValue <= 0)
                    {
                        return (UInt16)0;
                    }
                    else if (Double.IsNaN(doubleValue))
                    {
                        return (UInt16)65535;
                    }
                    break;
                case NITypeKind.UInt32:
                    if (doubleValue > UInt32.MaxValue)
                    {
                        return UInt32.MaxValue;
                    }
                    else if (doubleValue <= 0)
                    {
                        return (UInt32)0;
                    }
                    else if (Double.IsNaN(doubleValue))
                    {
                        return UInt32.MaxValue;
                    }
                    break;
                case NITypeKind.UInt64:
                    if (doubleValue > UInt64.MaxValue)
                    {
                        return UInt64.MaxValue;
                    }
                    else if (doubleValue <= 0)
                    {
                        return (UInt64)0;
                    }
                    else if (Double.IsNaN(doubleValue))
                    {
                        return UInt64.MaxValue;
                    }
                    else
                    {
                        // Values near the 64-bit limits can pass the comparisons because the
                        // limits themselves round when compared as doubles, so parsing confirms
                        // they fit; if not, the result is zero.
                        canConvert = IsConvertible(doubleValue, newType);
                    }    
                    break;
                case NITypeKind.Int8:
                    if (doubleValue > 127)
                    {
                        return (sbyte)127;
                    }
                    else if (doubleValue < -128)
                    {
                        return (sbyte)-128;
                    }
                    else if (Double.IsNaN(doubleValue))
                    {
                        return (sbyte)127;
                    }
                    break;
                case NITypeKind.Int16:
                    if (doubleValue > 32767)
                    {
                        return (Int16)32767;
                    }
                    else if (doubleValue < -32768)
                    {
                        return (Int16)(-32768);
                    }
                    else if (Double.IsNaN(doubleValue))
                    {
                        return (Int16)32767;
                    }
                    break;
                case NITypeKind.Int32:
                    if (doubleValue > Int32.MaxValue)
                    {
                        return Int32.MaxValue;
                    }
                    else if (doubleValue < Int32.MinValue)
                    {
                        return Int32.MinValue;
                    }
                    else if (Double.IsNaN(doubleValue))
                    {
                        return Int32.MaxValue;
                    }
                    break;
                case NITypeKind.Int64:
                    if (doubleValue > Int64.MaxValue)
                    {
                        return Int64.MaxValue;
                    }
                    else if (doubleValue < Int64.MinValue)
                    {
                        return Int64.MinValue;
                    }
                    else if (Double.IsNaN(doubleValue))
                    {
                        return Int64.MaxValue;
                    }
                    else
                    {
                        canConvert = IsConvertible(doubleValue, newType);
                    }                    
                    break;
                case NITypeKind.SglFloat:
                    return (Single)doubleValue;
                case NITypeKind.DoubleFloat:
                    return doubleValue;
                default:                    
                    break;
            }
            if (canConvert)
            {
                // Convert.ChangeType rounds to the nearest integer, with halves going to the even
                // neighbour.
                return Convert.ChangeType(doubleValue, newType, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(0, newType, CultureInfo.InvariantCulture);
        }

        // Rounds the value to the nearest integer and checks whether it can be
        // parsed as a 64-bit integer of the requested type.
        private static bool IsConvertible(double sourceData, Type newType)
        {
            bool conversionResult = true;
            // Rounding first gives the parse an integral string, because a fractional string would
            // fail TryParse.
            sourceData = Math.Round(sourceData, 0);
            switch (PFTypes.TypeToNIType(newType).GetKind())
            {
                case NITypeKind.Int64:
                    Int64 resultInt64;
                    conversionResult = Int64.TryParse(sourceData.ToString("F0", CultureInfo.InvariantCulture), out resultInt64);
                    break;            
                case NITypeKind.UInt64:
                    UInt64 resultUInt64;
                    conversionResult = UInt64.TryParse(sourceData.ToString("F0", CultureInfo.InvariantCulture), out resultUInt64);
                    break;
                default:
                    break;
            }
            return conversionResult;
        }

        /// <summary>
        /// Converts a value to decimal while treating PrecisionDateTimes and System.DateTime appropriately.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        public static decimal VSConvertToDecimal(object value)
        {
            if (value is PrecisionDateTime || value is DateTime)
            {
                // Times are converted to LabVIEW time seconds as doubles, so sub-decimal precision
                // beyond double is lost.
                return (decimal)ConvertToDouble(value);
            }

            return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        public static double ConvertToDouble(object value)
        {
            if (value is PrecisionDateTime)
            {
                return ((PrecisionDateTime)value).ToDoubleLabVIEWTime();
            }

            if (value is DateTime)
            {
                return ((DateTime)value).ToDoubleLabVIEWTime();
            }

            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public static object ConvertToRepresentationType(object value, NIType representationType)
        {
            if (representationType.GetKind() == NITypeKind.Boolean)
            {
                return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }
            else if (representationType.GetKind() == NITypes.Timestamp.GetKind())
            {
                // Timestamp values are expected as a double in LabVIEW time seconds; the cast
                // throws for any other boxed type.
                return DateTimeExtensions.FromLabVIEWTime((double)value);
            }
            return DataServices.ConvertData(TryConvertSingleColumn2DArrayTo1D(value, representationType), representationType);
        }

        private static object TryConvertSingleColumn2DArrayTo1D(object value, NIType representationType)
        {
            // A 2D array with one column is flattened to 1D when the target is a 1D array.
            // Example: a 3x1 array becomes 3 elements taken from column 0.
            if (representationType.GetRankIfArray() == 1 && value is Array)
            {
                var arrayValue = value as Array;
                if (arrayValue.Rank == 2 && arrayValue.GetLength(1) == 1)
                {
                    int elementCount = arrayValue.GetLength(0);
                    var result = Array.CreateInstance(ListHelper.GetElementType(arrayValue), elementCount);
                    for (int i = 0; i < elementCount; i++)
                    {
                        result.SetValue(arrayValue.GetValue(i, 0), i);
                    }
                    return result;
                }
            }
            return value;
        }

        // Convert a string to a double. 
        // If the string has a "." as the decimal number separator, and the system is en-US, it will result in a double value. ex: 1.23
        // If the string has a "," as the decimal number separator, and the system is su-SU, it will result in a double value. ex: 1,23
        public static double ConvertLabVIEWStringToDouble(string labVIEWDoubleString)
        {
            double value = 0.0;

            try
            {
                // Invariant culture is tried first, so a "." decimal separator always works;
                // current culture is only the fallback.
                value = labVIEWDoubleString == null ? 0.0 : Double.Parse(labVIEWDoubleString, NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {   // In the above try block if we pass a string value with "," as the decimal number separator, it will throw the 
                // FormatException. If it is executed on en-US system, catch "FormatException" and pass the decimal
                // separator "," to CultureInfo.CurrentCulture to convert it to actual double value
                value = Convert.ToDouble(labVIEWDoubleString, CultureInfo.CurrentCulture);
            }
            return value;
        }

    }

}
