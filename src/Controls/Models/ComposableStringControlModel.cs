using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Defines a label that is composable.
    /// </summary>
    [ExposeAttachedProperties(typeof(ComposableControlModelImplementation<ComposableStringControlModel>), ComposableStringControlModel.HmiNamespace, new string[] { })]
    public class ComposableStringControlModel :
        StringControlModel,
        IComposableControlModel,
        IControlLabelVisibility
    {
        // This namespace ties together the element name, the parser factory and the compatibility
        // entry.
        private const string HmiNamespace = "http://www.ni.com/ConfigurationBasedSoftware.Core";
        private const string ComposableStringControlName = "ComposableStringControl";
        private readonly ComposableControlModelImplementation<ComposableStringControlModel> _composableControlModelImplementation;
        // This field holds the text only while SerializeValueProperty is false; it starts empty.
        private string _text = string.Empty;

        /// <summary>
        /// The constructor for the <see cref="ComposableStringControlModel"/> class.
        /// </summary>
        protected ComposableStringControlModel()
        {
            // The composable properties are kept on this model through the helper, which also
            // answers the type and default lookups below.
            _composableControlModelImplementation = new ComposableControlModelImplementation<ComposableStringControlModel>(this);
        }

        /// <inheritdoc/>
        public override bool CanDelete => BackingCanDelete;

        /// <inheritdoc/>
        public override XName XmlElementName => XName.Get(ComposableStringControlName, HmiNamespace);

        /// <inheritdoc/>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility => base.ParsableNamespaceVersionCompatibility
            .Concat(new ParsableNamespaceVersionCompatibility(HmiNamespace, NamespaceSchema.VersionZero)
                .ToEnumerable());

        /// <summary>
        /// Factory method for parsing and creating a <see cref="ComposableStringControlModel"/>.
        /// </summary>
        /// <param name="info">The create info.</param>
        [XmlParserFactoryMethod(ComposableStringControlName, HmiNamespace)]
        public static ComposableStringControlModel Create(IElementCreateInfo info)
        {
            var newElement = new ComposableStringControlModel();
            newElement.Initialize(info);
            return newElement;
        }

        /// <summary>
        /// Gets or sets a value indicating whether ths element can be deleted.
        /// </summary>
        public bool BackingCanDelete
        {
            get => _composableControlModelImplementation.BackingCanDelete;
            set => _composableControlModelImplementation.BackingCanDelete = value;
        }

        /// <summary>
        /// Gets or sets a name attached to a control that all controls with the name as define.
        /// </summary>
        public string PartName
        {
            get => _composableControlModelImplementation.PartName;
            set => _composableControlModelImplementation.PartName = value;
        }

        /// <inheritdoc />
        public override System.Type GetPropertyType(PropertySymbol identifier)
        {
            // Names the helper knows are typed by it; all others go to the string control base.
            return _composableControlModelImplementation.GetPropertyType(identifier, out var propertyType) ? propertyType : base.GetPropertyType(identifier);
        }

        /// <inheritdoc />
        public override object DefaultValue(PropertySymbol identifier)
        {
            // This label defaults to read-only, unlike a plain string control.
            if (identifier == IsReadOnlySymbol)
            {
                return true;
            }

            return _composableControlModelImplementation.GetDefaultValue(identifier, out var defaultValue) ? defaultValue : base.DefaultValue(identifier);
        }

        /// <summary>
        /// Gets a value indicating whether the element has a default label visibility.
        /// </summary>
        public bool DefaultLabelVisibility
        {
            get => _composableControlModelImplementation.DefaultLabelVisibility;
            set => _composableControlModelImplementation.DefaultLabelVisibility = value;
        }

        /// <summary>
        /// Gets or sets the text value.
        /// </summary>
        public string TextValue
        {
            get
            {
                // When serialization is on, Text is used; when it is off, the field is used, so
                // switching the flag hides whichever value was set before.
                return SerializeValueProperty ? Text : _text;
            }

            set
            {
                if (SerializeValueProperty)
                {
                    // Only this branch raises TextChanged; in this branch the change goes through
                    // Text instead.
                    Text = value;
                }
                else
                {
                    _text = value;
                    // The event names Text even though the value went into the field.
                    OnTextChanged(nameof(Text));
                }
            }
        }

        /// <summary>
        /// Event which is fired when <see cref="TextValue"/> changes.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.PropertyChangedEventArgs> TextChanged;

        /// <summary>
        /// Check if <see cref="TextChanged"/> has handlers and runs it if so.    
        /// </summary>
        /// <param name="prop">The property that changed.</param>
        protected virtual void OnTextChanged(string prop)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call does not cause a null call.
            var textChanged = TextChanged;
            if (textChanged != null)
            {
                var eventArgs = new System.ComponentModel.PropertyChangedEventArgs(prop);

                textChanged(this, eventArgs);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the value of the control is serialized.
        /// </summary>
        public bool SerializeValueProperty
        {
            get => _composableControlModelImplementation.SerializeValueProperty;
            set => _composableControlModelImplementation.SerializeValueProperty = value;
        }
    }
}
