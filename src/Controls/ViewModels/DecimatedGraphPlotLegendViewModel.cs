using NationalInstruments.Core;
using NationalInstruments.Controls;
using NationalInstruments.SourceModel;
using NationalInstruments.Hmi.Core.Resources;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// View model class that represents the Decimated Graph Plot Legend in the Hmi experience.
    /// </summary>
    public class DecimatedGraphPlotLegendViewModel : HmiGraphPlotLegendViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="model">Model for the plot legend</param>
        public DecimatedGraphPlotLegendViewModel(Element model)
            : base(model)
        {            
        }
        
        /// <inheritdoc />
        protected override void OnBoundViewChanged(PlatformVisual oldView)
        {
            base.OnBoundViewChanged(oldView);

            // This runs on every bound-view change, so each new legend element gets its handler
            // cleared. Without an element there is nothing to clear.
            if (PlotLegendElement == null)
            {
                return;
            }

            //We want to disable the remove plot option in the context menu of the plot legend.
            PlotLegendCommandHost.SetChangePlotsHandler(PlotLegendElement, null);
        }
    
        /// <inheritdoc />
        protected override void OnCreateContextMenu(CreateContextMenuRoutedEventArgs args)
        {
            base.OnCreateContextMenu(args);
            // The separator keeps the channel-removal item apart from the base menu entries.
            // Removal stays available here under a channel-specific label.
            args.Add(new ShellCommandInstance(CommandHelpers.SeparatorItem));
            args.Add(new ShellCommandInstance(DeletePlotCommand.SetLabelTitle(LocalizedStrings.PlotLegendCommands_RemoveChannel)));
        }
    }
}
