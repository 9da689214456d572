/*
 * Chart axis view model that runs the graph axis view setup and then marks the Scale view as
 * belonging to a chart. The view must be a Scale, or the cast throws.
 */
using NationalInstruments.Controls.Primitives;
using NationalInstruments.Hmi.Core.Controls.Models;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Runtime view model for chart axes.
    /// </summary>
    public class HmiChartAxisViewModel : HmiGraphAxisViewModel
    {
        /// <inheritdoc />
        public HmiChartAxisViewModel(HmiChartAxisModel model)
            : base(model) { }

        /// <inheritdoc />
        protected override void InitializeView(object view)
        {
            base.InitializeView(view);
            AxisHelpers.SetOwnerIsChart((Scale)view, true);
        }
    }
}
