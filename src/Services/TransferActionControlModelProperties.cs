using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using NationalInstruments.Hmi.Core.Screen;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Service to transfer action properties when a control is replaced
    /// </summary>
    [Export(typeof(ITransferPropertyService))]
    public class TransferActionControlModelProperties : ITransferPropertyService
    {
        /// <summary>
        /// Copies the action properties from the control being replaced to the replacement control
        /// </summary>
        public void TransferProperties(UIModel toReplace, UIModel replacement)
        {
            // These are property names, matched as text. If a property is renamed on the models,
            // it silently stops being transferred.
            var propertiesToTransfer = new List<string>
            {
                "Action",
                "ActionType",
                "CommandLine",
                "Description",
                "IsLabelBoundToAction"
            };

            // Both controls must be action controls, or nothing is copied.
            if (toReplace is IActionControlModel && replacement is IActionControlModel)
            {
                this.TransferProperties(toReplace, replacement, propertiesToTransfer);
            }
        }
    }
}
