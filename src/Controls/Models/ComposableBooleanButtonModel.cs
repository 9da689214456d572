using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.Persistence;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using NationalInstruments.Controls.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Attached properties come from the shared composable implementation and are parsed under the
    /// core namespace.
    /// </summary>
    [ExposeAttachedProperties(typeof(ComposableControlModelImplementation<ComposableBooleanButtonModel>),
        CoreConstants.ConfigurationBasedSoftwareNamespace)]
    public class ComposableBooleanButtonModel : BooleanButtonModel, IComposableControlModel, IControlLabelVisibility
    {
        private const string ComposableButtonName = "ComposableButton";

        /// <summary>
        /// Symbol to serialize/deserialize ToolTipContent for ComposableBooleanButtonModel
        /// </summary>
        public const string ToolTipContentName = "ToolTipContent";
        /// <summary>
        /// Not persisted; the tooltip is assigned again each time the toolbar sets up its buttons
        /// after parsing.
        /// </summary>
        public static readonly PropertySymbol ToolTipContentSymbol = ExposeNonPersistedPropertySymbol<ComposableBooleanButtonModel>(ToolTipContentName, string.Empty);

        private readonly ComposableControlModelImplementation<ComposableBooleanButtonModel> _composableControlModelImplementation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComposableBooleanButtonModel" /> class.
        /// </summary>
        protected ComposableBooleanButtonModel()
        {
            // Composable state such as PartName, BackingCanDelete and SerializeValueProperty lives
            // in this helper, and the property and default lookups below go to it first.
            _composableControlModelImplementation = new ComposableControlModelImplementation<ComposableBooleanButtonModel>(this);
        }

        /// <inheritdoc/>
        public override bool CanDelete
        {
            get
            {
                // Whether the button can be deleted follows the backing flag instead of the base
                // rule.
                return BackingCanDelete;
            }
        }

        /// <inheritdoc/>
        public override Directionality Directionality
        {
            get
            {
                // The button is neither a control nor an indicator, because its value belongs to
                // the parent container.
                return Directionality.None;
            }
        }

        /// <summary>
        /// Gets the ToolTipContent of the button
        /// </summary>
        public string ToolTipContent
        {
            get { return ImmediateValueOrDefault<string>(ToolTipContentSymbol); }
            set { SetOrReplaceImmediateValue(ToolTipContentSymbol, value); }
        }

        /// <inheritdoc/>
        public override XName XmlElementName
        {
            get
            {
                return XName.Get(ComposableButtonName, CoreConstants.ConfigurationBasedSoftwareNamespace);
            }
        }

        /// <inheritdoc/>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
        {
            get
            {
                // Adds the core namespace at VersionZero so files that use this element are
                // accepted by the parser.
                return base.ParsableNamespaceVersionCompatibility.Concat(EnumerableHelper.ToEnumerable(new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace,
                    NamespaceSchema.VersionZero)));
            }
        }

        /// <summary>
        /// Deserialization factory method.  An IElementCreateInfo is passed containing the settings to use to create the 
        /// new element
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [XmlParserFactoryMethod(ComposableButtonName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static ComposableBooleanButtonModel Create(IElementCreateInfo info)
        {
            ComposableBooleanButtonModel model = new ComposableBooleanButtonModel();
            model.Initialize(info);
            return model;
        }

        /// <summary>
        /// Backing value for CanDelete
        /// </summary>
        public bool BackingCanDelete
        {
            get { return _composableControlModelImplementation.BackingCanDelete; }
            set { _composableControlModelImplementation.BackingCanDelete = value; }
        }

        /// <summary>
        /// The name assigned to this part by its parent composable container.  If this element isn't part of
        /// a ComposableContainerModel, this will be null.  Note that this member does not drive visibility-- that 
        /// must be driven in the LabVIEW code.
        /// </summary>
        public string PartName
        {
            get { return _composableControlModelImplementation.PartName; }
            set { _composableControlModelImplementation.PartName = value; }
        }

        /// <summary>
        /// Controls whether this control writes its property to persistence.  Since this is a composable control,
        /// it is assumed that the parent composable container will write this value.  If set to true, this
        /// control will serialize Value itself.
        /// </summary>
        public virtual bool SerializeValueProperty
        {
            get { return _composableControlModelImplementation.SerializeValueProperty; }
            set
            {
                // Only false is accepted, because the parent container persists Value. Setting
                // true throws and leaves the setting unchanged.
                if (value == true)
                {
                    throw new InvalidOperationException("Composable Button Value cannot be serialized");
                }
                _composableControlModelImplementation.SerializeValueProperty = value;
            }
        }

        /// <inheritdoc/>
        public override Type GetPropertyType(PropertySymbol identifier)
        {
            Type type;
            // The composable helper answers first; the tooltip symbol and then the base class
            // handle everything else.
            if (_composableControlModelImplementation.GetPropertyType(identifier, out type))
            {
                return type;
            }
            string symbolName = identifier.Name;
            if (symbolName == ToolTipContentName)
            {
                return typeof(string);
            }

            return base.GetPropertyType(identifier);
        }

        /// <inheritdoc/>
        public override object DefaultValue(PropertySymbol identifier)
        {
            object value;
            // The parent container persists Value, so by default the button does not serialize it
            // itself; the setter accepts only false.
            if (identifier.Name == ComposableControlModelPropertyNames.SerializeValuePropertyName)
            {
                return false;
            }
            if (_composableControlModelImplementation.GetDefaultValue(identifier, out value))
            {
                return value;
            }

            return base.DefaultValue(identifier);
        }

        /// <summary>
        /// Property for Label Visibility
        /// </summary>
        public bool DefaultLabelVisibility
        {
            get
            {
                return _composableControlModelImplementation.DefaultLabelVisibility;
            }
            set
            {
                _composableControlModelImplementation.DefaultLabelVisibility = value;
            }
        }
    }
}
