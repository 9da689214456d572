/*
 * An axis view model for decimated graphs. On horizontal axes only, it adds a data-history length
 * setting to the configuration pane and an auto-scale command to the context menu. Vertical axes
 * behave exactly like the base axis.
 */
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    public class DecimatedGraphAxisViewModel : HmiGraphAxisViewModel
    {
        public DecimatedGraphAxisViewModel(HmiGraphAxisModel model) : base(model)
        {
        }

        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            // The base content is added first, so the history setting appears after it.
            base.CreateCommandContent(context);

            using (context.AddConfigurationPaneContent())
            {
                if (AxisModel.Orientation == SMOrientation.Horizontal)
                {
                    HistoryGroupContentHelper(context);
                }
            }
        }

        public override IEnumerable<string> FilterContextMenuCommands()
        {
            if (this.AxisModel.Orientation == SMOrientation.Horizontal)
            {
                // The base sequence is copied into a list so the auto-scale command can be
                // appended.
                List<string> commands = base.FilterContextMenuCommands().ToList();
                commands.Add(NationalInstruments.Controls.ScaleLegendCommandHost.DoAutoScaleCommandId);
                return commands;
            }

            return base.FilterContextMenuCommands();
        }

        protected virtual void HistoryGroupContentHelper(ICommandPresentationContext context)
        {
            // The cast assumes the parent is an HmiGraphViewModel. Its MaxVisibility value caps
            // the history length offered.
            double maxHistoryLength = ((HmiGraphViewModel)ParentViewModel).MaxVisibility;
            HmiGraphCommands.AddDataHistoryCommand(context, maxHistoryLength, LocalizedStrings.HmiGraphCommands_HighSpeedHistoryLengthUnits, HmiGraphCommands.ChartVisibleRangeCommand);
        }
    }
}
