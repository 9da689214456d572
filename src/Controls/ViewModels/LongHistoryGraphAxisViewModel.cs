using NationalInstruments.Controls;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.SourceModel;
using System.Windows;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Represents a long history graph axis view model.
    /// </summary>
    [ExposedType(typeof(HmiGraphAxisModel))]
    public class LongHistoryGraphAxisViewModel : DecimatedGraphAxisViewModel
    {
        private const double SecondsPerMinute = 60.0;

        /// <summary>
        /// Initializes a new instance of the <see cref="LongHistoryGraphAxisViewModel" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public LongHistoryGraphAxisViewModel(HmiGraphAxisModel model) : base(model)
        {
        }

        /// <summary>
        /// Adds Data History Config to context menu
        /// </summary>
        protected override void HistoryGroupContentHelper(ICommandPresentationContext context)
        {
            // The cast assumes the parent view model is an HmiGraphViewModel; any other parent
            // throws here.
            var xAxisMax = ((HmiGraphViewModel)ParentViewModel).MaxVisibility;
            // History length is in seconds and shown in minutes; for example, 3600 becomes 60.
            HmiGraphCommands.AddDataHistoryCommand(context, xAxisMax / SecondsPerMinute,
                LocalizedStrings.HmiGraphCommands_LongHistoryLengthUnits, HmiGraphCommands.ChartVisibleRangeCommand);
        }
    }
}
