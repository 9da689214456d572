using NationalInstruments.Controls;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// ViewModel for Chart Plots
    /// </summary>
    public class HmiChartPlotViewModel : HmiGraphPlotViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HmiChartPlotViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public HmiChartPlotViewModel(Element model) : base(model)
        {
        }

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);
            using (context.AddConfigurationPaneContent())
            {
                using (context.AddGroup(NationalInstruments.Design.ConfigurationPaneCommands.BehaviorGroupCommand))
                {
                    context.Add(HmiChartPlotCommands.ChartHistoryLengthMatchesChartCommand);
                    // History length is an unsigned 32-bit value limited to 1 through 10,000,000,
                    // so a chart always keeps at least one point.
                    context.Add(HmiChartPlotCommands.ChartHistoryLengthCommand, new NumericTextBoxFactory(NITypes.UInt32, Range.Create(1u, HmiChartViewModel.HistoryLengthCap)));
                }
            }
        }

        /// <summary>
        /// Used by the Plot commands, this gets the HmiChartPlotModel as the Model is static and can't be casted.
        /// </summary>
        public HmiChartPlotModel PlotModel => (HmiChartPlotModel)Model;
    }
}
