using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using NationalInstruments.Hmi.Core.Screen;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Service to transfer the channel of a control when it is replaced
    /// </summary>
    [Export(typeof(ITransferPropertyService))]
    public class TransferChannelControlProperties : ITransferPropertyService
    {
        /// <summary>
        /// Copies the channel property from the control being replaced to the replacement control
        /// </summary>
        public void TransferProperties(UIModel toReplace, UIModel replacement)
        {
            // These names are matched as plain strings, so a renamed property is no longer carried
            // over.
            var propertiesToTransfer = new List<string> 
            {
                "Channel",
                "IsLabelBoundToChannel"
            };
            // The transfer runs only when both controls expose a channel control model.
            if (toReplace.GetChannelControlModel() != null && replacement.GetChannelControlModel() != null)
            {
                this.TransferProperties(toReplace, replacement, propertiesToTransfer);
            }
        }
    }
}
