using NationalInstruments.Common;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Platform strategy that treats holding data as "panning" and "zooming". That is, leaving data
    /// streaming in the background but failing to update the UI.
    /// </summary>
    public class PanZoomHoldDataStrategy : IHoldDataStrategy
    {
        /// <inheritdoc />
        public bool HideGraphToolsUnlessHeld { get; } = true;

        /// <inheritdoc />
        public void Initialize(IElementCreateInfo info, HmiGraphModel hmiGraphModel)
        {
            if (info.ForParse)
            {
                // Runs after parsing so the owner's component list is complete when searching for
                // the tools model.
                info.FixupRegistrar.RegisterPostParseFixup(hmiGraphModel, (_, __) => HideGraphToolsFixup(hmiGraphModel));
            }
        }

        private void HideGraphToolsFixup(HmiGraphModel hmiGraphModel)
        {
            // Only a GraphToolsModel that comes after this graph among the owner's components is
            // hidden; one listed earlier is ignored. Only the first match is hidden, because the
            // loop returns.
            var seenGraphModel = false;
            foreach (var component in hmiGraphModel.Owner.Components)
            {
                // Find the graph model as a component so we can search the rest of the components
                // for the graph tools model
                if (component == hmiGraphModel)
                {
                    seenGraphModel = true;
                }
                else if (component is GraphToolsModel graphTools && seenGraphModel)
                {
                    // Found the graph tools model, so hide it
                    graphTools.Visible = false;
                    return;
                }
            }
        }
    }
}
