using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using System;
using System.Xml.Linq;
using Dynamic = NationalInstruments.DynamicProperties;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// This is the action button model which derives from the <see cref="NationalInstruments.Hmi.Core.Controls.Models.ActionBooleanBaseButtonModel" />.
    /// Contains all the properties of Boolean Button and also those for the action button.
    /// </summary>
    [ExposeAttachedProperties(typeof(ActionControlModelImplementation<ActionBooleanButtonModel>), BasicModelsConstants.AliasModelNamespaceString)]
    public class ActionBooleanButtonModel : ActionBooleanBaseButtonModel
    {
        /// <summary>
        /// This name must match the XmlParserFactoryMethod attribute below so saved elements parse
        /// back into this model.
        /// </summary>
        private const string ActionButtonName = "ActionButton";

        private readonly ActionControlModelImplementation<ActionBooleanButtonModel> _actionControlModelImplementation;

        /// <summary>
        /// Protected constructor for ActionButtonModel, to create and set the defaults for the ActionControlModelImplementation
        /// </summary>
        protected ActionBooleanButtonModel()
        {
            // Can't take a dependency on IActionControlImplementation because instances of this model
            // are created through reflection for the palette.
            _actionControlModelImplementation = new ActionControlModelImplementation<ActionBooleanButtonModel>(this);
        }

        /// <inheritdoc/>
        public override XName XmlElementName
        {
            get
            {
                return XName.Get(ActionButtonName, BasicModelsConstants.AliasModelNamespace.NamespaceName);
            }
        }

        /// <summary>
        /// Creator method for <see cref="ActionBooleanButtonModel"/> from a XML element.
        /// </summary>
        [XmlParserFactoryMethod(ActionButtonName, BasicModelsConstants.AliasModelNamespaceString)]
        public static ActionBooleanButtonModel CreateActionBooleanButtonModel(IElementCreateInfo info)
        {
            // The constructor is protected, so this factory is the entry point for creating the
            // model from XML; Initialize must follow construction so the implementation exists
            // before properties are read.
            var result = new ActionBooleanButtonModel();
            result.Initialize(info);

            return result;
        }

        /// <inheritdoc/>
        public override IActionControlModelImplementation<ActionBooleanBaseButtonModel> ActionControlModelImplementation
        {
            get
            {
                // The same instance is returned on every call, so values set through the base
                // properties persist on this model.
                return _actionControlModelImplementation;
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Mirrors the base override so label text is shown when a panel label exists.
            var panelLabel = IPanelControlModelExtensions.ToPanelControl(this).Label;
            if (panelLabel != null)
            {
                return panelLabel.Text;
            }

            return base.ToString();
        }

        /// <inheritdoc/>
        public override object DefaultValue(Dynamic.PropertySymbol identifier)
        {
            object output;
            // The private field is consulted directly; it is the same object the overridden
            // property returns.
            if (_actionControlModelImplementation.GetDefaultValue(identifier, out output))
            {
                return output;
            }

            return base.DefaultValue(identifier);
        }

        /// <inheritdoc/>
        public override Type GetPropertyType(Dynamic.PropertySymbol identifier)
        {
            Type output;
            if (_actionControlModelImplementation.GetPropertyType(identifier, out output))
            {
                return output;
            }

            return base.GetPropertyType(identifier);
        }

        /// <inheritdoc/>
        public override Directionality Directionality 
        { 
            // Redeclared here with an empty setter so derived action buttons also keep no
            // direction.
            get
            {
                return Directionality.None;
            }

            set
            {
            }
        }
    }
}
