using NationalInstruments.Core;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Model of dynamic <see cref="NumericTextBoxModel"/>. The assigned channel determines the behaviors.
    /// </summary>
    [ExposeAttachedProperties(typeof(NumericChannelControlModelImplementation<ChannelNumericTextBoxModel>), CoreConstants.ConfigurationBasedSoftwareNamespace)]
    public class ChannelNumericTextBoxModel : NumericTextBoxModel, ICommonConfigurationPaneControl
    {
        /// <summary>
        /// Element name used for XML; must match the parser factory name or saved screens fail to
        /// load.
        /// </summary>
        private const string NumericTextBoxName = "ChannelNumericTextBox";

        /// <summary>
        /// Numeric channel implementation that supplies the text box's channel behaviour, search data
        /// and attached properties.
        /// </summary>
        private readonly NumericChannelControlModelImplementation<ChannelNumericTextBoxModel> _channelControlModelImplementation;

        /// <summary> Initializes a new instance of <see cref="ChannelNumericTextBoxModel"/></summary>
        protected ChannelNumericTextBoxModel()
        {
            // Created in the constructor so it exists before Initialize applies channel properties
            // from XML.
            _channelControlModelImplementation = new NumericChannelControlModelImplementation<ChannelNumericTextBoxModel>(this);
        }

        #region Model Metadata

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.Controls.SourceModel.ModelHelpersBase.XmlElementName"]/*'/>
        public override XName XmlElementName => XName.Get(NumericTextBoxName, CoreConstants.ConfigurationBasedSoftwareNamespace);

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.Controls.SourceModel.ModelHelpersBase.ParsableNamespaceVersionCompatibility"]/*'/>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
        {
            get
            {
                // Adds the HMI core namespace so elements written in that namespace remain
                // parsable.
                return base.ParsableNamespaceVersionCompatibility.Concat(
                    new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero).ToEnumerable());
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Creates and initializes an instance of <see cref="ChannelNumericTextBoxModel"/>
        /// from information gathered during XML parsing or cloning.
        /// </summary>
        /// <param name="info">The info required to construct and initialize the model.</param>
        /// <returns>An instance of <see cref="ChannelNumericTextBoxModel"/> initialized from an xml element.</returns>
        [XmlParserFactoryMethod(NumericTextBoxName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static ChannelNumericTextBoxModel CreateChannelNumericTextBoxModel(IElementCreateInfo info)
        {
            var channelNumericTextBoxModel = new ChannelNumericTextBoxModel();
            // Initialize applies the parsed or cloned properties before the model is returned.
            channelNumericTextBoxModel.Initialize(info);
            return channelNumericTextBoxModel;
        }

        #endregion

        #region UIModel Overrides
        /// <summary>
        /// Gets notified when the model is going to be deleted
        /// </summary>
        protected override void OnDeleting()
        {
            // Lets the channel implementation release its channel state on deletion.
            _channelControlModelImplementation.OnDeleting();
        }

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.SourceModel.UIModel.GetPropertyType(NationalInstruments.DynamicProperties.PropertySymbol)"]/*'/>
        public override Type GetPropertyType(PropertySymbol identifier)
        {
            // Channel-defined properties take their type from the channel implementation; all
            // others use the text box's base types.
            return _channelControlModelImplementation.GetPropertyType(identifier, out Type type)
                ? type
                : base.GetPropertyType(identifier);
        }

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.SourceModel.UIModel.DefaultValue(NationalInstruments.DynamicProperties.PropertySymbol)"]/*'/>
        public override object DefaultValue(PropertySymbol identifier)
        {
            // Channel-defined properties take their defaults from the channel implementation;
            // others use the base defaults.
            if (!_channelControlModelImplementation.GetDefaultValue(identifier, out object ret))
            {
                return base.DefaultValue(identifier);
            }
            return ret;
        }

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:System.Object.ToString"]/*'/>
        public override string ToString()
        {
            // Uses the label text when present so the control shows by its user-visible name.
            var label = this.ToPanelControl().Label;
            return label != null ? label.Text : base.ToString();
        }

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.SourceModel.Element.QueryService``1"]/*'/>
        public override QueryResult<T> QueryService<T>()
        {
            if (typeof(T) == typeof(ISearchable))
            {
                // Falls back to a default searchable service when the base has none, then adds
                // channel data for search.
                var searchableService = base.QueryService<ISearchable>().FirstOrDefault() ?? new DefaultSearchableService(this);

                _channelControlModelImplementation.UpdateISearchable(searchableService);

                return new QueryResult<T>(searchableService as T);

            }

            // The channel implementation is asked for other services first; the base answers only
            // when it returns nothing.
            var channelResult = QueryResult<T>.FromPair(default(T), _channelControlModelImplementation);

            return channelResult.Any() ? channelResult : base.QueryService<T>();
        }
        #endregion

        #region ICommonConfigurationPaneControl

        /// <include file="DotNetDoc.xml" path='DotNetDoc/Member[@name="P:NationalInstruments.Hmi.Core.Screen.ICommonConfigurationPaneControl.HasTextContent"]/*'/>
        public virtual bool HasTextContent => true;

        #endregion
    }
}
