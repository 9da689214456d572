using NationalInstruments.Common;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Platform strategy for handling what to do when a user holds data. Currently, this strategy
    /// does nothing, but this pattern allows us to streamline upgrades in the future.
    /// </summary>
    public class PlatformHoldDataStrategy : IHoldDataStrategy
    {
        /// <inheritdoc />
        public bool HideGraphToolsUnlessHeld { get; }

        /// <inheritdoc />
        public void Initialize(IElementCreateInfo info, HmiGraphModel hmiGraphModel)
        {
            // No-op: We should just add our behaviors to the platform owners.
        }
    }
}
