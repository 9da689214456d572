using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Hmi.Core.Screen;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Model of dynamic <see cref="RingSelectorModel"/>. The assigned channel determines the values.
    /// </summary>
    [ExposeAttachedProperties(typeof(ChannelControlModelImplementation<ChannelRingSelectorModel>), CoreConstants.ConfigurationBasedSoftwareNamespace)]
    public class ChannelRingSelectorModel : RingSelectorModel, ICommonConfigurationPaneControl
    {
        /// <summary>
        /// Element name that ties this model to its XML representation; the parser factory below is
        /// registered under the same name, so changing it breaks loading of saved screens.
        /// </summary>
        private const string RingName = "ChannelRingSelector";

        /// <summary> Gets the symbol corresponding to the PopulateEnumWithChannelInfo property </summary>
        public static readonly PropertySymbol PopulateEnumWithChannelInfoSymbol = ExposePropertySymbol<ChannelRingSelectorModel>(PopulateEnumWithChannelInfoName, true);

        /// <summary> Gets the symbol corresponding to the PopulateEnumWithChannelInfo property. </summary>
        public const string PopulateEnumWithChannelInfoName = "PopulateEnumWithChannelInfo";

        /// <summary>
        /// Holds the channel-related behaviour (channel name, channel value, search data, attached
        /// properties) that this model delegates to.
        /// </summary>
        private readonly RingChannelControlModelImplementation _channelControlModelImplementation;

        /// <summary> Initializes a new instance of <see cref="ChannelRingSelectorModel"/></summary>
        protected ChannelRingSelectorModel()
        {
            // Created in the constructor so the channel implementation exists before Initialize
            // runs and can receive channel properties read from XML.
            _channelControlModelImplementation = new RingChannelControlModelImplementation(this);
        }

        #region Model Metadata

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.Controls.SourceModel.ModelHelpersBase.XmlElementName"]/*'/>
        public override XName XmlElementName => XName.Get(RingName, CoreConstants.ConfigurationBasedSoftwareNamespace);

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.Controls.SourceModel.ModelHelpersBase.ParsableNamespaceVersionCompatibility"]/*'/>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
        {
            get
            {
                // Adds the HMI core namespace to the base list so elements written in that
                // namespace remain parsable.
                return base.ParsableNamespaceVersionCompatibility.Concat(
                    new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero).ToEnumerable());
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Creates and initializes an instance of <see cref="ChannelRingSelectorModel"/>
        /// from information gathered during XML parsing or cloning.
        /// </summary>
        /// <param name="info">The info required to construct and initialize the model.</param>
        /// <returns>An instance of <see cref="ChannelRingSelectorModel"/> initialized from an xml element.</returns>
        [XmlParserFactoryMethod(RingName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static ChannelRingSelectorModel CreateChannelRingSelectorModel(IElementCreateInfo info)
        {
            var channelRingSelectorModel = new ChannelRingSelectorModel();
            // Initialize applies the parsed or cloned properties; the instance is not usable until
            // this returns.
            channelRingSelectorModel.Initialize(info);
            return channelRingSelectorModel;
        }

        #endregion

        /// <summary>
        /// Updates the strings in the ring
        /// </summary>
        /// <param name="channelName">The name of the channel</param>
        /// <param name="host">The composition host</param>
        /// <seealso cref="SystemReflectionExtensions"/>
        public void UpdateItemsWithChannelData(string channelName, ICompositionHost host)
        {
            // When populating from the channel, the existing entries are always discarded first so
            // items from a previous channel never remain.
            if (PopulateEnumWithChannelInfo)
            {
                ClearSelectorInfos();

                // Uses the model's own Host rather than the host argument, which is not used here.
                var enumValues = Host.ActiveSystemReflector().GetNodeEnumValues(channelName);

                // If the channel has no enumeration values, the ring is left empty after the clear
                // above.
                if (enumValues != null)
                {
                    //Convert the key value pair into an ISelectorInfoModel
                    foreach (var enumValue in enumValues)
                    {
                        var newSelector = CreateInfoModel();
                        // Each enum value is a pair: Item1 becomes the displayed text and Item2
                        // the numeric value.
                        newSelector.DisplayValue = enumValue.Item1;
                        newSelector.Value = enumValue.Item2;

                        // Only selector infos that implement ISelectorInfoControlModel can be
                        // enabled; others are added as created.
                        var selectorInfo = newSelector as ISelectorInfoControlModel;
                        if (selectorInfo != null)
                        {
                            selectorInfo.IsEnabled = true;
                        }
                        AddSelectorInfo(newSelector);
                    }
                }
            }
            else
            {
                //If false, there must be an entry in the list
                if (SelectorInfos.Any()) return;

                var defaultSelectorInfo = CreateInfoModel();
                defaultSelectorInfo.DisplayValue = String.Empty;
                defaultSelectorInfo.Value = 0.0D;
                var defaultSelectorControlInfo = defaultSelectorInfo as ISelectorInfoControlModel;
                if (defaultSelectorControlInfo != null)
                {
                    defaultSelectorControlInfo.IsEnabled = true;
                }
                AddSelectorInfo(defaultSelectorInfo);
            }
        }

        #region Dynamic Properties

        /// <summary> Gets or sets the PopulateEnumWithChannelInfo property. </summary>
        /// <remarks>
        /// This attribute indicates if the string list in the enumeration should be populated with the
        /// contents in the native channel
        /// </remarks>
        public bool PopulateEnumWithChannelInfo
        {
            get { return ImmediateValueOrDefault<bool>(PopulateEnumWithChannelInfoSymbol); }
            set
            {
                // Only a real change rebuilds the item list, so setting the same value does not
                // clear user-edited entries.
                if (PopulateEnumWithChannelInfo != value)
                {
                    SetOrReplaceImmediateValue(PopulateEnumWithChannelInfoSymbol, value);
                    // Rebuild immediately so the item list matches the new setting: true reloads
                    // from the channel, false guarantees at least one entry.
                    UpdateItemsWithChannelData(_channelControlModelImplementation.Channel, Host);
                }
            }
        }

        #endregion

        #region UIModel Overrides
        /// <summary>
        /// Gets notified when the model is going to be deleted
        /// </summary>
        protected override void OnDeleting()
        {
            _channelControlModelImplementation.OnDeleting();
        }

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.SourceModel.UIModel.GetPropertyType(NationalInstruments.DynamicProperties.PropertySymbol)"]/*'/>
        public override Type GetPropertyType(PropertySymbol identifier)
        {
            string name = identifier.Name;

            // PopulateEnumWithChannelInfo is handled here first because it is declared by this
            // model, not by the channel implementation or the base.
            if (name == PopulateEnumWithChannelInfoName)
            {
                return typeof(bool);
            }

            // Properties the channel implementation does not know fall through to the base ring
            // selector.
            if (!_channelControlModelImplementation.GetPropertyType(identifier, out Type type))
            {
                return base.GetPropertyType(identifier);
            }
            return type;
        }

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.SourceModel.UIModel.DefaultValue(NationalInstruments.DynamicProperties.PropertySymbol)"]/*'/>
        public override object DefaultValue(PropertySymbol identifier)
        {
            string name = identifier.Name;

            switch (name)
            {
                case PopulateEnumWithChannelInfoName:
                    // Populating from the channel is on by default, matching the symbol's exposed
                    // default of true.
                    return true;
                case "Value":
                {
                    // The ring's Value defaults to the current channel value instead of the base
                    // default.
                    return _channelControlModelImplementation.ChannelValue;
                }
            }

            if (!_channelControlModelImplementation.GetDefaultValue(identifier, out object ret))
            {
                return base.DefaultValue(identifier);
            }
            return ret;
        }

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:System.Object.ToString"]/*'/>
        public override string ToString()
        {
            // Uses the panel control's label text when present so the control is listed by its
            // user-visible name.
            var label = this.ToPanelControl().Label;
            return label != null ? label.Text : base.ToString();
        }

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.SourceModel.Element.QueryService``1"]/*'/>
        public override QueryResult<T> QueryService<T>()
        {
            // Search support takes the base searchable service, or a default one if the base has
            // none, and adds channel data so the control can be found by its channel.
            if (typeof(T) == typeof(ISearchable))
            {
                var searchableService = base.QueryService<ISearchable>().FirstOrDefault() ?? new DefaultSearchableService(this);

                _channelControlModelImplementation.UpdateISearchable(searchableService);

                return new QueryResult<T>(searchableService as T);

            }

            // Other services are first offered by the channel implementation; only if it provides
            // none is the base asked.
            var channelResult = QueryResult<T>.FromPair(default(T), _channelControlModelImplementation);

            return channelResult.Any() ? channelResult : base.QueryService<T>();
        }
        #endregion

        #region ICommonConfigurationPaneControl

        /// <include file="DotNetDoc.xml" path='DotNetDoc/Member[@name="P:NationalInstruments.Hmi.Core.Screen.ICommonConfigurationPaneControl.HasTextContent"]/*'/>
        public bool HasTextContent => true;

        #endregion

        #region Nested

        // Uses the value type of the ring as channel representation and refreshes the items when the channel changes
        private class RingChannelControlModelImplementation : ChannelControlModelImplementation<ChannelRingSelectorModel>
        {
            /// <include file="DotNetDoc.xml" path='DotNetDoc/Member[@name="M:NationalInstruments.Hmi.Core.Controls.Models.ChannelControlModelImplementation`1.#ctor(`0)"]/*'/>
            public RingChannelControlModelImplementation(ChannelRingSelectorModel owningModel)
                : base(owningModel)
            {
            }

            /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="P:NationalInstruments.Hmi.Core.Controls.Models.ChannelControlModelImplementation`1.ChannelRepresentationType"]/*'/>
            public override NIType ChannelRepresentationType => OwningModel.ValueType;

            /// <summary>
            /// Overridden so that assigning a channel also reloads the ring items from the new
            /// channel.
            /// </summary>
            public override string Channel
            {
                get { return base.Channel; }
                set
                {
                    // The base channel is set first so the item update reads the new channel.
                    base.Channel = value;
                    OwningModel.UpdateItemsWithChannelData(value, OwningModel.Host);
                }
            }
        }
        #endregion
    }
}
