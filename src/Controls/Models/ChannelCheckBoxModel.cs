using System;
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
    /// Attached properties come from the plain boolean channel implementation, with the element
    /// name ChannelCheckBox.
    /// </summary>
    [ExposeAttachedProperties(typeof(BooleanChannelControlModelImplementation<ChannelCheckBoxModel>), "http://www.ni.com/ConfigurationBasedSoftware.Core")]
    public class ChannelCheckBoxModel : LVCheckBoxModel
    {
        /// <summary>
        /// The name of the ChannelCheckBox at the UI level.
        /// </summary>
        private const string CheckBoxName = "ChannelCheckBox";
        /// <summary>
        /// Holds the channel binding; deletion, property types, defaults and service queries are
        /// delegated to it.
        /// </summary>
        private readonly BooleanChannelControlModelImplementation<ChannelCheckBoxModel> _channelControlModelImplementation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelCheckBoxModel"/> class.
        /// </summary>
        protected ChannelCheckBoxModel()
        {
            // The implementation is created in the constructor, so it exists before Initialize
            // runs in the factory method.
            _channelControlModelImplementation = new BooleanChannelControlModelImplementation<ChannelCheckBoxModel>(this);
        }

        #region ILVElement Members

        /// <summary>
        /// The name of the model element in the UI namespace
        /// </summary>
        public override XName XmlElementName
        {
            get
            {
                return XName.Get(CheckBoxName, "http://www.ni.com/ConfigurationBasedSoftware.Core");
            }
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

        /// <inheritdoc/>
        [XmlParserFactoryMethod(CheckBoxName, "http://www.ni.com/ConfigurationBasedSoftware.Core")]
        public new static ChannelCheckBoxModel CreateChannelCheckBoxModel(IElementCreateInfo info)
        {
            // Entry point used by the XML parser for the ChannelCheckBox element.
            var element = new ChannelCheckBoxModel();
            element.Initialize(info);
            return element;
        }
        #endregion

        #region ILVCheckBoxModel Members

        /// <summary>
        /// The XamlGenerationHelper used to generate instance Xaml of this model.
        /// </summary>
        public override XamlGenerationHelper XamlGenerationHelper
        {
            get
            {
                // A new helper is returned on every read; it reports LVCheckBox as the control
                // type used when generating XAML.
                return new ChannelCheckBoxXamlHelper();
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
            // Classes deriving from ChannelCheckBoxModel may set the Label.Text to a more useful description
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
        /// Private helper class
        /// </summary>
        private class ChannelCheckBoxXamlHelper : BooleanControlXamlHelper
        {
            /// <summary>
            /// Gets the type of the control represented by this class.
            /// </summary>
            public override System.Type ControlType
            {
                // The generated XAML instantiates LVCheckBox for this model.
                get { return typeof(LVCheckBox); }
            }
        }

    }
}
