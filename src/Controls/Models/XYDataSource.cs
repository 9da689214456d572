/*
 * Pairs X and Y scatter data as one sample with two double dimensions that can be decomposed but
 * not composed. Decompose keeps one buffer from each scatter data, disposes the others, and trims
 * both kept buffers to the shorter length.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NationalInstruments.Restricted;
using NationalInstruments.DataValues;
using NationalInstruments.DataInfrastructure;
using NationalInstruments.DataInfrastructure.Descriptors;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
	[DataTypeDescriptor(typeof(XYDataSource))]
	internal struct XYDataSource
		: IOpMultiSample<XYDataSource>
	{
		private static readonly ReadOnlyCollection<Type> _dimensionDataTypes =
			new List<Type>
			{
				typeof(double),
				typeof(double)
			}.ToReadOnlyCollection();

		private static readonly LockingScatterDataDescriptor _lockingScatterDataDescriptor = new LockingScatterDataDescriptor();

		public XYDataSource(LockingScatterData xData,LockingScatterData yData)
		{
			Data = new[] {xData, yData};
		}

		public LockingScatterData[] Data { get; }

		/// <summary>
		/// Hashing and equality both use the Data array's reference, so two sources built
		/// separately from the same scatter data are unequal.
		/// </summary>
		public override int GetHashCode() => Data?.GetHashCode() ?? 0;

		public override bool Equals(object obj) => (obj is XYDataSource && Data == ((XYDataSource) obj).Data);
		
		#region IDescriptor Members

		public XYDataSource GetDefaultValue()
		{
			return default(XYDataSource);
		}

		#endregion

		#region IOpMultiSample Members

		public ReadOnlyCollection<Type> GetDimensionDataTypes(
			XYDataSource value,
			Trait decomposeOption)
		{
			return _dimensionDataTypes;
		}

		public IList<IBuffer> Decompose(XYDataSource value, Trait decomposeOption)
		{
			// Special case for when this is an empty default.
			if (value.Data == null)
			{
				return new IBuffer[]
				{
					BufferPool.GetEmptyBuffer<double>(),
					BufferPool.GetEmptyBuffer<double>()
				};
			}

			// Each scatter data decomposes into several buffers; only index 1 is returned, so
			// every other buffer is disposed here.
			var result = Array.ConvertAll(value.Data, data =>
			{
				// Decompose the lock scatter data
				var yDataDecomposed = _lockingScatterDataDescriptor.Decompose(data, decomposeOption);
				// Dispose the X data buffer
				yDataDecomposed.Where((b, i) => i != 1).DisposeAll();
				return yDataDecomposed[1];
			});

			// Make all the buffers the same size.
			var minSize = result.Select(b => b.Size).Min();
			for (var i = 0; i < result.Length; i++)
			{
				using (var temp = result[i])
				{
					result[i] = temp.Slice(0, minSize);
				}
			}

			return result;
		}

		public XYDataSource Compose(
			IList<IBuffer> dimensionValues,
			Trait composeOption)
		{
			// Building a source from buffers is not supported.
			throw new NotSupportedException();
		}

		#endregion
	}
}
