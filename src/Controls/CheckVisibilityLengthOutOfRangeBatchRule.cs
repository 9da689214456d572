/*
 * Checks each screen-model transaction after schema change handlers run. It reacts to a horizontal
 * decimated graph axis's Range or an XY graph's XYHistoryLength. It compares the requested visible
 * length with the model's allowed maximum, then posts or clears an error message on the graph.
 * Both checks also enlist a non-persisted editor change so that a redo repeats the comparison.
 * Messages are added and cleared on a UI activity, matched by a category string that includes the
 * maximum.
 */
namespace NationalInstruments.Hmi.Core.Controls
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using NationalInstruments;
    using NationalInstruments.Controls.Primitives;
    using NationalInstruments.CommonModel;
    using NationalInstruments.Core;
    using NationalInstruments.Hmi.Core.Controls.Models;
    using NationalInstruments.Hmi.Core.Resources;
    using NationalInstruments.Hmi.Core.Screen;
    using NationalInstruments.MocCommon.SourceModel;
    using NationalInstruments.SourceModel;

    /// <summary>
    /// Batch rule that checks for the visibility length of the bound data exceeding the internal maximum.
    /// </summary>
    [ExportBatchRuleFactory(typeof(BaseScreenModel))]
    public sealed class CheckVisibilityLengthOutOfRangeBatchRuleFactory
        : BatchRuleFactory<CheckVisibilityLengthOutOfRangeBatchRule>
    {
    }

    /// <summary>
    /// Batch rule that checks for the visibility length of the bound data exceeding the internal maximum.
    /// </summary>
    public class CheckVisibilityLengthOutOfRangeBatchRule : BatchRule
    {
        /// <inheritdoc />
        public override ModelBatchRuleExecuteLevels InitializeForTransaction(IRuleInitializeContext context)
        {
            // Running after schema change handlers means the model values read here already
            // reflect those handlers.
            return ModelBatchRuleExecuteLevels.AfterSchemaChangeHandlers;
        }

        /// <inheritdoc />
        protected override void Execute(TransactionItem item, IRuleExecuteContext context)
        {
            // Each check returns early unless the item targets its own model type and property, so
            // both can be called for every item.
            CheckDecimatedGraphAxisModelVisibilityLength(item);
            CheckXYGraphModelVisibilityLength(item);
        }

        private static void CheckDecimatedGraphAxisModelVisibilityLength(TransactionItem item)
        {
            // Only Range changes on horizontal axes are checked; vertical axes and other
            // properties are ignored.
            if (!(item.TargetElement is DecimatedGraphAxisModel graphAxisModel) ||
                graphAxisModel.Orientation != SMOrientation.Horizontal || 
                item.PropertyName != nameof(DecimatedGraphAxisModel.Range))
            {
                return;
            }

            // These casts require Range changes to arrive as PropertyExpressionTransactionItem
            // carrying IRange values; any other item type throws InvalidCastException here.
            var currentValue = (IRange)((PropertyExpressionTransactionItem)item).NewValue;
            var oldValue = (IRange)((PropertyExpressionTransactionItem)item).OldValue;
            var maximum = (double)currentValue.GetMaximum();

            // The enlisted change persists nothing; it exists so that its callback runs on redo
            // and checks again against the axis's current MaximumTimeAxisRange.
            graphAxisModel.TransactionRecruiter.EnlistNonPersistedEditorChange(
                nameof(DecimatedGraphAxisModel.Range),
                oldValue,
                null,
                (value, reason) =>
                {
                    if (reason == TransactionItemCallbackReason.Redo)
                    {
                        var desiredMax = (double)value.GetMaximum();
                        CheckForOutOfRangeError(
                            OwnerAsDecimatedGraphModel(graphAxisModel),
                            graphAxisModel.MaximumTimeAxisRange,
                            desiredMax);
                    }
                },
                TransactionHints.Semantic);

            // This is the check for the change being committed now; the callback above only covers
            // redo.
            CheckForOutOfRangeError(
                OwnerAsDecimatedGraphModel(graphAxisModel),
                graphAxisModel.MaximumTimeAxisRange,
                maximum);
        }

        private static void CheckXYGraphModelVisibilityLength(TransactionItem item)
        {
            if (!(item.TargetElement is XYGraphModel xyGraphModel) ||
                item.PropertyName != nameof(XYGraphModel.XYHistoryLength))
            {
                return;
            }

            var expressionItem = (PropertyExpressionTransactionItem)item;
            var desiredDuration = (double)expressionItem.NewValue;
            var oldDuration = (double?)expressionItem.OldValue;
            // With no old value, the property's default for this model is used as the previous
            // value passed to the enlisted change.
            var previousDesiredMaximum = oldDuration ?? (double)expressionItem.Property.GetDefaultValue(xyGraphModel);

            xyGraphModel.TransactionRecruiter.EnlistNonPersistedEditorChange(
                nameof(XYGraphModel.XYHistoryLength),
                previousDesiredMaximum,
                desiredDuration,
                (value, reason) =>
                {
                    if (reason == TransactionItemCallbackReason.Redo)
                    {
                        // On redo this checks the reapplied desiredDuration.
                        CheckForOutOfRangeError(
                            xyGraphModel,
                            xyGraphModel.MaximumAllowedXYHistoryLength,
                            desiredDuration);
                    }
                },
                TransactionHints.Semantic);

            CheckForOutOfRangeError(
                xyGraphModel,
                xyGraphModel.MaximumAllowedXYHistoryLength,
                desiredDuration);
        }

        private static DecimatedGraphModel OwnerAsDecimatedGraphModel(DecimatedGraphAxisModel graphAxisModel)
        {
            // The owner is read under the model read lock and cast directly, so an owner of
            // another type throws InvalidCastException.
            using (graphAxisModel.AcquireModelReadLock())
            {
                return (DecimatedGraphModel)graphAxisModel.Owner;
            }
        }

        /// <summary>
        /// Checks to see if the user's desired maximum is greater than the constrained maximum.
        /// If it is greater, it shows an error message telling the user that they are asking for
        /// more than the data has to offer.  It also clears the error message if the desired
        /// maximum is less than the constrained maximum.
        /// </summary>
        /// <param name="graphModel">The associated graph element.</param>
        /// <param name="max">The value of the inner max view property.</param>
        /// <param name="desiredMax">The user's desired maximum visible value.</param>
        public static void CheckForOutOfRangeError(DecimatedGraphModel graphModel, double max, double desiredMax)
        {
            // The category text embeds max, so a message posted with max 10 has a different
            // category from one built with max 20, and clearing removes only the category built
            // from the current max.
            var category = string.Format(
                CultureInfo.CurrentCulture,
                LocalizedStrings.HmiGraphCommand_VisibleLengthExceedsHistoryLengthError,
                Environment.NewLine,
                max);

            // With no graph, nothing is reported or cleared.
            if (graphModel == null)
            {
                return;
            }

            // Equal values count as within range. For example, desiredMax 10 with max 10 takes the
            // clear branch.
            if (desiredMax > max)
            {
                // The activity is started and not awaited, so this method returns before the
                // message appears.
                graphModel.Host.GetSharedExportedValue<ScheduledActivityManager>()
                    .RunUIActivityAsync("Report error message", () =>
                    {
                        // The graph may have left the model tree before the activity runs; in that
                        // case nothing is reported.
                        if (!graphModel.Rooted)
                        {
                            return;
                        }

                        var localMessage = new Message(
                            graphModel,
                            graphModel,
                            MessageSeverity.Error,
                            category,
                            MessageDescriptor.Empty);

                        // check if this message is already showing
                        var messages = graphModel.MessageScope;

                        // Messages lacking a category or source are skipped, and the report is
                        // dropped if one with the same category and this graph as source already
                        // exists. This keeps repeated edits from stacking duplicate errors.
                        if (messages.AllMessages.Where(m => m.Message.Category != null &&
                                    m.Message.OriginatingSource != null)
                                .Any(
                                        m =>
                                            m.Message.Category.Equals(category) &&
                                            m.Message.OriginatingSource.Equals(graphModel)))
                        {
                            return;
                        }

                        graphModel.ReportMessage(localMessage);
                    }).IgnoreAwait();
            }
            else
            {
                graphModel.Host.GetSharedExportedValue<ScheduledActivityManager>()
                    .RunUIActivityAsync("Clear error message", () =>
                    {
                        if (!graphModel.Rooted)
                        {
                            return;
                        }

                        var messages = graphModel.MessageScope;
                        // Only messages of this category raised for this graph are cleared, and a
                        // null MessageScope skips the clear.
                        messages?.AllMessages.ClearByCategory(category, graphModel);
                    }).IgnoreAwait();
            }
        }
    }
}
