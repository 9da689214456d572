/*
 * Shows a channel's timestamp in a text box by combining the inherited timestamp text box model
 * with a numeric channel helper whose default channel value is the minimum PrecisionDateTime. The
 * model adds a DisplayFormat property stored as an immediate value with a Short default, and
 * answers that property's type and default itself before asking the helper and then the base. XAML
 * generation goes through a nested helper that takes the control type and attribute names from the
 * timestamp text box's own XAML helper, except for DisplayFormat, which gets a default attribute
 * name. The factory constructs and then initializes the model from parsed or cloned data.
 */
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
    /// Model of dynamic <see cref="TimeStampTextBoxModel"/>. The assigned channel determines the behaviors.
    /// </summary>
    [ExposeAttachedProperties(typeof(NumericChannelControlModelImplementation<ChannelTimestampTextBoxModel>), CoreConstants.ConfigurationBasedSoftwareNamespace)]
    public class ChannelTimestampTextBoxModel : TimeStampTextBoxModel, ICommonConfigurationPaneControl
    {
        /// <summary>
        /// Spelled with TimeStamp while the class uses Timestamp; the saved element and the factory
        /// registration follow this string, not the class name.
        /// </summary>
        private const string TimeStampTextBoxName = "ChannelTimeStampTextBox";

        /// <summary> Gets the identifier for <see cref="DisplayFormat"/> </summary>
        public static readonly PropertySymbol DisplayFormatSymbol = ExposePropertySymbol<TimeStampTextBoxModel>(DisplayFormatName, TimestampDisplayFormat.Short);

        /// <summary>
        /// Gets the name that identifies the display format property.
        /// </summary>
        public const string DisplayFormatName = "DisplayFormat";

        /// <summary>
        /// Numeric helper owned by this model; it answers the channel-related queries this class
        /// does not handle itself.
        /// </summary>
        private readonly NumericChannelControlModelImplementation<ChannelTimestampTextBoxModel> _channelControlModelImplementation;

        /// <summary> Initializes a new instance of <see cref="ChannelTimestampTextBoxModel"/></summary>
        protected ChannelTimestampTextBoxModel()
        {
            // Created first because the next line writes to it.
            _channelControlModelImplementation = new NumericChannelControlModelImplementation<ChannelTimestampTextBoxModel>(this);
            // Gives the helper a timestamp default, the earliest PrecisionDateTime, in place of
            // its own default channel value.
            _channelControlModelImplementation.DefaultChannelValue = PrecisionDateTime.MinValue;
        }

        #region Model Metadata

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.Controls.SourceModel.ModelHelpersBase.XmlElementName"]/*'/>
        public override XName XmlElementName => XName.Get(TimeStampTextBoxName, CoreConstants.ConfigurationBasedSoftwareNamespace);

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.Controls.SourceModel.ModelHelpersBase.ParsableNamespaceVersionCompatibility"]/*'/>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
        {
            get
            {
                // Keeps every base entry and adds the configuration-based namespace at schema
                // version zero.
                return base.ParsableNamespaceVersionCompatibility.Concat(
                    new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero).ToEnumerable());
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Creates and initializes a instance of <see cref="ChannelTimestampTextBoxModel"/>
        /// from information gathered during XML parsing or cloning.
        /// </summary>
        /// <param name="info">The info required to construct and initialize the model.</param>
        /// <returns>An instance of <see cref="ChannelTimestampTextBoxModel"/> initialized from an xml element.</returns>
        [XmlParserFactoryMethod(TimeStampTextBoxName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static ChannelTimestampTextBoxModel CreateChannelTimestampTextBoxModel(IElementCreateInfo info)
        {
            // The constructor runs first so the helper and its timestamp default are set before
            // Initialize applies info.
            var channelTimeStampTextBoxModel = new ChannelTimestampTextBoxModel();
            channelTimeStampTextBoxModel.Initialize(info);
            return channelTimeStampTextBoxModel;
        }

        #endregion

        #region Dynamic Properties

        /// <summary>
        /// Gets or sets the format in which the timestamp is displayed.
        /// </summary>
        public TimestampDisplayFormat DisplayFormat
        {
            // Returns the stored immediate value, or the symbol's default of Short when none is
            // set.
            get { return ImmediateValueOrDefault<TimestampDisplayFormat>(DisplayFormatSymbol); }
            // Stores the value without comparing it to the current one, so setting the same format
            // again still calls SetOrReplaceImmediateValue.
            set { SetOrReplaceImmediateValue(DisplayFormatSymbol, value); }
        }

        #endregion

        #region UIModel Overrides

        /// <summary>
        /// Gets notified when the model is going to be deleted
        /// </summary>
        protected override void OnDeleting()
        {
            // The helper receives the deletion notice.
            _channelControlModelImplementation.OnDeleting();
        }

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.SourceModel.UIModel.GetPropertyType(NationalInstruments.DynamicProperties.PropertySymbol)"]/*'/>
        public override Type GetPropertyType(PropertySymbol identifier)
        {
            // Symbols are matched by their plain name string.
            string name = identifier.Name;

            // DisplayFormat is handled first because this model declares it; its type is the enum
            // that its exported serializer reads.
            if (name == DisplayFormatName)
            {
                return typeof(TimestampDisplayFormat);
            }

            // Any other symbol goes to the helper, and reaches the base only when the helper
            // reports false.
            if (!_channelControlModelImplementation.GetPropertyType(identifier, out Type type))
            {
                return base.GetPropertyType(identifier);
            }
            return type;
        }

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.SourceModel.UIModel.DefaultValue(NationalInstruments.DynamicProperties.PropertySymbol)"]/*'/>
        public override object DefaultValue(PropertySymbol identifier)
        {
            // DisplayFormat is checked before the helper so this model alone decides its default.
            string name = identifier.Name;

            if (name == DisplayFormatName)
            {
                // Matches the default given when DisplayFormatSymbol was exposed, so both default
                // paths agree on Short.
                return TimestampDisplayFormat.Short;
            }

            // For symbols other than DisplayFormat, the helper's default applies when it claims
            // the symbol, else the base default.
            if (!_channelControlModelImplementation.GetDefaultValue(identifier, out object ret))
            {
                return base.DefaultValue(identifier);
            }
            return ret;
        }

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:System.Object.ToString"]/*'/>
        public override string ToString()
        {
            var label = this.ToPanelControl().Label;
            // Label text when there is a label, otherwise the base string.
            return label != null ? label.Text : base.ToString();
        }

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.SourceModel.Element.QueryService``1"]/*'/>
        public override QueryResult<T> QueryService<T>()
        {
            if (typeof(T) == typeof(ISearchable))
            {
                // The base searchable service is reused when present; otherwise a default one is
                // created for this model.
                var searchableService = base.QueryService<ISearchable>().FirstOrDefault() ?? new DefaultSearchableService(this);

                // Updated by the helper before it is handed to the caller.
                _channelControlModelImplementation.UpdateISearchable(searchableService);

                return new QueryResult<T>(searchableService as T);

            }

            // Non-searchable services are offered by the helper first.
            var channelResult = QueryResult<T>.FromPair(default(T), _channelControlModelImplementation);

            // The base answers only when the helper's lookup is empty.
            return channelResult.Any() ? channelResult : base.QueryService<T>();
        }

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="P:NationalInstruments.SourceModel.UIModel.XamlGenerationHelper"]/*'/>
        public override XamlGenerationHelper XamlGenerationHelper => new ChannelTimestampTextBoxXamlHelper(this);
        #endregion

        #region ICommonConfigurationPaneControl

        /// <include file="DotNetDoc.xml" path='DotNetDoc/Member[@name="P:NationalInstruments.Hmi.Core.Screen.ICommonConfigurationPaneControl.HasTextContent"]/*'/>
        public virtual bool HasTextContent => true;

        #endregion

        #region Nested

        /// <summary>
        /// Produces XAML for this model by delegating to the timestamp text box's own XAML helper,
        /// except for the DisplayFormat attribute name.
        /// </summary>
        private class ChannelTimestampTextBoxXamlHelper : NumericControlXamlHelper
        {
            /// <summary>
            /// Created per instance from the owning model; the delegated answers all come from it.
            /// </summary>
            private readonly TimeStampTextBoxModel.TimeStampTextBoxXamlHelper _xmlTextBoxXamlHelper;

            public ChannelTimestampTextBoxXamlHelper(ChannelTimestampTextBoxModel model)
            {
                // The model can be passed where a TimeStampTextBoxModel is expected because this
                // class derives from it.
                _xmlTextBoxXamlHelper = new TimeStampTextBoxModel.TimeStampTextBoxXamlHelper(model);
            }

            /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="P:NationalInstruments.SourceModel.XamlGenerationHelper.ControlType"]/*'/>
            public override Type ControlType => _xmlTextBoxXamlHelper.ControlType;

            /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.SourceModel.XamlGenerationHelper.AttributeName(NationalInstruments.SourceModel.UIModel,NationalInstruments.DynamicProperties.PropertySymbol)"]/*'/>
            public override NameWithNamespace AttributeName(UIModel model, PropertySymbol propertyName)
            {
                string name = propertyName.Name;

                // DisplayFormat is named by DefaultAttributeName instead of by the inner helper's
                // mapping.
                if (name == DisplayFormatName)
                {
                    return DefaultAttributeName(propertyName);
                }
                // Every other property name comes from the inner helper.
                return _xmlTextBoxXamlHelper.AttributeName(model, propertyName);
            }
        }
        #endregion
    }
}
