using System;

using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.Restricted.DataTypes;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Standard implementation of the channel control models.
    /// </summary>
    /// <typeparam name="TOwner">The type of the owning model.</typeparam>
    public class BooleanRangeChannelControlModelImplementation<TOwner> : BooleanChannelControlModelImplementation<TOwner>
        where TOwner : VisualModel, IBooleanRangeBehavior
    {
        /// <summary>
        /// 'BooleanRangeBehavior' property symbol.
        /// </summary>
        public static readonly PropertySymbol BooleanRangeBehaviorSymbol = UIModel.ExposePropertySymbol<TOwner>("BooleanRangeBehavior", BooleanRangeBehaviorState.TrueNotEqualTo);

        /// <summary>
        /// 'LowerBound' property symbol.
        /// </summary>
        public static readonly PropertySymbol LowerBoundSymbol = UIModel.ExposePropertySymbol<TOwner>("LowerBound", 0.0);

        /// <summary>
        /// 'UpperBound' property symbol.
        /// </summary>
        public static readonly PropertySymbol UpperBoundSymbol = UIModel.ExposePropertySymbol<TOwner>("UpperBound", double.PositiveInfinity);

        /// <summary>
        /// 'SingleBound' property symbol.
        /// </summary>
        public static readonly PropertySymbol SingleBoundSymbol = UIModel.ExposePropertySymbol<TOwner>("SingleBound", 0.0);

        /// <summary>
        /// 'CanLatch' property symbol.
        /// </summary>
        public static readonly PropertySymbol CanLatchSymbol = UIModel.ExposePropertySymbol<TOwner>("CanLatch", false);

        /// <summary>
        /// 'IsLatched' property symbol.
        /// </summary>
        public static readonly PropertySymbol IsLatchedSymbol = UIModel.ExposeNonPersistedPropertySymbol<TOwner>("IsLatched", false);

        /// <summary>
        /// Last channel value seen, kept so that a change to the behavior or a bound can
        /// re-evaluate the output at once without waiting for the next sample. It starts at 0.0
        /// before any sample arrives.
        /// </summary>
        private double _latestChannelValue = default(double);

        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanRangeChannelControlModelImplementation{TOwner}"/> class.
        /// </summary>
        /// <param name="owningModel">The model which owns this model implementation.</param>
        public BooleanRangeChannelControlModelImplementation(TOwner owningModel)
            : base(owningModel)
        {
        }

        #region Properties
        /// <summary>
        /// Gets or sets the BooleanRangeBehavior for this channel model.
        /// </summary>
        public BooleanRangeBehaviorState BooleanRangeBehavior
        {
            get
            {
                // Input-direction controls always report TrueNotEqualTo here, whatever value is
                // stored.
                if (OwningModel.GetDirection() == Directionality.Input)
                {
                    return BooleanRangeBehaviorState.TrueNotEqualTo;
                }

                return OwningModel.ImmediateValueOrDefault<BooleanRangeBehaviorState>(BooleanRangeBehaviorSymbol);
            }

            set
            {
                OwningModel.SetOrReplaceImmediateValue(BooleanRangeBehaviorSymbol, value);

                // Re-runs the conversion with the cached value so the displayed state follows the
                // new behavior immediately. The call is skipped while latched, because
                // OnChannelValueChange returns early.
                OnChannelValueChange(TagFactory.CreateTag(_latestChannelValue));
            }
        }

        /// <summary>
        /// Gets or sets the lower bound for BooleanRangeBehavior in this channel model.
        /// </summary>
        public double LowerChannelBound
        {
            get
            {
                return OwningModel.ImmediateValueOrDefault<double>(LowerBoundSymbol);
            }

            set
            {
                OwningModel.SetOrReplaceImmediateValue(LowerBoundSymbol, value);

                // Same re-evaluation as for the behavior. The bounds are not checked against each
                // other, so a lower bound above the upper bound makes TrueInsideBounds never true.
                OnChannelValueChange(TagFactory.CreateTag(_latestChannelValue));
            }
        }

        /// <summary>
        /// Gets or sets the upper bound for BooleanRangeBehavior in this channel model.
        /// </summary>
        public double UpperChannelBound
        {
            get
            {
                return OwningModel.ImmediateValueOrDefault<double>(UpperBoundSymbol);
            }

            set
            {
                OwningModel.SetOrReplaceImmediateValue(UpperBoundSymbol, value);

                OnChannelValueChange(TagFactory.CreateTag(_latestChannelValue));
            }
        }

        /// <summary>
        /// Gets or sets the exact bound for BooleanRangeBehavior in this channel model.
        /// </summary>
        public double SingleChannelBound
        {
            get
            {
                // Input-direction controls report 0.0 as the single bound, matching the forced
                // TrueNotEqualTo behavior.
                if (OwningModel.GetDirection() == Directionality.Input)
                {
                    return 0.0;
                }

                return OwningModel.ImmediateValueOrDefault<double>(SingleBoundSymbol);
            }

            set
            {
                OwningModel.SetOrReplaceImmediateValue(SingleBoundSymbol, value);

                OnChannelValueChange(TagFactory.CreateTag(_latestChannelValue));
            }
        }

        /// <summary>
        /// Gets or sets whether the output state be latched after reaching the target state.
        /// </summary>
        public bool CanLatch
        {
            get
            {
                return OwningModel.ImmediateValueOrDefault<bool>(CanLatchSymbol);
            }

            set
            {
                OwningModel.SetOrReplaceImmediateValue(CanLatchSymbol, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the output state is currently latched.
        /// </summary>
        public bool IsLatched
        {
            get
            {
                return OwningModel.ImmediateValueOrDefault<bool>(IsLatchedSymbol);
            }

            set
            {
                OwningModel.SetOrReplaceImmediateValue(IsLatchedSymbol, value);
            }
        }
        #endregion


        #region Event Handlers

        /// <summary>
        /// Performs any control specific updates when the value of the channel changes.
        /// </summary>
        /// <param name="value">The new value for the channel.</param>
        protected override void OnChannelValueChange(ITagValue value)
        {
            // While latched, incoming values are ignored entirely, including updates to
            // _latestChannelValue. Only clearing IsLatched or CanLatch lets updates through again.
            if (OwningModel.CanLatch && OwningModel.IsLatched)
            {
                return;
            }

            try
            {
                bool convertedValue = false;
                // Reading the value can throw ConvertDataException; in that case no output is sent
                // and the error is reported instead.
                _latestChannelValue = value.TagToDouble();

                // This reads the stored symbol directly, not the BooleanRangeBehavior property, so
                // the Input-direction override does not apply here. An unlisted state leaves the
                // output false.
                switch (OwningModel.ImmediateValueOrDefault<BooleanRangeBehaviorState>(BooleanRangeBehaviorSymbol))
                {
                    case BooleanRangeBehaviorState.TrueInsideBounds:
                        // Both bounds are exclusive. With lower 0 and upper 10, a value of 5 is
                        // true and values of 0 or 10 are false. The default upper bound of
                        // +infinity makes every value above the lower bound true.
                        convertedValue = (OwningModel.ImmediateValueOrDefault<double>(UpperBoundSymbol) > _latestChannelValue) && (_latestChannelValue > OwningModel.ImmediateValueOrDefault<double>(LowerBoundSymbol));
                        break;
                    case BooleanRangeBehaviorState.TrueOutsideBounds:
                        // Also exclusive, so values exactly on a bound are neither inside nor
                        // outside. With bounds 0 and 10, a value of 10 is false in both modes.
                        convertedValue = (OwningModel.ImmediateValueOrDefault<double>(UpperBoundSymbol) < _latestChannelValue) || (_latestChannelValue < OwningModel.ImmediateValueOrDefault<double>(LowerBoundSymbol));
                        break;
                    case BooleanRangeBehaviorState.TrueEqualTo:
                        // Equality uses an absolute tolerance of 1e-6. With a bound of 2.0, the
                        // value 2.0000005 counts as equal and 2.00001 does not. A NaN value is
                        // never equal.
                        convertedValue = Math.Abs(OwningModel.ImmediateValueOrDefault<double>(SingleBoundSymbol) - _latestChannelValue) < 1e-6;
                        break;
                    case BooleanRangeBehaviorState.TrueNotEqualTo:
                        // Exact negation of TrueEqualTo, so a NaN value reads as true.
                        convertedValue = !(Math.Abs(OwningModel.ImmediateValueOrDefault<double>(SingleBoundSymbol) - _latestChannelValue) < 1e-6);
                        break;
                }

                // The boolean is forwarded as a 1/0 tag with the original sample timestamp. The
                // error category is cleared only after a successful conversion.
                base.OnChannelValueChange(TagFactory.CreateTag(value.Timestamp, convertedValue ? 1 : 0));
                ClearMessageByCategory("GetChannelException");
            }
            catch (ConvertDataException e)
            {
                ReportSetChannelErrorMessage("GetChannelException", e);
            }
        }
        #endregion
    }
}
