using System.Windows;
using NationalInstruments.Controls;
using NationalInstruments.Hmi.Core.ApplicationSettings;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Design;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Represents a ChartViewModel.
    /// </summary>
    [ExposedType(typeof(LongHistoryGraphModel))]
    public class LongHistoryGraphViewModel : DecimatedGraphViewModel
    {
        private const double SecondsPerMinute = 60.0;

        /// <summary>
        ///  Gets the maximum visibility
        /// </summary>
        public override double MaxVisibility
        {
            get
            {
                // Always read from application settings for the host, so the long-term history
                // length setting is the only source of this value.
                return EngineHistoryApplicationSettings.GetLongTermHistoryLength(Host);
            }
        }

        /// <summary>
        /// Returns if model is of long term type. 
        /// </summary>
        protected override bool IsLongTerm { get; } = true;

        /// <summary>Initializes a new instance of the <see cref="LongHistoryGraphViewModel" /> class.</summary>
        /// <param name="model">The model.</param>
        public LongHistoryGraphViewModel(LongHistoryGraphModel model) : base(model)
        {
        }

        /// <summary>
        /// Gets the length of the historical buffer. 
        /// This value indicates how much data the graph control can keep in memory.
        /// </summary>
        public override double BufferLength
        {
            // Returns the same setting as MaxVisibility, so the buffer keeps exactly the visible
            // span.
            get { return EngineHistoryApplicationSettings.GetLongTermHistoryLength(Host); }
        }

        /// <summary>
        /// Helper for History Group Content
        /// </summary>
        protected override void HistoryGroupContentHelper(ICommandPresentationContext context)
        {
            // Converts seconds to the minutes shown in the menu; for example, 7200 becomes 120.
            HmiGraphCommands.AddDataHistoryCommand(context, MaxVisibility / SecondsPerMinute,
                LocalizedStrings.HmiGraphCommands_LongHistoryLengthUnits, HmiGraphCommands.ChartVisibleRangeCommand);
        }
    }
}
