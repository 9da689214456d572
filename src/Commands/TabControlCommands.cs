using NationalInstruments.Controls.Shell;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Commands
{
    /// <summary>
    /// Command to support the Configure Brush action for the tab control.
    /// </summary>
    public static class TabControlCommands
    {
        /// <summary>
        /// Gets a single PropertySymbolCommand for the Background Brush using the TargetProperty of VisualModel.BackgroundSymbol.
        /// </summary>
        public static readonly PropertySymbolCommand BackgroundBrushCommand = 
            new PropertySymbolCommand(VisualModel.BackgroundSymbol, UIModelPropertySymbolDataModel.GetCreator())
        {
            LabelTitle = LocalizedStrings.TabControlCommands_BackgroundBrushCommand_LabelTitle,
            UniqueId = "NI.TabControlCommands:FillBrushCommand",
            Converter = new BrushToSMBrushConverter() { ConvertToSMBrush = false }
        };
    }
}
