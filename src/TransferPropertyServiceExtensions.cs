using NationalInstruments.DynamicProperties;
using NationalInstruments.SourceModel;
using System.Collections.Generic;

namespace NationalInstruments.Hmi.Core
{
    /// <summary>
    /// This class provides extension methods for transferring properties from one 
    /// <see cref="UIModel"/> to another <see cref="UIModel"/>.
    /// </summary>
    public static class TransferPropertyServiceExtensions
    {
        /// <summary>
        /// Transfers the set properties with the names provided in the 
        /// <see cref="List{String}"/> propertiesToReplace from toReplace 
        /// to replacement
        /// </summary>
        /// <param name="transferPropertyService">
        /// The <see cref="ITransferPropertyService"/> that for each service, so that
        /// the replacement model will actually have the services that the toReplace
        /// control has.
        /// </param>
        /// <param name="toReplace">
        /// The <see cref="UIModel"/> that should have its properties transferred, and
        /// then be removed
        /// </param>
        /// <param name="replacement">
        /// The <see cref="UIModel"/> that should have its properties transferred from, 
        /// and added
        /// </param>
        /// <param name="propertiesToReplace">
        /// The <see cref="List{String}"/> of properties to transfer from toReplace to 
        /// replacement.
        /// </param>
        public static void TransferProperties(this ITransferPropertyService transferPropertyService,
            UIModel toReplace, UIModel replacement, List<string> propertiesToReplace)
        {
            // Each name is looked up by name on both models, so the name must exist on each. A
            // property that is not set on the old model is skipped and keeps the replacement's own
            // value.
            foreach (var propertyName in propertiesToReplace)
            {
                PropertySymbol toReplacePropertyIdentifier =
                    toReplace.GetProperty(propertyName);
                PropertyExpression expression = toReplace.GetPropertyExpression(toReplacePropertyIdentifier);
                if (IsSet(toReplace, toReplacePropertyIdentifier, expression))
                {
                    PropertySymbol replacementPropertyIdentifier = replacement.GetProperty(propertyName);
                    if (expression != null)
                    {
                        // A binding expression takes precedence over the immediate value and is
                        // carried over as is.
                        replacement.SetPropertyExpression(replacementPropertyIdentifier, expression);
                    }
                    else
                    {
                        object propertyValue = toReplace.GetPropertyValue(toReplacePropertyIdentifier);
                        // A null value is not transferred, so the replacement keeps its current
                        // value.
                        if (propertyValue != null)
                        {
                            //SetOrReplaceImmediateValue ensures an existing value, such as one set through the constructor, is replaced.
                            replacement.SetOrReplaceImmediateValue(replacementPropertyIdentifier, propertyValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check if the user has explicitly sets the property symbol value either as immediate value or through property 
        /// expression binding
        /// </summary>
        /// <param name="controlModel">The control model whose property is checked</param>
        /// <param name="propertySymbol">Property symbol to be checked</param>
        /// <param name="propertyExpression">Property expression for the property symbol</param>
        /// <returns>True if the property is set either as immediate value or through property expression binding</returns>
        private static bool IsSet(UIModel controlModel, PropertySymbol propertySymbol, PropertyExpression propertyExpression)
        {
            // A bound property counts as set through its serializer, compared against the default.
            // A property with no expression uses the model's own set check.
            if (propertyExpression != null && propertySymbol is SerializablePropertySymbol symbol)
            {
                return symbol.GetSerializer(controlModel).IsSet(symbol, controlModel, propertyExpression, symbol.GetDefaultValue(controlModel));                
            }
            return controlModel.IsSet(propertySymbol);
        }
    }
}
