using NationalInstruments.DynamicProperties;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using System;
using System.Collections.Generic;

namespace NationalInstruments.Hmi.Core.Commands
{
	/// <summary>
	/// A data model creator for <see cref="MinMaxPropertySymbolDataModel"/>
	/// </summary>
	public class MinMaxPropertySymbolModelCreator : PropertySymbolDataModelCreator
	{
		/// <summary>
		/// Constructs a <see cref="MinMaxPropertySymbolDataModel"/>
		/// </summary>
		/// <param name="models"></param>
		/// <param name="property"></param>
		/// <param name="propertyType"></param>
		/// <param name="startTransaction"></param>
		/// <returns></returns>
		protected override PropertySymbolDataModel ConstructDataModel(IEnumerable<Element> models, PropertySymbol property, Type propertyType, bool startTransaction)
		{
			// The property type and transaction flag are not passed on; only the elements and the
			// property reach the data model.
			return new MinMaxPropertySymbolDataModel(models, property);
		}
	}
}
