// Stand-in for the host platform's data infrastructure: lockable data, buffers and descriptors that the plug-in names.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using NationalInstruments.DataInfrastructure;

namespace NationalInstruments.DataInfrastructure
{
    public enum Unit
    {
        None
    }

    /// <summary>A marker attached to a buffer.</summary>
    public class Trait
    {
    }

    /// <summary>A buffer of samples with its traits.</summary>
    /// <summary>Values of one dimension of a data set.</summary>
    public interface IBuffer : IDisposable
    {
        ICollection<Trait> Traits { get; }

        int Size { get; }

        IBuffer Slice(int start, int count);
    }

    public static class BufferPool
    {
        public static IBuffer GetEmptyBuffer<T>() => new ArrayBuffer(new T[0]);
    }

    /// <summary>A buffer over an array.</summary>
    public sealed class ArrayBuffer : IBuffer
    {
        public ArrayBuffer(Array values)
        {
            Values = values;
        }

        public Array Values { get; }

        public ICollection<Trait> Traits { get; } = new List<Trait>();

        public int Size => Values.Length;

        public IBuffer Slice(int start, int count)
        {
            var slice = Array.CreateInstance(Values.GetType().GetElementType(), count);
            Array.Copy(Values, start, slice, 0, count);
            return new ArrayBuffer(slice);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Data that is held under a write lock until the view is disposed.</summary>
    public interface IWriteLockedDataView<out T> : IDisposable
    {
        T Value { get; }
    }

    /// <summary>Data guarded by a lock.</summary>
    public interface ILockableData<T>
    {
        T Value { get; }

        bool TryGetWriteLockedDataView(TimeSpan timeout, out IWriteLockedDataView<T> dataView);
    }

    /// <summary>Names the descriptor type that decomposes a data type into buffers.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class DataTypeDescriptorAttribute : Attribute
    {
        public DataTypeDescriptorAttribute(Type descriptorType)
        {
            DescriptorType = descriptorType;
        }

        public Type DescriptorType { get; }
    }
}

namespace NationalInstruments.DataInfrastructure.Descriptors
{
    /// <summary>Decomposes a value of several dimensions into one buffer a dimension, and back.</summary>
    public interface IOpMultiSample<T>
    {
        T GetDefaultValue();

        ReadOnlyCollection<Type> GetDimensionDataTypes(T value, Trait decomposeOption);

        IList<IBuffer> Decompose(T value, Trait decomposeOption);

        T Compose(IList<IBuffer> dimensionValues, Trait composeOption);
    }

    public static class DescriptorUtility
    {
        public static IBuffer CreateBuffer<T>(Primitives.ILockableDataStore<T> store, Unit unit) => new ArrayBuffer(new T[0]);
    }
}

namespace NationalInstruments.DataInfrastructure.Primitives
{
    /// <summary>A store of samples of type <typeparamref name="T"/>.</summary>
    public interface ILockableDataStore<T>
    {
    }

    /// <summary>Gives a data store the lockable data it reads.</summary>
    public class LockableDataStoreHelper<T>
    {
        private readonly ILockableData<T> _data;

        public LockableDataStoreHelper(ILockableData<T> data)
        {
            _data = data;
        }

        public T Value => _data.Value;
    }

    /// <summary>A data store over one array taken from lockable data.</summary>
    public abstract class Array1DLockableDataStore<TData, TElement> : ILockableDataStore<TElement>
    {
        protected Array1DLockableDataStore(LockableDataStoreHelper<TData> helper)
        {
            Helper = helper;
        }

        protected LockableDataStoreHelper<TData> Helper { get; }

        public Trait CachedLifetimeProviderTrait { get; } = new Trait();

        protected abstract TElement[] GetArray();
    }
}

namespace NationalInstruments.DataValues
{
    /// <summary>An array of values guarded by a lock.</summary>
    public class NativeDataWrapperArray1D<T> : ILockableData<T[]>
    {
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);

        public NativeDataWrapperArray1D(T[] values)
        {
            Value = values;
        }

        public T[] Value { get; }

        public bool TryGetWriteLockedDataView(TimeSpan timeout, out IWriteLockedDataView<T[]> dataView)
        {
            dataView = _lock.Wait(timeout) ? new View(this) : null;
            return dataView != null;
        }

        private sealed class View : IWriteLockedDataView<T[]>
        {
            private NativeDataWrapperArray1D<T> _owner;

            public View(NativeDataWrapperArray1D<T> owner)
            {
                _owner = owner;
            }

            public T[] Value => _owner.Value;

            public void Dispose()
            {
                _owner?._lock.Release();
                _owner = null;
            }
        }
    }
}

namespace NationalInstruments.Restricted
{
    public static class CollectionExtensions
    {
        public static ReadOnlyCollection<T> ToReadOnlyCollection<T>(this IEnumerable<T> items) => new ReadOnlyCollection<T>(items.ToList());
    }
}

namespace NationalInstruments.CBSCommon
{
    public static class SequenceBufferPool
    {
        /// <summary>Creates the times of <paramref name="count"/> samples that start at <paramref name="start"/> and lie <paramref name="interval"/> apart.</summary>
        public static IEnumerable<double> CreateIntervalBuffer(int count, Unit unit, double start, double interval) =>
            Enumerable.Range(0, count).Select(i => start + i * interval);
    }

    public static class TimeExtensions
    {
        /// <summary>Gets the time that lies <paramref name="seconds"/> after 1904-01-01 UTC.</summary>
        public static PrecisionDateTime FromLabVIEWTime(this double seconds) => DateTimeExtensions.FromLabVIEWTime(seconds);
    }
}
