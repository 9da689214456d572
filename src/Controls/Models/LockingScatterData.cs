using NationalInstruments.DataInfrastructure;
using NationalInstruments.DataInfrastructure.Descriptors;
using NationalInstruments.DataInfrastructure.Primitives;
using NationalInstruments.DataValues;
using NationalInstruments.Restricted;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// A LockingDataType for scatter plot data.
    /// </summary>
    [DataTypeDescriptor(typeof(LockingScatterDataDescriptor))]
    public class LockingScatterData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LockingScatterData" /> class.
        /// </summary>
        /// <param name="xData">The x data.</param>
        /// <param name="yData">The y data.</param>
        public LockingScatterData(double[] xData, double[] yData)
        {
            // Index 0 holds the x array and index 1 the y array; Decompose and the lockable stores
            // rely on this order.
            Value = new NativeDataWrapperArray1D<double[]>(new[] { xData, yData });
        }

        /// <summary>
        /// Gets the wrapped native data array.
        /// </summary>
        public NativeDataWrapperArray1D<double[]> Value { get; }

        internal LockingScatterData(NativeDataWrapperArray1D<double[]> wrapper)
        {
            Value = wrapper;
        }

        /// <summary>
        /// Tries to take the underlying lock for write mode and get a view of the data.
        /// </summary>
        /// <returns>If the lock was taken returns true; Otherwise, false.</returns>
        public bool TryGetWriteLockedDataView(TimeSpan timeout, out IWriteLockedDataView<double[][]> dataView)
        {
            return Value.TryGetWriteLockedDataView(timeout, out dataView);
        }

        /// <summary>
        /// Creates a new data value that shallow copies the buffer.
        /// </summary>
        /// <returns>The new data value with the same buffer value.</returns>
        public LockingScatterData CreateShallowCopy()
        {
            // The copy wraps the same native wrapper, so both instances share one lock and one
            // pair of arrays.
            return new LockingScatterData(Value);
        }
    }

    /// <summary>
    /// The descriptor for the <see cref="LockingScatterData" />.
    /// </summary>
    public struct LockingScatterDataDescriptor : IOpMultiSample<LockingScatterData>
    {
        /// <summary>
        /// One double type per dimension, x then y, matching the two buffers Decompose returns.
        /// </summary>
        private static readonly ReadOnlyCollection<Type> _dimensionDataTypes = new Type[] { typeof(double), typeof(double) }.ToReadOnlyCollection();

        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <returns>The default value (null).</returns>
        public LockingScatterData GetDefaultValue()
        {
            // Null is the default value, so consumers must handle a missing scatter value.
            return null;
        }

        /// <summary>
        /// Gets the dimension data types after decomposing the given value.
        /// </summary>
        /// <param name="value">The value to decompose.</param>
        /// <param name="decomposeOption">The decompose hint.</param>
        /// <returns>Gets the dimension data types.</returns>
        /// <remarks>
        /// As the information is static, <paramref name="value"/> and <paramref name="decomposeOption"/> parameters will not be used.
        /// </remarks>
        public ReadOnlyCollection<Type> GetDimensionDataTypes(LockingScatterData value, Trait decomposeOption)
        {
            return _dimensionDataTypes;
        }

        /// <summary>
        /// Decomposes the specified value.
        /// </summary>
        /// <param name="value">The value to decompose.</param>
        /// <param name="decomposeOption">The decompose hint.</param>
        /// <returns>The decomposed dimension values.</returns>
        public IList<IBuffer> Decompose(LockingScatterData value, Trait decomposeOption)
        {
            // Each store reads one row of the shared wrapper, 0 for x and 1 for y, so both buffers
            // view the same locked data.
            var lockableDataStore1 = new ScatterDataLockableDataStore(value, 0);
            var lockableDataStore2 = new ScatterDataLockableDataStore(value, 1);
            var buffer0 = DescriptorUtility.CreateBuffer<double>(lockableDataStore1,
                Unit.None);
            var buffer1 = DescriptorUtility.CreateBuffer<double>(lockableDataStore2,
                Unit.None);
            // Attaching each store's lifetime trait to its buffer ties the buffer to the store
            // that owns its data.
            buffer0.Traits.Add(lockableDataStore1.CachedLifetimeProviderTrait);
            buffer1.Traits.Add(lockableDataStore2.CachedLifetimeProviderTrait);

            return new IBuffer[]
            {
                buffer0,
                buffer1
            };
        }

        /// <summary>
        /// Creates a value from the given decmoposed dimension values.
        /// </summary>
        /// <param name="dimensionValues">The dimension values.</param>
        /// <param name="composeOption">The compose option.</param>
        /// <returns>A value whose structure is defined by the type and the dimension values.</returns>
        public LockingScatterData Compose(IList<IBuffer> dimensionValues, Trait composeOption)
        {
            // Composing from buffers always yields null; values are built only through the
            // constructors.
            return null;
        }

        private sealed class ScatterDataLockableDataStore : Array1DLockableDataStore<double[][], double>
        {
            private readonly double[] _array;

            public ScatterDataLockableDataStore(LockingScatterData value, int index)
                : base(new LockableDataStoreHelper<double[][]>(value.Value))
            {
                // The row is looked up once here, so replacing a row in the wrapper later is not
                // seen by this store.
                _array = Helper.Value[index];
            }

            protected override double[] GetArray()
            {
                return _array;
            }
        }
    }
}
