using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.SourceModel;
using NationalInstruments.Controls;
using NationalInstruments.Hmi.Core.SystemReflection;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
	/// <summary>
	/// This rule coerces a numeric control's model range so its minimum and maximum are
	/// within the channel's range (coerced so that the minimum and maximum is as close
	/// as possible to the original).
	/// </summary>
	/// <remarks> This is a post-process rule because it changes values based upon combinations of 
	/// multiple property changes, It should not be changing the values of other non-coercion rules, and 
	/// so for this reason it is done as a post rule.</remarks>
	[ExportBatchRuleFactory(typeof(BaseScreenModel))]
	internal sealed class NumericControlMinimumMaximumBatchRuleFactory : BatchRuleFactory<NumericControlMinimumMaximumBatchRule>
	{
		// This parameterless constructor must be public for parser-loading reason.
		public NumericControlMinimumMaximumBatchRuleFactory()
		{
		}
	}

	internal class NumericControlMinimumMaximumBatchRule : BatchRule
	{
		/// <summary>
		/// This runs as a post rule, so it sees the combined result of all property changes in the
		/// transaction.
		/// </summary>
		public override ModelBatchRuleExecuteLevels InitializeForTransaction(IRuleInitializeContext context)
		{
			// Post-execute on top-level TargetElement in the transaction and inline element, e.g. dependent control
			return ModelBatchRuleExecuteLevels.PostExecuteOnTopLevelTargetElement | ModelBatchRuleExecuteLevels.PostExecuteOnInlineElement;
		}

		protected override void Execute(TransactionItem item, IRuleExecuteContext context)
		{
			// Elements that are not numeric controls, or controls with no channel reflector, are
			// ignored.
			var numericControl = item.TargetElement as NationalInstruments.Controls.SourceModel.NumericControlModel;

			var service = numericControl?
				.Definition?
				.ReferencingEnvoy?
				.QueryService<NationalInstruments.Hmi.Core.SystemReflection.IChannelPropertiesReflector>()
				.FirstOrDefault();
			
			if (service == null)
			{
				return;
			}

			if (!(item is PropertyExpressionTransactionItem)) return;
			// Only changes to the limits or to the channel scaling can move the range out of
			// bounds.
			if (!new List<string>(){"Minimum", "Maximum", "ChannelScaleFactor", "ChannelOffset"}.Contains(item.PropertyName)) return;
			var channelModel = numericControl.GetNumericChannelControlModel();
			if (channelModel == null) return;
			CoerceRange(channelModel, service, numericControl);

		}


			/// <summary>
			/// Coerces the minimum, maximum of the numeric control so they are always between the representation's min and the
			/// representation's max. If the new min/max are out of range then coerce so that they are as close to the new min/max
			/// as possible.
			/// </summary>
			/// <param name="channelModel"></param>
			/// <param name="service"></param>
			/// <param name="numericModel"></param>
			private static void CoerceRange(INumericChannelControlModel channelModel, IChannelPropertiesReflector service, NumericControlModel numericModel)
		{
			// Get channel min/max
			var range = service.GetChannelRange(channelModel.Channel);
			// Scale the channel range (which is in representation units) to UI units.
			// If the channel doesn't have scale or offsets applied (i.e. it is using 1,0) then the new range
			// will be the same as the input range.
			var channelScaledRange = ScreenReflectionService.ApplyScaleAndOffsetToRange(channelModel, range);

			double originalMinimum;
			double originalMaximum;
			ScreenReflectionService.GetModelRangeAsDouble(numericModel, out originalMinimum, out originalMaximum);

			// The width is kept where possible, so the range is shifted before it is clipped.
			var previousRange = originalMaximum - originalMinimum;

			// Determine if the minimum or maximum needs to be coerced, and coerce to range as close to the original range as possible.
			if (originalMinimum < channelScaledRange.Minimum)
			{
				// For example, with a channel range of 0..100 and control range -10..40 (width
				// 50), the range shifts to 0..50.
				originalMaximum = channelScaledRange.Minimum + previousRange;
			}
			if (originalMaximum > channelScaledRange.Maximum)
			{
				// For example, with a channel range of 0..100 and control range 80..130, the range
				// shifts to 50..100.
				originalMinimum = channelScaledRange.Maximum - previousRange;
			}
			// In case the range was too big to fit the new one, recoerce the other endpoint of the range.
			if (originalMinimum < channelScaledRange.Minimum)
			{
				// A range wider than the channel, such as -10..200 against 0..100, ends up clipped
				// to 0..100.
				originalMinimum = channelScaledRange.Minimum;
			}
			if (originalMaximum > channelScaledRange.Maximum)
			{
				originalMaximum = channelScaledRange.Maximum;
			}
			ScreenReflectionService.SetModelRangeFromDouble(numericModel, originalMinimum, originalMaximum);
		}
	}
}
