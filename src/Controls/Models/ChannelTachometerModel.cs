/*
 * A tachometer control model that adds channel binding by handing that work to a
 * NumericChannelControlModelImplementation created in the constructor. Parsing goes through the
 * factory method, which builds the model and then initializes it from the create info. The element
 * is saved under the ChannelTachometer name in the HMI namespace. Property type and default
 * lookups, deletion and most service queries ask the channel implementation first, and fall back
 * to the base tachometer when it does not handle the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// The model for a channel bound tachometer control.
    /// </summary>
    [ExposeAttachedProperties(typeof(NumericChannelControlModelImplementation<ChannelTachometerModel>), ChannelTachometerModel.HmiNamespace, new string[] { })]
    public class ChannelTachometerModel :
        TachometerModel,
        ICommonConfigurationPaneControl
    {
        // The element name, the factory attribute and the compatibility entry all read this
        // constant, so they stay in step.
        private const string HmiNamespace = "http://www.ni.com/ConfigurationBasedSoftware.Core";
        private const string TachometerName = "ChannelTachometer";
        private readonly NumericChannelControlModelImplementation<ChannelTachometerModel> _channelControlModelImplementation;

        /// <summary>
        /// The constructor for the <see cref="ChannelTachometerModel"/> class.
        /// </summary>
        protected ChannelTachometerModel()
        {
            // The implementation gets this model as its owner; building it in the constructor
            // means it already exists when the factory calls Initialize.
            _channelControlModelImplementation = new NumericChannelControlModelImplementation<ChannelTachometerModel>(this);
        }

        /// <inheritdoc/>
        public override XName XmlElementName => XName.Get(TachometerName, HmiNamespace);

        /// <inheritdoc/>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility => base.ParsableNamespaceVersionCompatibility
            .Concat(new ParsableNamespaceVersionCompatibility(HmiNamespace, NamespaceSchema.VersionZero)
                .ToEnumerable());

        /// <summary>
        /// Factory method for parsing and creating a <see cref="ChannelTachometerModel"/>.
        /// </summary>
        [XmlParserFactoryMethod(TachometerName, HmiNamespace)]
        public static ChannelTachometerModel CreateChannelTachometerModel(IElementCreateInfo info)
        {
            var newElement = new ChannelTachometerModel();
            // Initialize runs after construction, so the channel implementation can already answer
            // property and default queries during loading.
            newElement.Initialize(info);
            return newElement;
        }

        /// <inheritdoc />
        protected override void OnDeleting()
        {
            // Deletion is handed to the channel implementation.
            _channelControlModelImplementation.OnDeleting();
        }

        /// <inheritdoc/>
        public override Type GetPropertyType(PropertySymbol identifier)
        {
            Type propertyType;
            // Try-pattern: the implementation returns true only for symbols it owns, such as its
            // channel properties, and every other symbol goes to the base tachometer.
            return _channelControlModelImplementation.GetPropertyType(identifier, out propertyType)
                ? propertyType
                : base.GetPropertyType(identifier);
        }

        /// <inheritdoc />
        public override object DefaultValue(PropertySymbol identifier)
        {
            object defaultValue;
            return _channelControlModelImplementation.GetDefaultValue(identifier, out defaultValue) ? defaultValue : base.DefaultValue(identifier);
        }

        /// <summary>
        /// Gets the string representation of this element.
        /// </summary>
        /// <returns>The label associate to the tachometer.</returns>
        public override string ToString()
        {
            // The control label's text names the element; with no label the base text is used.
            var label = this.ToPanelControl().Label;
            return label != null ? label.Text : base.ToString();
        }

        /// <inheritdoc/>
        public override QueryResult<T> QueryService<T>()
        {
            if (typeof(T) == typeof(ISearchable))
            {
                // When the base offers no searchable service, a DefaultSearchableService is made
                // so the channel implementation still has one to update.
                var searchable = base.QueryService<ISearchable>().FirstOrDefault() ?? new DefaultSearchableService(this);
                _channelControlModelImplementation.UpdateISearchable(searchable);
                return new QueryResult<T>(searchable as T);
            }

            // If the channel implementation yields nothing for T, the base tachometer answers the
            // query instead.
            var result = QueryResult<T>.FromPair(null, _channelControlModelImplementation);
            return result.Any() ? result : base.QueryService<T>();
        }

        /// <summary>
        /// Gets or sets the directionality of the model.
        /// </summary>
        public Directionality Directionality { get; set; }

        /// <summary>
        /// Gets a value indicating whether this model has editable text content in the label.
        /// </summary>
        public bool HasTextContent => true;
    }
}
