/*
 * A boolean image button bound to a channel keeps all of its channel, range-behavior and latch
 * state in one BooleanRangeChannelControlModelImplementation, which the constructor creates with
 * the model as its owner. Nearly every public property reads or writes that helper. Serialization
 * uses the "ChannelImageButton" element in the configuration-based namespace, and the parser
 * builds instances through the static factory. Property type lookups, default values and service
 * queries ask the helper first and fall back to the base image button model. Generated XAML
 * targets BooleanContentButton.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Composition;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.Persistence;
using NationalInstruments.PlatformFramework;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Boolean Image Button, bound to a channel.  The component that will consume this model will need to handle 
    /// the ValueChanged event
    /// </summary>
    [ExposeAttachedProperties(typeof(BooleanRangeChannelControlModelImplementation<ChannelBooleanImageButtonModel>),
        CoreConstants.ConfigurationBasedSoftwareNamespace)]
    public class ChannelBooleanImageButtonModel : BooleanImageButtonBaseModel, ICommonConfigurationPaneControl, IBooleanRangeBehavior
    {
        /// <summary>
        /// The same name is used by XmlElementName when writing and by the parser factory attribute
        /// when reading, so the two must stay equal for saved elements to load back.
        /// </summary>
        private const string ChannelImageButtonName = "ChannelImageButton";

        /// <summary>
        /// Backing/helper for channel plumbing
        /// </summary>
        private readonly BooleanRangeChannelControlModelImplementation<ChannelBooleanImageButtonModel> _channelControlModelImplementation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelBooleanImageButtonModel" /> class.
        /// </summary>
        protected ChannelBooleanImageButtonModel()
        {
            // The helper is created once per instance and keeps a reference to this model, so it
            // can act on its owner.
            _channelControlModelImplementation = new BooleanRangeChannelControlModelImplementation<ChannelBooleanImageButtonModel>(this);
        }

        /// <inheritdoc/>
        public override XName XmlElementName
        {
            get
            {
                return XName.Get(ChannelImageButtonName, CoreConstants.ConfigurationBasedSoftwareNamespace);
            }
        }

        /// <inheritdoc/>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
        {
            get
            {
                // Adds version-zero parsing for the configuration-based namespace to the
                // namespaces the base already accepts, instead of replacing them.
                return base.ParsableNamespaceVersionCompatibility.Concat(EnumerableHelper.ToEnumerable(new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace,
                    NamespaceSchema.VersionZero)));
            }
        }

        /// <summary>
        /// Deserialization factory method.  An IElementCreateInfo is passed containing the settings to use to create the 
        /// new element
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [XmlParserFactoryMethod(ChannelImageButtonName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static ChannelBooleanImageButtonModel CreateChannelBooleanImageButtonModel(IElementCreateInfo info)
        {
            // The constructor is protected, so this factory is how the XML parser gets an
            // instance; Initialize must run after construction to apply the create info.
            ChannelBooleanImageButtonModel model = new ChannelBooleanImageButtonModel();
            model.Initialize(info);
            return model;
        }

        /// <inheritdoc/>
        public NIType ChannelRepresentationType
        {
            get
            {
                // This model stores no channel state itself; each value comes from the helper.
                return _channelControlModelImplementation.ChannelRepresentationType;
            }
        }

        /// <inheritdoc/>
        public object ChannelValue
        {
            get { return _channelControlModelImplementation.ChannelValue; }
        }

        /// <inheritdoc/>
        public string Channel
        {
            get { return _channelControlModelImplementation.Channel; }
            // The channel string is stored by the helper; this setter does no checking of its own.
            set { _channelControlModelImplementation.Channel = value; }
        }

        /// <inheritdoc/>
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

        /// <inheritdoc/>
        public BooleanRangeBehaviorState BooleanRangeBehavior
        {
            // The behavior and the lower, upper and single bounds below are stored separately in
            // the helper; this model checks nothing between them, for example lower not exceeding
            // upper.
            get
            {
                return _channelControlModelImplementation.BooleanRangeBehavior;
            }
            set
            {
                _channelControlModelImplementation.BooleanRangeBehavior = value;
            }
        }

        /// <inheritdoc/>
        public double LowerChannelBound
        {
            get
            {
                return _channelControlModelImplementation.LowerChannelBound;
            }
            set
            {
                _channelControlModelImplementation.LowerChannelBound = value;
            }
        }

        /// <inheritdoc/>
        public double UpperChannelBound
        {
            get
            {
                return _channelControlModelImplementation.UpperChannelBound;
            }
            set
            {
                _channelControlModelImplementation.UpperChannelBound = value;
            }
        }

        /// <inheritdoc/>
        public double SingleChannelBound
        {
            get
            {
                return _channelControlModelImplementation.SingleChannelBound;
            }
            set
            {
                _channelControlModelImplementation.SingleChannelBound = value;
            }
        }

        /// <inheritdoc/>
        public bool CanLatch
        {
            // Latch capability and latched state are also held by the helper, so both survive only
            // as long as its storage does.
            get
            {
                return _channelControlModelImplementation.CanLatch;
            }
            set
            {
                _channelControlModelImplementation.CanLatch = value;
            }
        }

        /// <inheritdoc/>
        public bool IsLatched
        {
            get
            {
                return _channelControlModelImplementation.IsLatched;
            }
            set
            {
                _channelControlModelImplementation.IsLatched = value;
            }
        }

        /// <inheritdoc/>
        protected override void OnDeleting()
        {
            // Only the helper is notified on deletion; the base implementation is not called from
            // here.
            _channelControlModelImplementation.OnDeleting();
        }

        /// <inheritdoc/>
        public override Type GetPropertyType(PropertySymbol identifier)
        {
            Type type;
            // The helper gets first claim on every symbol and returns true with a type for those
            // it owns; any other symbol, such as one declared by the image button base, falls
            // through to base.
            if (_channelControlModelImplementation.GetPropertyType(identifier, out type))
            {
                return type;
            }
            return base.GetPropertyType(identifier);
        }

        /// <inheritdoc/>
        public override object DefaultValue(PropertySymbol identifier)
        {
            object value;
            // Same precedence as GetPropertyType: a helper-supplied default wins over the base
            // default for the same symbol.
            if (_channelControlModelImplementation.GetDefaultValue(identifier, out value))
            {
                return value;
            }
            return base.DefaultValue(identifier);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Just return the label if we have one.
            IPanelLabel label = this.ToPanelControl().Label;
            // Without a label, for example when label creation was turned off, the base string is
            // returned instead of label text.
            if (label != null)
            {
                return label.Text;
            }
            return base.ToString();
        }


        /// <inheritdoc/>
        public override QueryResult<T> QueryService<T>()
        {
            // ISearchable is handled apart from other services: the base service is reused if one
            // exists, otherwise a DefaultSearchableService is made, and either way the helper
            // updates it before it is returned.
            if (typeof(T) == typeof(ISearchable))
            {
                var searchable = base.QueryService<ISearchable>().FirstOrDefault();
                if (searchable == null)
                {
                    searchable = new DefaultSearchableService(this);
                }
                _channelControlModelImplementation.UpdateISearchable(searchable);
                // T is ISearchable in this branch, so the as-cast keeps the non-null searchable.
                return new QueryResult<T>(searchable as T);
            }

            // Builds a result from the helper paired with default(T); when that result holds any
            // item it wins, otherwise the base model's services answer the query.
            QueryResult<T> result = QueryResult<T>.FromPair(default(T), _channelControlModelImplementation);
            if (result.Any())
            {
                return result;
            }

            return base.QueryService<T>();
        }

        /// <summary>
        /// True if this control has text content
        /// </summary>
        public virtual bool HasTextContent
        {
            // Always true here; the property is virtual so subclasses can report otherwise.
            get { return true; }
        }

        /// <inheritdoc />
        public override NationalInstruments.SourceModel.XamlGenerationHelper XamlGenerationHelper
        {
            get
            {
                // Each read returns a new helper instance rather than a cached one.
                return new ChannelBooleanImageButtonXamlHelper();
            }
        }

        /// <summary>
        /// Xaml generation helper
        /// </summary>
        protected class ChannelBooleanImageButtonXamlHelper : BooleanImageButtonBaseModel.BooleanImageButtonXamlHelper
        {
            /// <inheritdoc />
            public override Type ControlType
            {
                get
                {
                    // Replaces the base image button helper's control type, so generated XAML
                    // creates a BooleanContentButton.
                    return typeof(global::NationalInstruments.Controls.BooleanContentButton);
                }
            }
        }
    }
}
