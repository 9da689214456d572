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
    /// A model for a channel bound odometer.
    /// </summary>
    [ExposeAttachedProperties(typeof(NumericChannelControlModelImplementation<ChannelOdometerModel>), CoreConstants.ConfigurationBasedSoftwareNamespace)]
    public class ChannelOdometerModel : OdometerModel, ICommonConfigurationPaneControl
    {
        /// <summary>
        /// Used for both the XML element name and the factory attribute. They must match, or saved
        /// odometers will no longer load through this factory.
        /// </summary>
        private const string OdometerName = "ChannelOdometer";
        /// <summary>
        /// One helper serves this model for its whole life. Its type must match the one named in
        /// ExposeAttachedProperties on the class.
        /// </summary>
        private readonly NumericChannelControlModelImplementation<ChannelOdometerModel> _channelControlModelImplementation;

        /// <summary>
        /// Create a odometer model.
        /// </summary>
        protected ChannelOdometerModel()
        {
            // Created in the constructor so the overrides that read it find it set, including any
            // that run during Initialize.
            _channelControlModelImplementation = new NumericChannelControlModelImplementation<ChannelOdometerModel>(this);
        }

        /// <summary>
        /// Gets the Xml element name which which represents this model.
        /// </summary>
        public override XName XmlElementName => XName.Get(OdometerName, CoreConstants.ConfigurationBasedSoftwareNamespace);

        /// <summary>
        /// Gets the enumeration of supported <see cref="NationalInstruments.DynamicProperties.ParsableNamespaceVersionCompatibility "/>,
        /// which this model implements. 
        /// </summary>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility =>
            base.ParsableNamespaceVersionCompatibility.Concat(new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero).ToEnumerable());

        /// <summary>
        /// Loading maps an element named OdometerName in the HMI core namespace to this method.
        /// </summary>
        [XmlParserFactoryMethod(OdometerName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static ChannelOdometerModel CreateChannelOdometerModel(IElementCreateInfo info)
        {
            var element = new ChannelOdometerModel();
            // The create info is applied before the odometer is returned to the loader.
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
            // An odometer without a label falls back to the base text.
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
                // Uses the base searchable service if one exists; otherwise a new default service
                // is made on every query.
                var searchableService = base.QueryService<ISearchable>().FirstOrDefault() ?? new DefaultSearchableService(this);
                // Channel search data is added to the chosen service on every query.
                _channelControlModelImplementation.UpdateISearchable(searchableService);
                return new QueryResult<T>(searchableService as T);
            }
            // Other services come from the helper first, and the base answers only when the helper
            // yields nothing.
            var innerCommand = QueryResult<T>.FromPair(default(T), _channelControlModelImplementation);
            return innerCommand.Any() ? innerCommand : base.QueryService<T>();
        }

        /// <summary>
        /// Gets a flag indicating whether this control requires a common content-changer.
        /// </summary>
        public bool HasTextContent => false;
    }
}
