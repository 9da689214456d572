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
    /// A model for a channel bound <see cref="LVLinearProgressBarModel"/>.
    /// </summary>
    [ExposeAttachedProperties(typeof(ProgressBarChannelControlModelImplementation<ChannelLinearProgressBarModel>), CoreConstants.ConfigurationBasedSoftwareNamespace)]
    public class ChannelLinearProgressBarModel : LVLinearProgressBarModel, ICommonConfigurationPaneControl
    {
        /// <summary>
        /// Used for both the XML element name and the factory attribute. They must match, or saved
        /// progress bars will no longer load through this factory.
        /// </summary>
        private const string ChannelLinearProgressBarName = "ChannelLinearProgressBar";
        /// <summary>
        /// Unlike the other channel models, this one uses the progress bar variant of the helper.
        /// The attribute on the class names the same type and must keep doing so.
        /// </summary>
        private readonly ProgressBarChannelControlModelImplementation<ChannelLinearProgressBarModel>
            _channelControlModelImplementation;

        /// <summary>
        /// Create a linear progress bar model.
        /// </summary>
        protected ChannelLinearProgressBarModel()
        {
            // Created in the constructor so the overrides that read it find it set, including any
            // that run during Initialize.
            _channelControlModelImplementation =
                new ProgressBarChannelControlModelImplementation<ChannelLinearProgressBarModel>(this);
        }

        /// <summary>
        /// Gets the Xml element name which which represents this model.
        /// </summary>
        public override XName XmlElementName => XName.Get(ChannelLinearProgressBarName, CoreConstants.ConfigurationBasedSoftwareNamespace);

        /// <summary>
        /// Gets the enumeration of supported <see cref="NationalInstruments.DynamicProperties.ParsableNamespaceVersionCompatibility "/>,
        /// which this model implements. 
        /// </summary>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility =>
            base.ParsableNamespaceVersionCompatibility.Concat(new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero).ToEnumerable());

        /// <summary>
        /// Loading maps an element named ChannelLinearProgressBarName in the HMI core namespace to
        /// this method.
        /// </summary>
        [XmlParserFactoryMethod(ChannelLinearProgressBarName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static ChannelLinearProgressBarModel CreateChannelLinearProgressBarModel(IElementCreateInfo info)
        {
            var element = new ChannelLinearProgressBarModel();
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
            // A progress bar without a label falls back to the base text.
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
                // The helper adds its channel data to that service each time it is asked for.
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
        public virtual bool HasTextContent => false;
    }
}
