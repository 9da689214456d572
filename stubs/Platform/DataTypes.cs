// Stand-in for the host platform's data-type library: the types the plug-in names, with real value conversion.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.DataTypes
{
    /// <summary>A data type: a scalar, an array of an element type, or a cluster/value class of fields.</summary>
    public sealed class NIType : IEquatable<NIType>
    {
        internal NIType(string name, Type clrType, NIType elementType = null, int rank = 0, IReadOnlyList<NIField> fields = null)
        {
            Name = name;
            ClrType = clrType;
            ElementType = elementType;
            Rank = rank;
            Fields = fields ?? Array.Empty<NIField>();
        }

        public string Name { get; }

        internal Type ClrType { get; }

        internal NIType ElementType { get; }

        internal int Rank { get; }

        internal IReadOnlyList<NIField> Fields { get; }

        public bool Equals(NIType other) =>
            !(other is null) && Name == other.Name && Rank == other.Rank && Equals(ElementType, other.ElementType)
            && Fields.Select(f => f.Name).SequenceEqual(other.Fields.Select(f => f.Name));

        public override bool Equals(object obj) => Equals(obj as NIType);

        public override int GetHashCode() => Name.GetHashCode() ^ Rank;

        public static bool operator ==(NIType left, NIType right) => left is null ? right is null : left.Equals(right);

        public static bool operator !=(NIType left, NIType right) => !(left == right);

        public override string ToString() => Name;
    }

    internal sealed class NIField
    {
        public NIField(NIType type, string name)
        {
            Type = type;
            Name = name;
        }

        public NIType Type { get; }

        public string Name { get; }
    }

    /// <summary>Builds types; <see cref="NITypes.Factory"/> is the one instance.</summary>
    public sealed class NITypeFactory
    {
        internal NITypeFactory()
        {
        }

        public NIType Timestamp => NITypes.Timestamp;
    }

    public enum NIFieldAccessPolicies
    {
        ReadWrite
    }

    /// <summary>Collects the fields of a cluster or value class.</summary>
    public sealed class NITypeBuilder
    {
        private readonly string _name;
        private readonly List<NIField> _fields = new List<NIField>();

        internal NITypeBuilder(string name)
        {
            _name = name;
        }

        public void DefineField(NIType type, string name) => _fields.Add(new NIField(type, name));

        public void DefineField(NIType type, string name, NIFieldAccessPolicies policies) => DefineField(type, name);

        public NIType CreateType() => new NIType(_name, typeof(object), fields: _fields.ToList());
    }

    public static class NITypes
    {
        public static NITypeFactory Factory { get; } = new NITypeFactory();

        public static NIType Boolean { get; } = new NIType("Boolean", typeof(bool));
        public static NIType Int32 { get; } = new NIType("Int32", typeof(int));
        public static NIType Int64 { get; } = new NIType("Int64", typeof(long));
        public static NIType UInt32 { get; } = new NIType("UInt32", typeof(uint));
        public static NIType Double { get; } = new NIType("Double", typeof(double));
        public static NIType String { get; } = new NIType("String", typeof(string));
        public static NIType Timestamp { get; } = new NIType("Timestamp", typeof(PrecisionDateTime));
        public static NIType Variant { get; } = new NIType("Variant", typeof(object));
        public static NIType Path { get; } = new NIType("Path", typeof(string));
        internal static NIType Int8 { get; } = new NIType("Int8", typeof(sbyte));
        internal static NIType UInt8 { get; } = new NIType("UInt8", typeof(byte));
        internal static NIType Int16 { get; } = new NIType("Int16", typeof(short));
        internal static NIType UInt16 { get; } = new NIType("UInt16", typeof(ushort));
        internal static NIType UInt64 { get; } = new NIType("UInt64", typeof(ulong));
        internal static NIType Single { get; } = new NIType("Single", typeof(float));
        public static NIType DoubleArray1D { get; } = Double.MakeArray();
        public static NIType DoubleArray2D { get; } = Double.MakeArray(2);
        public static NIType Int32Array1D { get; } = Int32.MakeArray();
        public static NIType BooleanArray1D { get; } = Boolean.MakeArray();

        /// <summary>The type of a waveform of double samples (start time, interval and samples).</summary>
        public static NIType DoubleAnalogWaveform { get; } = new NIType("AnalogWaveform<Double>", typeof(object));
        public static NIType Int32Array2D { get; } = Int32.MakeArray(2);
        public static NIType Int64Array1D { get; } = Int64.MakeArray();
        public static NIType Int64Array2D { get; } = Int64.MakeArray(2);

        internal static readonly NIType[] Scalars = { Boolean, Int32, Int64, UInt32, Double, String, Timestamp, Int8, UInt8, Int16, UInt16, UInt64, Single };

        internal static NIType MakeArray(this NIType element, int rank = 1) =>
            new NIType(element.Name + "[" + new string(',', rank - 1) + "]", element.ClrType.MakeArrayType(rank), element, rank);
    }

    public static class NITypeExtensions
    {
        public static NITypeBuilder DefineValueClass(NITypeFactory factory, string name, bool isValueType) => new NITypeBuilder(name);

        public static NITypeBuilder DefineCluster(NITypeFactory factory) => new NITypeBuilder("Cluster");

        public static NIType MakeArray(NIType elementType) => elementType.MakeArray();

        public static bool IsScalar(this NIType type) => type.Rank == 0 && type.Fields.Count == 0;

        public static bool IsArray(this NIType type) => type.Rank > 0;

        public static int GetRank(this NIType type) => type.Rank;

        public static int GetRankIfArray(this NIType type) => type.Rank;

        public static NIType GetElementType(this NIType type) => type.ElementType;

        /// <summary>Arrays here have no fixed size.</summary>
        public static bool IsFixedSizeArray(this NIType type) => false;

        public static IEnumerable<int> GetRankSizes(this NIType type) => Enumerable.Repeat(0, type.Rank);

        public static Type NITypeToRuntimeType(this NIType type) => type.ClrType;

        /// <summary>Gets the kind of a scalar type from the values it holds.</summary>
        public static NITypeKind GetKind(this NIType type)
        {
            if (type.IsArray())
            {
                return NITypeKind.Array;
            }
            switch (Type.GetTypeCode(type.ClrType))
            {
                case TypeCode.Boolean: return NITypeKind.Boolean;
                case TypeCode.SByte: return NITypeKind.Int8;
                case TypeCode.Byte: return NITypeKind.UInt8;
                case TypeCode.Int16: return NITypeKind.Int16;
                case TypeCode.UInt16: return NITypeKind.UInt16;
                case TypeCode.Int32: return NITypeKind.Int32;
                case TypeCode.UInt32: return NITypeKind.UInt32;
                case TypeCode.Int64: return NITypeKind.Int64;
                case TypeCode.UInt64: return NITypeKind.UInt64;
                case TypeCode.Single: return NITypeKind.SglFloat;
                case TypeCode.Double: return NITypeKind.DoubleFloat;
                case TypeCode.String: return NITypeKind.String;
            }
            return type.ClrType == typeof(PrecisionDateTime) ? NITypeKind.Timestamp : NITypeKind.Other;
        }

        /// <summary>Gets the type of a value, or Variant when the value is of no known type.</summary>
        public static NIType GetNIType(this object value)
        {
            var clrType = value?.GetType();
            var scalar = NITypes.Scalars.FirstOrDefault(t => t.ClrType == clrType);
            if (scalar != null)
            {
                return scalar;
            }

            if (clrType != null && clrType.IsArray)
            {
                var element = NITypes.Scalars.FirstOrDefault(t => t.ClrType == clrType.GetElementType());
                if (element != null)
                {
                    return element.MakeArray(clrType.GetArrayRank());
                }
            }

            return NITypes.Variant;
        }

        /// <summary>Converts a scalar or an array, element by element, to the given type.</summary>
        public static object ConvertData(this object value, NIType type)
        {
            if (type.IsArray())
            {
                var source = (Array)value;
                var lengths = Enumerable.Range(0, source.Rank).Select(source.GetLength).ToArray();
                var result = Array.CreateInstance(type.ElementType.ClrType, lengths);
                var index = new int[source.Rank];
                for (int i = 0; i < source.Length; i++)
                {
                    var rest = i;
                    for (int d = source.Rank - 1; d >= 0; d--)
                    {
                        index[d] = rest % lengths[d];
                        rest /= lengths[d];
                    }

                    result.SetValue(source.GetValue(index).ConvertData(type.ElementType), index);
                }

                return result;
            }

            if (type == NITypes.String)
            {
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }

            if (type == NITypes.Variant || value?.GetType() == type.ClrType)
            {
                return value;
            }

            return Convert.ChangeType(value, type.ClrType, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public enum NITypeKind
    {
        Other,
        Boolean,
        Int8,
        UInt8,
        Int16,
        UInt16,
        Int32,
        UInt32,
        Int64,
        UInt64,
        SglFloat,
        DoubleFloat,
        String,
        Timestamp,
        Array
    }

    public static class PFTypes
    {
        public static NIType TypeToNIType(Type type) => NITypes.Scalars.FirstOrDefault(t => t.ClrType == type) ?? NITypes.Variant;

        public static Type NITypeToRuntimeType(NIType type) => type.ClrType;
    }

    public static class DataServices
    {
        /// <summary>Converts a value to a type; a value that does not convert raises <see cref="ConvertDataException"/>.</summary>
        public static object ConvertData(object value, NIType type)
        {
            try
            {
                return value.ConvertData(type);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                throw new Restricted.DataTypes.ConvertDataException($"Cannot convert {value} to {type}.", e);
            }
        }
    }
}

namespace NationalInstruments
{
    public static class DateTimeExtensions
    {
        private static readonly DateTime LabViewEpoch = new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static double ToDoubleLabVIEWTime(this PrecisionDateTime time) => (time.UtcTime - LabViewEpoch).TotalSeconds;

        public static double ToDoubleLabVIEWTime(this DateTime time) => (time.ToUniversalTime() - LabViewEpoch).TotalSeconds;

        public static PrecisionDateTime FromLabVIEWTime(double seconds) => new PrecisionDateTime(LabViewEpoch.AddSeconds(seconds));
    }
}

namespace NationalInstruments.DataValues
{
    public static class ListHelper
    {
        public static Type GetElementType(Array array) => array.GetType().GetElementType();

        public static int FindIndex<T>(IList<T> list, Func<T, bool> predicate)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (predicate(list[i]))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}

namespace NationalInstruments.Restricted.DataTypes
{
    /// <summary>A value that cannot be converted to a type.</summary>
    public class ConvertDataException : Exception
    {
        public ConvertDataException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
