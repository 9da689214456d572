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
    /// A model for a channel bound gauge.
    /// </summary>
    [ExposeAttachedProperties(typeof(NumericChannelControlModelImplementation<ChannelGaugeModel>), CoreConstants.ConfigurationBasedSoftwareNamespace)]
    public class ChannelGaugeModel : GaugeModel
    {
        /// <summary>
        /// Names both the saved XML element and the factory registration below. The two must stay
        /// equal, or saved gauges will no longer load through this factory.
        /// </summary>
        private const string GaugeName = "ChannelGauge";
        /// <summary>
        /// One helper serves this model for its whole life. Its type must match the one named in
        /// ExposeAttachedProperties on the class.
        /// </summary>
        private readonly NumericChannelControlModelImplementation<ChannelGaugeModel> _channelControlModelImplementation;

        /// <summary>
        /// Create a gauge model.
        /// </summary>
        protected ChannelGaugeModel()
        {
            // The helper is built here so the overrides that read it already find it set,
            // including any that run during Initialize.
            _channelControlModelImplementation = new NumericChannelControlModelImplementation<ChannelGaugeModel>(this);
        }

        /// <summary>
        /// Gets the Xml element name which which represents this model.
        /// </summary>
        public override XName XmlElementName => XName.Get(GaugeName, CoreConstants.ConfigurationBasedSoftwareNamespace);

        /// <summary>
        /// Gets the enumeration of supported <see cref="NationalInstruments.DynamicProperties.ParsableNamespaceVersionCompatibility "/>,
        /// which this model implements. 
        /// </summary>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility =>
            base.ParsableNamespaceVersionCompatibility.Concat(new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero).ToEnumerable());

        /// <summary>
        /// Loading maps an element named GaugeName in the HMI core namespace to this method.
        /// </summary>
        [XmlParserFactoryMethod(GaugeName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static ChannelGaugeModel CreateChannelGaugeModel(IElementCreateInfo info)
        {
            var element = new ChannelGaugeModel();
            // Initialize applies the create info before the new model goes back to the loader.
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
            // A control without a label falls back to the base text.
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
                // Reuses the base searchable service when there is one; otherwise a new default
                // one is made on every query.
                var searchableService = base.QueryService<ISearchable>().FirstOrDefault() ?? new DefaultSearchableService(this);
                // Adds the channel data to whichever service was picked, on every query.
                _channelControlModelImplementation.UpdateISearchable(searchableService);
                return new QueryResult<T>(searchableService as T);
            }
            // Any other service is asked of the helper first, and the base answers only when the
            // helper yields nothing.
            var innerCommand = QueryResult<T>.FromPair(default(T), _channelControlModelImplementation);
            return innerCommand.Any() ? innerCommand : base.QueryService<T>();
        }
    }
}
