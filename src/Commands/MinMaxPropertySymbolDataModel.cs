using System;
using NationalInstruments.Controls.SourceModel;
using System.Linq;
using NationalInstruments.DataInfrastructure.Descriptors;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Commands
{
	/// <summary>
	/// A property symbol model for the HMI numerics that checks for validation
	/// </summary>
	public class MinMaxPropertySymbolDataModel : UIModelPropertySymbolDataModel
	{
        /// <summary>
        /// One shared creator serves every caller of GetCreator.
        /// </summary>
        private static readonly MinMaxPropertySymbolModelCreator _creator = new MinMaxPropertySymbolModelCreator();
		/// <summary>
		/// Generic comparer factory: Make closes Compare over the runtime type of the value being
		/// set, so each numeric type is compared with its own descriptor.
		/// </summary>
		private static readonly IGenericMaker<Func<object, object, int>> _compare = GenericMemberUtility.CreateMethodMaker<object, object, int>(() => Compare<object>(null, null));

		/// <summary>
		/// Gets the data model creator for a <see cref="MinMaxPropertySymbolDataModel"/>
		/// </summary>
		/// <returns></returns>
		public static PropertySymbolDataModelCreator GetCreator()
		{
			return _creator;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MinMaxPropertySymbolDataModel"/> class
		/// </summary>
		/// <param name="models"></param>
		/// <param name="property"></param>
		public MinMaxPropertySymbolDataModel(System.Collections.Generic.IEnumerable<Element> models, PropertySymbol property) : base(models, property)
		{
		}

		/// <summary>
		/// Checks whether the property indicated by this model can be set on the model
		/// </summary>
		/// <param name="value">The value to set the property to</param>		
		protected override bool CanSetValueOnElements(object value)
        {
            // Every selected element must accept the value; one refusal blocks the whole set, and
            // an empty selection allows it.
            return Models.All(model => CanSetValueOnElement(model, value)); //don't guarantee that all models are the same
        }

        private static int Compare<TValue>(TValue left, TValue right)
        {
            // Assumes the descriptor for TValue supports IOpComparison; if not, the cast yields
            // null and the call throws.
            return (DataTypeDescriptors.GetDescriptorInstance<TValue>() as IOpComparison<TValue>).Compare(left, right);
        }

        private bool CanSetValueOnElement(Element model, object value)
        {
            NumericControlModel numeric;
            if ((numeric = model as NumericControlModel) != null)
            {
				// The comparer is chosen from the new value's type, so the value must not be null
				// and the stored Minimum or Maximum should be of that same type.
				var compare = _compare.Make(value.GetType());
				// Strictly less: setting Minimum equal to Maximum is refused, e.g. with Maximum 10
				// the value 9.9 passes and 10 does not.
				if (Identifier == NumericControlModel.MinimumSymbol && compare(value, numeric.Maximum) < 0)
				{
					// we can always decrease Minimum if it's still smaller than Maximum
					return true;
				}
				// Strictly greater, and it applies to both maximum symbols, but it is always
				// checked against the numeric's Minimum.
				if ((Identifier == NumericControlModel.MaximumSymbol || Identifier == VehicleNumericControlModel.MaximumValueSymbol) && compare(value, numeric.Minimum) > 0)
				{
					// we can always increase Maximum if it's still larger than Minimum
					return true;
				}
			}
		
			// Any other property, and any element that is not a numeric control, is refused.
			return false;
        }
	}
}
