using System;
using System.Linq;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
	public class ArrayViewerChannelControlModelImplementation : ChannelControlModelImplementation<ChannelArrayViewerModel>
	{
		#region Constructor

		/// <summary>
		/// Constructs an instance of <see cref="ArrayViewerChannelControlModelImplementation"/>
		/// </summary>
		/// <param name="owningModel"></param>
		public ArrayViewerChannelControlModelImplementation(ChannelArrayViewerModel owningModel)
			: base(owningModel)
		{
		}

		#endregion

		#region IChannelControlModelImplementation overrides
		/// <summary>
		/// "Representation type" of the channel. This must not be null.
		/// </summary>
		public override NIType ChannelRepresentationType => OwningModel.RepresentationType;

		/// <summary>
		/// Whenever the channel is changed, the <see cref="ChannelRepresentationType"/> should be updated to reflect
		/// the representation type of the new channel.
		/// </summary>
		public override string Channel
		{
			set
			{
				base.Channel = value;

				// Update array control with the new channel representation type.
				var systemReflector = OwningModel.Host.ActiveSystemReflector();
				// The representation type is only replaced when the channel's type is an array.
				// For a scalar channel the previous array type is kept.
				var niType = systemReflector.GetDataType(value);
				if (niType.IsArray())
				{
					OwningModel.RepresentationType = niType;
				}

				//Update the element unit annotation with the units of the new channel
				var arrayElementModel = OwningModel.ArrayElement as PanelCommon.SourceModel.INumericModel;
				// The units are copied only when the element is numeric and able to show an
				// annotation. Any other element is left unchanged.
				if (arrayElementModel is PanelCommon.SourceModel.INumericModel numericModel && numericModel.CanShowUnitAnnotation)
				{
					numericModel.UnitAnnotation = systemReflector.GetUnits(value);
				}
			}
		}

		/// <summary>
		/// Creates a tag from the provided value.  Subclasses may override this method to provide their own 
		/// ITag implementation.
		/// </summary>
		/// <param name="newChannelValue"></param>
		/// <returns></returns>
		protected override ITagValue CreateTag(object newChannelValue)
		{
			// These four array shapes get typed tags. Any other value falls through to the base
			// implementation.
			switch (newChannelValue)
			{
				case double[] dable:
					return TagFactory.CreateTag(dable);
				case double[,] ddable:
					return TagFactory.CreateTag(ddable);
				case long[] lable:
					return TagFactory.CreateTag(lable);
				case long[,] llable:
					return TagFactory.CreateTag(llable);
			}

			return base.CreateTag(newChannelValue);
		}

		/// <summary>
		/// Returns the initial default value.
		/// </summary>
		public override object DefaultChannelValue
		{
			get
			{
				var arrayType = OwningModel.ArrayType;
				if (!arrayType.IsArray())
				{
					Log.ReportErrorInternal(0, "The array control is expected to have an array type.");
					// When the type is not an array, the error is logged and an empty double array
					// is returned instead of throwing.
					return new double[0];
				}

				var dimensions = GetDefaultChannelDimensions(arrayType);
				// For example, a fixed 2x3 double array gives a double[2,3]. A variable-size
				// rank-2 array gives a double[0,0].
				return Array.CreateInstance(arrayType.GetElementType().NITypeToRuntimeType(), dimensions);
			}
			set
			{
				throw new NotSupportedException("The default channel value of the array control cannot be changed.");
			}
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Gets the dimensions that the array channel should have when it is initially created.
		/// </summary>
		/// <param name="arrayType">The desired array type.</param>
		private static long[] GetDefaultChannelDimensions(NIType arrayType)
		{
			if (arrayType.IsFixedSizeArray())
			{
				// Only a fixed-size array has known sizes per dimension.
				return arrayType.GetRankSizes().Cast<long>().ToArray();
			}

			// For a variable size, each dimension is zero, giving an empty array of the right
			// rank.
			return (long[])Array.CreateInstance(typeof(long), arrayType.GetRank());
		}

		#endregion
	}
}
