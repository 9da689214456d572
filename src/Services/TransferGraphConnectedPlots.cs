using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;
using System.ComponentModel.Composition;
using NationalInstruments.Hmi.Core.Screen;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Service to transfer graph plot information including bindings when a control is replaced
    /// </summary>
    [Export(typeof(ITransferPropertyService))]
    public class TransferGraphConnectedPlots : ITransferPropertyService
    {
        /// <summary>
        /// Copies the bindings from the control being replaced to the replacement control and transfers the plots
        /// </summary>
        public void TransferProperties(UIModel toReplace, UIModel replacement)
        {
            var originalGraph = toReplace as HmiGraphModel;
            var replacementGraph = replacement as HmiGraphModel;

            // Both controls must be graphs. A replacement between a graph and any other kind of
            // control leaves the plots and bindings alone.
            if (originalGraph == null || replacementGraph == null)
            {
                // only applies to graphs
                return;
            }

            // The original graph is passed in together with the replacement, and the replacement
            // graph handles the plot and binding transfer itself.
            replacementGraph.OnReplacement(originalGraph, replacementGraph);
        }
    }
}
