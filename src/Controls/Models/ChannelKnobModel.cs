using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using NationalInstruments.Core;
using NationalInstruments.DynamicProperties;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.Hmi.Core.Screen;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// A model for a channel bound knob.
    /// </summary>
    [ExposeAttachedProperties(typeof(NumericChannelControlModelImplementation<ChannelKnobModel>), CoreConstants.ConfigurationBasedSoftwareNamespace)]
    public class ChannelKnobModel : KnobModel, ICommonConfigurationPaneControl
    {
        /// <summary>
        /// Shared by the element name and the factory attribute below. Renaming it in one place
        /// breaks loading of saved knobs.
        /// </summary>
        private const string ChannelKnobName = "ChannelKnob";
        /// <summary>
        /// One helper serves this model for its whole life. Its type must match the one named in
        /// ExposeAttachedProperties on the class.
        /// </summary>
        private readonly NumericChannelControlModelImplementation<ChannelKnobModel> _channelControlModelImplementation;

        /// <summary>
        /// Create a knob model.
        /// </summary>
        protected ChannelKnobModel()
        {
            // The helper is set in the constructor so that overrides which read it never meet an
            // unset field, even during Initialize.
            _channelControlModelImplementation = new NumericChannelControlModelImplementation<ChannelKnobModel>(this);
        }

        /// <summary>
        /// Gets the Xml element name which which represents this model.
        /// </summary>
        public override XName XmlElementName => XName.Get(ChannelKnobName, CoreConstants.ConfigurationBasedSoftwareNamespace);

        /// <summary>
        /// Gets the enumeration of supported <see cref="NationalInstruments.DynamicProperties.ParsableNamespaceVersionCompatibility "/>,
        /// which this model implements. 
        /// </summary>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility =>
            base.ParsableNamespaceVersionCompatibility.Concat(new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero).ToEnumerable());

        /// <summary>
        /// Loading maps an element named ChannelKnobName in the HMI core namespace to this method.
        /// </summary>
        [XmlParserFactoryMethod(ChannelKnobName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static ChannelKnobModel CreateChannelKnobModel(IElementCreateInfo info)
        {
            var element = new ChannelKnobModel();
            // The create info is applied before the knob is returned to the loader.
            element.Initialize(info);
            return element;
        }

        /// <summary>
        /// Called once per instance, just before the model is deleted.
        /// </summary>
        protected override void OnDeleting() => _channelControlModelImplementation.OnDeleting();

        /// <summary>
        /// Returns the data type of the property whose id is <paramref name="identifier"/>
        /// </summary>
        /// <param name="identifier">property id used to get data type.</param>
        /// <returns>Returns the data type.</returns>
        public override Type GetPropertyType(PropertySymbol identifier) => 
            _channelControlModelImplementation.GetPropertyType(identifier, out var result) ? result : base.GetPropertyType(identifier);

        /// <summary>
        /// Returns the default value for a property.
        /// </summary>
        /// <param name="identifier">property id</param>
        /// <returns>default value</returns>
        public override object DefaultValue(PropertySymbol identifier) => 
            _channelControlModelImplementation.GetDefaultValue(identifier, out var result) ? result : base.DefaultValue(identifier);

        /// <summary>
        /// Returns the string that represents this model.
        /// </summary>
        /// <returns>The string that represents this model.</returns>
        public override string ToString()
        {
            var label = this.ToPanelControl().Label;
            // Without a label, the base text is used instead.
            if (label != null)
            {
                return label.Text;
            }
            return base.ToString();
        }

        public override QueryResult<T> QueryService<T>()
        {
            if (typeof(T) == typeof(ISearchable))
            {
                // Prefers the searchable service the base already offers, and only makes a default
                // one when there is none.
                var searchableService = base.QueryService<ISearchable>().FirstOrDefault() ?? new DefaultSearchableService(this);
                // Channel search data is added each time the service is asked for, not once.
                _channelControlModelImplementation.UpdateISearchable(searchableService);
                // T is ISearchable in this branch, so the cast keeps the service.
                return new QueryResult<T>(searchableService as T);
            }
            // The helper gets first claim on every other service, and the base is consulted only
            // when it offers nothing.
            var innerCommand = QueryResult<T>.FromPair(default(T), _channelControlModelImplementation);
            return innerCommand.Any() ? innerCommand : base.QueryService<T>();
        }

        /// <summary>
        /// Gets a flag indicating whether this control requires a common content-changer.
        /// </summary>
        public virtual bool HasTextContent => true;
    }
}
