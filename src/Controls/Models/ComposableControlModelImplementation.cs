using System;
using NationalInstruments.DynamicProperties;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Adds composability functionality to a control model.
    /// </summary>
    /// <typeparam name="TOwner">The type of the owner.</typeparam>
    public class ComposableControlModelImplementation<TOwner>
        where TOwner : NationalInstruments.SourceModel.VisualModel, IComposableControlModel
    {
        /// <summary>
        /// Key for <see cref="BackingCanDelete"/>.
        /// </summary>
        public static readonly PropertySymbol BackingCanDeleteSymbol;

        /// <summary>
        /// Key for <see cref="PartName"/>.
        /// </summary>
        public static readonly PropertySymbol PartNameSymbol;

        /// <summary>
        /// Key for <see cref="SerializeValueProperty"/>.
        /// </summary>
        public static readonly PropertySymbol SerializeValuePropertySymbol;

        /// <summary>
        /// Each closed TOwner type gets its own static constructor, so these symbols are registered
        /// once per owner type, with defaults of true, empty and true.
        /// </summary>
        static ComposableControlModelImplementation()
        {
            // The default passed here must match what GetDefaultValue returns for the same name.
            BackingCanDeleteSymbol = UIModel.ExposePropertySymbol<TOwner>(nameof(BackingCanDelete), true);
            PartNameSymbol = UIModel.ExposePropertySymbol<TOwner>(nameof(PartName), string.Empty);
            SerializeValuePropertySymbol = UIModel.ExposePropertySymbol<TOwner>(nameof(SerializeValueProperty), true);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComposableControlModelImplementation{TOwner}"/> class.
        /// </summary>
        /// <param name="owningModel">The owning model.</param>
        public ComposableControlModelImplementation(TOwner owningModel)
        {
            // Property values are not held here; they are kept on the owning model as immediate
            // values under the static symbols.
            OwningModel = owningModel;
        }

        /// <summary>
        /// Gets a value indicating whether the element has a default label visibility.
        /// </summary>
        public bool DefaultLabelVisibility { get; set; } = true;

        /// <summary>
        /// Gets the owning model.
        /// </summary>
        protected TOwner OwningModel { get; }

        /// <summary>
        /// Gets or sets a value indicating whether ths element can be deleted.
        /// </summary>
        public bool BackingCanDelete
        {
            get
            {
                // If no immediate value is set, the registered default applies.
                return OwningModel.ImmediateValueOrDefault<bool>(BackingCanDeleteSymbol);
            }

            set
            {
                OwningModel.SetOrReplaceImmediateValue(BackingCanDeleteSymbol, value);
            }
        }

        /// <summary>
        /// Gets or sets a name attached to the control and its descendants.
        /// </summary>
        public string PartName
        {
            get
            {
                return OwningModel.ImmediateValueOrDefault<string>(PartNameSymbol);
            }

            set
            {
                OwningModel.SetOrReplaceImmediateValue(PartNameSymbol, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the value of the control is serialized.
        /// </summary>
        public bool SerializeValueProperty
        {
            get
            {
                return OwningModel.ImmediateValueOrDefault<bool>(SerializeValuePropertySymbol);
            }

            set
            {
                OwningModel.SetOrReplaceImmediateValue(SerializeValuePropertySymbol, value);
            }
        }

        /// <summary>
        /// Gets the property type.
        /// </summary>
        /// <param name="identifier">The model identifier.</param>
        /// <param name="propertyType">Returns the type of the property.</param>
        /// <returns>Returns true of the <paramref name="identifier"/> is implemented.</returns>
        public bool GetPropertyType(PropertySymbol identifier, out Type propertyType)
        {
            // Matching is by symbol name, so any symbol from another owner type whose name matches
            // one of these three is also claimed.
            switch (identifier.Name)
            {
                case nameof(BackingCanDelete):
                    propertyType = typeof(bool);
                    return true;
                case nameof(PartName):
                    propertyType = typeof(string);
                    return true;
                case nameof(SerializeValueProperty):
                    propertyType = typeof(bool);
                    return true;
                default:
                    // A false result tells the caller to fall back to its base class.
                    propertyType = null;
                    return false;
            }
        }

        /// <summary>
        /// Gets the default value by model identifier.  
        /// </summary>
        /// <param name="identifier">The model identifier.</param>
        /// <param name="defaultValue">Returns the default value of the <paramref name="identifier"/>.</param>
        /// <returns>Returns true of the <paramref name="identifier"/> is implemented.</returns>
        public bool GetDefaultValue(PropertySymbol identifier, out object defaultValue)
        {
            switch (identifier.Name)
            {
                case nameof(BackingCanDelete):
                    // These defaults must stay in step with the values given in the static
                    // constructor.
                    defaultValue = true;
                    return true;
                case nameof(PartName):
                    defaultValue = string.Empty;
                    return true;
                case nameof(SerializeValueProperty):
                    defaultValue = true;
                    return true;
                default:
                    defaultValue = null;
                    return false;
            }
        }
    }
}
