using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;


using NationalInstruments.Controls;
using NationalInstruments.Controls.Numerics.Editors;
using NationalInstruments.Controls.SourceModel;

using NationalInstruments.Core;

using NationalInstruments.DataTypes.StringBuilder;

using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.PanelCommon.SourceModel;

using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Attached properties come from the plain boolean channel implementation; no range behavior
    /// applies to switches.
    /// </summary>
    [ExposeAttachedProperties(typeof(BooleanChannelControlModelImplementation<ChannelBooleanSwitchModel>), "http://www.ni.com/ConfigurationBasedSoftware.Core")]
    public class ChannelBooleanSwitchModel : BooleanSwitchModel, ICommonConfigurationPaneControl
    {
        /// <summary>
        /// The name of the BooleanSwitchModel in the UI namespace
        /// </summary>
        private const string ChannelSwitchName = "ChannelSwitch";
        /// <summary>
        /// Holds the channel binding; deletion, property types, defaults and service queries are
        /// delegated to it.
        /// </summary>
        private readonly BooleanChannelControlModelImplementation<ChannelBooleanSwitchModel> _channelControlModelImplementation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelBooleanSwitchModel"/> class.
        /// </summary>
        protected ChannelBooleanSwitchModel()
        {
            _channelControlModelImplementation = new BooleanChannelControlModelImplementation<ChannelBooleanSwitchModel>(this);
        }

        #region ILVElement Members

        /// <inherits/>
        public override XName XmlElementName
        {
            get
            {
                return XName.Get(ChannelSwitchName, "http://www.ni.com/ConfigurationBasedSoftware.Core");
            }
        }

        /// <inherits/>
        [XmlParserFactoryMethod(ChannelSwitchName, "http://www.ni.com/ConfigurationBasedSoftware.Core")]
        public new static ChannelBooleanSwitchModel CreateChannelBooleanSwitchModel(IElementCreateInfo info)
        {
            // Entry point used by the XML parser for the ChannelSwitch element.
            var element = new ChannelBooleanSwitchModel();
            element.Initialize(info);
            return element;
        }

        /// <summary>
        /// Gets the parsable namespaces and versions for this element. The default value is only schema version zero for this element's namespace. Expanded scenarios are for when the element is defined outside of its namespace.
        /// </summary>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
        {
            get
            {
                // Adds schema version zero of the ConfigurationBasedSoftware.Core namespace to
                // what the base class can parse.
                return base.ParsableNamespaceVersionCompatibility.Concat(new ParsableNamespaceVersionCompatibility("http://www.ni.com/ConfigurationBasedSoftware.Core", NamespaceSchema.VersionZero).ToEnumerable());
            }
        }
        #endregion

        #region Properties

        /// <inheritdoc cref="BooleanChannelControlModelImplementation{TOwner}.IsLabelBoundToChannel"/>
        public bool IsLabelBoundToChannel
        {
            get
            {
                return _channelControlModelImplementation.IsLabelBoundToChannel;
            }

            set
            {
                // The label-binding flag is stored by the channel implementation, not by this
                // model.
                _channelControlModelImplementation.IsLabelBoundToChannel = value;
            }
        }
        #endregion

        #region Event Handlers

        /// <inheritdoc />
        protected override void OnDeleting()
        {
            // Lets the channel implementation release its binding; base.OnDeleting is not called.
            _channelControlModelImplementation.OnDeleting();
        }
        #endregion

        #region IUIElement implementation

        /// <inheritdoc />
        public override System.Type GetPropertyType(NationalInstruments.DynamicProperties.PropertySymbol identifier)
        {

            // Return the correct type based on the property name
            System.Type returnType;
            // Channel-owned symbols are typed by the implementation, and the rest by the base
            // class.
            if (!_channelControlModelImplementation.GetPropertyType(identifier, out returnType))
            {
                return base.GetPropertyType(identifier);
            }

            return returnType;
        }

        /// <inheritdoc />
        public override object DefaultValue(NationalInstruments.DynamicProperties.PropertySymbol identifier)
        {
            // You can default properties by overriding DefaultValue. The default for a property defaults to the default for a Type (e.g. null for a reference type, 0 for an int).
            // You can just write a case for every property which needs to be defaulted to something other than the normal default by returning that.
            // When you wrap properties in C# properties, use the DefaultAttribute to specify a default value.
            object returnValue;
            // Channel-owned symbols take their defaults from the implementation before the base
            // defaults are used.
            if (!_channelControlModelImplementation.GetDefaultValue(identifier, out returnValue))
            {
                return base.DefaultValue(identifier);
            }

            return returnValue;
        }
        #endregion

        #region ToString

        /// <inheritdoc/>
        public override string ToString()
        {
            // Classes deriving from ChannelBooleanSwitchModel may set the Label.Text to a more useful description
            IPanelLabel label = this.ToPanelControl().Label;
            // Falls back to the base text when the control has no label.
            if (label != null)
            {
                return label.Text;
            }

            return base.ToString();
        }
        #endregion

        #region Service Interfaces


        /// <summary>
        /// Returns a cast instance of the service or null if it is not implemented.
        /// </summary>
        /// <typeparam name="T">Type of service to query for.</typeparam>
        /// <returns>Cast instance or null</returns>
        public override QueryResult<T> QueryService<T>()
        {
            if (typeof(T) == typeof(NationalInstruments.SourceModel.ISearchable))
            {
                // Reuses the base searchable service or creates a default one, then adds the
                // channel's search data.
                var searchableService = base.QueryService<NationalInstruments.SourceModel.ISearchable>().FirstOrDefault() ?? new DefaultSearchableService(this);
                var searchable = searchableService;
                _channelControlModelImplementation.UpdateISearchable(searchable);
                // Do NOT attempt to return new QueryResult<T>(this, baseResult) -- This would cause infinite recursion because the defToken is new and the base class returns its own token
                return new QueryResult<T>(searchable as T);
            }
            // Any other service is first looked up on the channel implementation, then on the base
            // class.
            QueryResult<T> localResult = QueryResult<T>.FromPair(default(T), _channelControlModelImplementation);
            if (localResult.Any())
            {
                return localResult;
            }
            else
            {
                return base.QueryService<T>();
            }
        }
        #endregion

        /// <summary>
        /// Gets whether the model may have text content.
        /// </summary>
        public bool HasTextContent => Shape != SwitchShape.Button;

    }
}
