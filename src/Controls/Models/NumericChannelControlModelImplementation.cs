using NationalInstruments.DataTypes;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.SourceModel;
using NationalInstruments.Restricted.DataTypes;
using System;
using NationalInstruments.Controls;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.PlatformFramework;
using NationalInstruments.PanelCommon.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Manages channel behavior and observes data engine state changes for numeric controls.
    /// </summary>
    /// <typeparam name="TOwner">The type of the owning numeric control model.</typeparam>
    public class NumericChannelControlModelImplementation<TOwner> : ChannelControlModelImplementation<TOwner>, INumericChannelControlModel
        where TOwner : NumericControlModel
    {
        /// <summary>
        /// Storage for the <see cref="ChannelScaleFactor"/> property.
        /// </summary>
        /// [[HIDDEN]]
        public static readonly PropertySymbol ChannelScaleFactorSymbol =
            UIModel.ExposePropertySymbol<TOwner>("ChannelScaleFactor", 1.0);

        /// <summary>
        /// Storage for the <see cref="ChannelOffset"/> property.
        /// </summary>
        /// [[HIDDEN]]
        public static readonly PropertySymbol ChannelOffsetSymbol =
            UIModel.ExposePropertySymbol<TOwner>("ChannelOffset", 0.0);
        
        /// <summary>
        /// Backing store for the latest unscaled channel value, which is channel value - offset/scaling factor.
        /// </summary>
        private double _latestChannelValueUnscaled;
        
        /// <summary>
        /// Initialize the NumericChannelControlModelImplementation.
        /// </summary>
        /// <param name="owningModel">RecommendedLimitsControlModel</param>
        public NumericChannelControlModelImplementation(TOwner owningModel)
            : base(owningModel)
        {
        }

        /// <summary>
        /// Gets the data type to be used when reading and writing the channel to or from its represented value.
        /// </summary>
        public override NIType ChannelRepresentationType => OwningModel.ValueType;

        /// <summary>
        /// Gets or sets the offset to be added to scaled channel data for display by the control or graph.
        /// </summary>
        /// <remarks>This property defaults to an offset of 0.0.</remarks>
        public double ChannelOffset
        {
            // Defaults to 0.0 when unset, so an unconfigured channel is shown without any shift.
            get { return OwningModel.ImmediateValueOrDefault<double>(ChannelOffsetSymbol); }
            set { OwningModel.SetOrReplaceImmediateValue(ChannelOffsetSymbol, value); }
        }

        /// <summary>
        /// Gets or sets the multiplier to be applied to channel data to scale it for display by the control or graph against the current system type's base units.
        /// </summary>
        /// <remarks>This property defaults to a multiplier of 1.0.</remarks>
        public double ChannelScaleFactor
        {
            // Defaults to 1.0 when unset, so an unconfigured channel is shown unscaled.
            get { return OwningModel.ImmediateValueOrDefault<double>(ChannelScaleFactorSymbol); ; }
            set { OwningModel.SetOrReplaceImmediateValue(ChannelScaleFactorSymbol, value); }
        }

        /// <summary>
        /// Gets or sets the data source binding string for data flowing into this model.
        /// </summary>
        public override string Channel
        {
            set
            {
                // The base setter runs first so the new channel is in place before units are
                // looked up.
                base.Channel = value;
                // Unit annotation needs a host to reach the active system reflector, and only
                // models that can show units get one.
                if (this.OwningModel?.Host != null && this.OwningModel is INumericModel m && m.CanShowUnitAnnotation)
                {
                    m.UnitAnnotation = this.OwningModel?.Host?.ActiveSystemReflector().GetUnits(value);
                }
            }
        }

        /// <summary>
        /// gets the value type of the model.
        /// </summary>
        public NIType ValueType => OwningModel.ValueType;

        #region Implementation overrides

        /// <summary>
        /// Determines if the changed property is one owned by this class. If it is, it updates itself. Any other
        /// property change is passed to the base class.
        /// </summary>
        /// <remarks>Both a base class and a subclass may update the same properties.</remarks>
        /// <param name="modelElement">The element whose property changed.</param>
        /// <param name="propertyName">The name of the property which changed.</param>
        /// <param name="transactionItem"></param>
        public override void PropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            // Only the transform changed, so the displayed value is recomputed from the cached raw
            // value without rereading the channel.
            if (propertyName == "ChannelOffset" || propertyName == "ChannelScaleFactor")
            {
                // after the update to the transform property, reevaluate the ChannelValue with the scaling factor and offset set
                ChannelValue = _latestChannelValueUnscaled * ChannelScaleFactor + ChannelOffset;
                // Returns early so the base class does not also handle these two properties.
                return;
            }
            base.PropertyChanged(modelElement, propertyName, transactionItem);
        }

        /// <summary>
        /// Gets the specified property type.
        /// </summary>
        /// <remarks>
        /// Validates the identifier is registered with the model and corresponds to a valid type. The out parameter
        /// is not modified if the identifier is not valid on this model or does not correspond to a valid type.
        /// The return value is true if the property was registered with the model and a valid type identified
        /// for that property. The return value is false otherwise.
        /// </remarks>
        /// <param name="identifier">The property identifier.</param>
        /// <param name="propertyType">The type of the identified property.</param>
        /// <returns><b>true</b> if the property symbol was recognized on this model and the out parameter is valid;
        /// otherwise, <b>false</b>.</returns>
        public override bool GetPropertyType(PropertySymbol identifier, out Type propertyType)
        {
            switch (identifier.Name)
            {
                // Both transform properties are doubles, matching their symbol defaults.
                case "ChannelOffset":
                    propertyType = typeof(double);
                    return true;
                case "ChannelScaleFactor":
                    propertyType = typeof(double);
                    return true;
                default:
                    return base.GetPropertyType(identifier, out propertyType);
            }
        }

        /// <summary>
        /// Gets the default value for the specified property.
        /// </summary>
        /// <remarks>
        /// Validates the identifier is registered with the model and corresponds to a valid default value.
        /// The out parameter is not modified if the identifier is not valid on this model or does not
        /// correspond to a valid default value. The return value is true if the property was registered with the
        /// model and a valid default value exist for that property. The return value is false otherwise.
        /// </remarks>
        /// <param name="identifier">The property identifier.</param>
        /// <param name="defaultValue">The default value of the specified property.</param>
        /// <returns><c>false</c> if the property symbol was not recognized on this model or no valid default
        /// exists for that property; otherwise, <c>true</c>.</returns>
        public override bool GetDefaultValue(PropertySymbol identifier, out object defaultValue)
        {
            switch (identifier.Name)
            {
                // Must match the defaults registered on the symbols: 1.0 for scale, 0.0 for
                // offset.
                case "ChannelScaleFactor":
                    defaultValue = 1.0;
                    return true;
                case "ChannelOffset":
                    defaultValue = 0.0;
                    return true;
                default:
                    return base.GetDefaultValue(identifier, out defaultValue);
            }
        }

        #region Retrieving Channel Values
        /// <summary>
        /// Coerces an <see cref="ITagValue"/> into the expected type and passes it off to the existing handler.
        /// </summary>
        /// <param name="value">The value read from the channel.</param>
        protected override void OnChannelValueChange(ITagValue value)
        {
            // Expandability:  We're forced to use the value as a double, but there are UINumerics that we'll want
            // to support at some level.  The user already has to deal with some truncation, so any problems with
            // type coercion are already understood by the developers using the feature.
            try
            {
                // The raw value is cached so later scale or offset edits can re-apply the
                // transform without a new sample.
                _latestChannelValueUnscaled = value.TagToDouble();
                // Display value is raw × scale + offset; raw 4 with scale 2.5 and offset 1 gives
                // 11. The timestamp of the incoming sample is kept.
                base.OnChannelValueChange(TagFactory.CreateTag(value.Timestamp, _latestChannelValueUnscaled * ChannelScaleFactor + ChannelOffset));
                // A successful read clears any earlier conversion error reported under this
                // category.
                this.ClearMessageByCategory("GetChannelException");
            }
            catch (ConvertDataException exception)
            {
                // A value that cannot become a double is reported as a message instead of being
                // thrown to the caller.
                this.ReportSetChannelErrorMessage("GetChannelException", exception);
            }
        }
        #endregion
        #region Setting Channel Values
        /// <summary>
        /// Set the Channel value coming from the graphical Control.
        /// As channel property is read only, we write the value as _latestChannelValueUnscaled
        /// and also update the graph with it through the ChannelValue property.
        /// </summary>
        /// <param name="newChannelValue">New Channel Value</param>
        public override void SetChannelValue(object newChannelValue)
        {
            // if the ChannelScaleFactor is 0, we don't want to divide by zero
            if (ChannelScaleFactor != 0)
            {
                // unscale the channel by the offset and scalingfactor, so when reading it back it isn't doubled
                // THEN write value to channel
                _latestChannelValueUnscaled = (((double)ConversionHelper.ConvertToDouble(newChannelValue)) - ChannelOffset) / ChannelScaleFactor;
            }

            // write the user's control to the channel (the desired change channel value change)
            base.SetChannelValue(_latestChannelValueUnscaled);

            // update the conrol graphically
            ChannelValue = newChannelValue;
        }

        #endregion
        #endregion //Implementation overrides
    }
}
