using System.ComponentModel.Composition;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Defines a <see cref="BatchRuleFactory{ControlContainerMinimumSizeRule}"/> for the <see cref="BaseScreenModel"/> model.
    /// </summary>
    [ExportBatchRuleFactory(typeof(BaseScreenModel))]
    [PartMetadata("ExportIdentifier", ControlContainerMinimumSizeRuleFactory.ExportIdentifierKey)]
    public sealed class ControlContainerMinimumSizeRuleFactory : BatchRuleFactory<ControlContainerMinimumSizeRule>
    {
        /// <summary>
        /// The Export identifier key.
        /// </summary>
        public const string ExportIdentifierKey = "{51A9A1EB-C0B5-4588-8681-E1D5D5FEE817}";
    }
}
