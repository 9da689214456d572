/*
 * Binds an LED control to a channel and turns the channel's numeric value into an on/off state by
 * a range rule. Every range and latch property forwards to one
 * BooleanRangeChannelControlModelImplementation built in the constructor, which keeps the settings
 * as immediate values on this model. Changing the rule or a bound makes the implementation re-run
 * its conversion on the last channel value it saw, so the LED updates without waiting for new
 * data. Type queries, searching and service lookups go to the implementation first and fall back
 * to the base LED model.
 */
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
    /// The implementation's static symbols are created with this class as owner, so
    /// BooleanRangeBehavior, LowerBound, UpperBound, SingleBound, CanLatch and IsLatched are
    /// exposed under the same namespace string that the element name and parser factory use.
    /// </summary>
    [ExposeAttachedProperties(typeof(BooleanRangeChannelControlModelImplementation<ChannelBooleanLedModel>), "http://www.ni.com/ConfigurationBasedSoftware.Core")]
    public class ChannelBooleanLedModel : BooleanLEDModel, ICommonConfigurationPaneControl, IBooleanRangeBehavior
    {
        /// <summary>
        /// The name of the ChannelBooleanLedModel at the UI level.
        /// </summary>
        private const string ChannelLedName = "ChannelLED";
        /// <summary>
        /// Holds no copies of the settings: every value is read from and written to this model's
        /// immediate values, and only the last channel value is cached inside the implementation.
        /// </summary>
        private readonly BooleanRangeChannelControlModelImplementation<ChannelBooleanLedModel> _channelControlModelImplementation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelBooleanLedModel"/> class.
        /// </summary>
        protected ChannelBooleanLedModel()
        {
            // Passing this gives the implementation its owning model, which every forwarding
            // property below relies on, so nothing may reach those properties before this
            // assignment.
            _channelControlModelImplementation = new BooleanRangeChannelControlModelImplementation<ChannelBooleanLedModel>(this);
        }

        #region ILVElement Members

        /// <inherits/>
        public override XName XmlElementName
        {
            get
            {
                // Must match the name and namespace in the factory attribute below, or saved LEDs
                // would not parse back into this type.
                return XName.Get(ChannelLedName, "http://www.ni.com/ConfigurationBasedSoftware.Core");
            }
        }

        /// <inherits/>
        [XmlParserFactoryMethod(ChannelLedName, "http://www.ni.com/ConfigurationBasedSoftware.Core")]
        public new static ChannelBooleanLedModel CreateChannelBooleanLedModel(IElementCreateInfo info)
        {
            var element = new ChannelBooleanLedModel();
            // Initialize(info) runs on the new instance before it is returned, so callers never
            // get an element without its create info applied.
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
                // Adds schema version zero of this element's namespace to whatever the base LED
                // model already accepts, rather than replacing that list.
                return base.ParsableNamespaceVersionCompatibility.Concat(new ParsableNamespaceVersionCompatibility("http://www.ni.com/ConfigurationBasedSoftware.Core", NamespaceSchema.VersionZero).ToEnumerable());
            }
        }
        #endregion

        #region Properties
        /// <inheritdoc cref="BooleanRangeChannelControlModelImplementation{TOwner}.BooleanRangeBehavior"/>
        public BooleanRangeBehaviorState BooleanRangeBehavior
        {
            get
            {
                // When the owner's direction is Input, this reads TrueNotEqualTo no matter what is
                // stored.
                return _channelControlModelImplementation.BooleanRangeBehavior;
            }

            set
            {
                // After storing, the last channel value is converted again. With the default
                // single bound 0.0, a value of 0.0000005 gives true under TrueEqualTo, because the
                // difference is below 1e-6. Nothing is recomputed while CanLatch and IsLatched are
                // both true.
                _channelControlModelImplementation.BooleanRangeBehavior = value;
            }
        }

        /// <inheritdoc cref="BooleanRangeChannelControlModelImplementation{TOwner}.LowerChannelBound"/>
        public double LowerChannelBound
        {
            get
            {
                return _channelControlModelImplementation.LowerChannelBound;
            }

            set
            {
                // Bounds are strict: with lower 0 and upper 10 under TrueInsideBounds, a value of
                // exactly 10 converts to false, and under TrueOutsideBounds it also gives false.
                // The default upper bound is positive infinity.
                _channelControlModelImplementation.LowerChannelBound = value;
            }
        }

        /// <inheritdoc cref="BooleanRangeChannelControlModelImplementation{TOwner}.UpperChannelBound"/>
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

        /// <inheritdoc cref="BooleanRangeChannelControlModelImplementation{TOwner}.SingleChannelBound"/>
        public double SingleChannelBound
        {
            get
            {
                // For an Input direction this reads 0.0, even if another single bound was stored.
                return _channelControlModelImplementation.SingleChannelBound;
            }

            set
            {
                _channelControlModelImplementation.SingleChannelBound = value;
            }
        }

        /// <inheritdoc cref="BooleanRangeChannelControlModelImplementation{TOwner}.CanLatch"/>
        public bool CanLatch
        {
            get
            {
                return _channelControlModelImplementation.CanLatch;
            }

            set
            {
                // Unlike the rule and bound setters, this only stores the flag and does not
                // re-convert the channel value.
                _channelControlModelImplementation.CanLatch = value;
            }
        }

        /// <inheritdoc cref="BooleanRangeChannelControlModelImplementation{TOwner}.IsLatched"/>
        public bool IsLatched
        {
            get
            {
                return _channelControlModelImplementation.IsLatched;
            }

            set
            {
                // Storing false here does not re-evaluate. The LED keeps its latched state until
                // the next channel change reaches the conversion.
                _channelControlModelImplementation.IsLatched = value;
            }
        }

        /// <inheritdoc cref="BooleanRangeChannelControlModelImplementation{TOwner}.IsLabelBoundToChannel"/>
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

        #region IUIElement implementation

        /// <inheritdoc />
        public override System.Type GetPropertyType(NationalInstruments.DynamicProperties.PropertySymbol identifier)
        { 

            // Return the correct type based on the property name
            switch (identifier.Name)
            {
                // These names are the same strings passed to ExposePropertySymbol for the range
                // symbols, so they are answered here before any lookup in the implementation.
                case "LowerBound":
                    return typeof(System.Double);
                case "UpperBound":
                    return typeof(System.Double);
                case "SingleBound":
                    return typeof(System.Double);
                case "BooleanRangeBehavior":
                    return typeof(BooleanRangeBehaviorState);
                case "CanLatch":
                    return typeof(System.Boolean);
                case "IsLatched":
                    return typeof(System.Boolean);

                default:
                    System.Type returnType;
                    // Any other property goes to the implementation first; only when it reports no
                    // match does the base LED model answer.
                    if (!_channelControlModelImplementation.GetPropertyType(identifier, out returnType))
                    {
                        return base.GetPropertyType(identifier);
                    }
                    return returnType;
            }
        }
        #endregion

        #region ToString

        /// <inheritdoc/>
        public override string ToString()
        {
            // Classes deriving from ChannelBooleanLEDModel may set the Label.Text to a more useful description
            IPanelLabel label = this.ToPanelControl().Label;
            // With no panel label, the base class's text is used instead.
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
                // Reuses the first searchable the base model provides and only builds a
                // DefaultSearchableService when none exists, then lets the implementation add its
                // channel data to it.
                var searchableService = base.QueryService<NationalInstruments.SourceModel.ISearchable>().FirstOrDefault() ?? new DefaultSearchableService(this);
                var searchable = searchableService;
                _channelControlModelImplementation.UpdateISearchable(searchable);
                // Do NOT attempt to return new QueryResult<T>(this, baseResult) -- This would cause infinite recursion because the defToken is new and the base class returns its own token
                return new QueryResult<T>(searchable as T);
            }
            // The result is built from the channel implementation, and the base lookup is used
            // only when that result is empty.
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
        public virtual bool HasTextContent
        {
            get
            {
                // Always reports true for the LED, with no check of shape or state.
                return true;
            }
        }

    }
}
