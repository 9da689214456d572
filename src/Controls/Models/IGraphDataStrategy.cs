namespace NationalInstruments.Hmi.Core.Controls.Models
{
    using System.Linq;
    using NationalInstruments.DynamicProperties;
    using NationalInstruments.SourceModel;
    using System.Windows.Automation.Peers;
    using NationalInstruments.SourceModel.Envoys;
    using NationalInstruments.MocCommon.Services;
    using System.ComponentModel.Composition.Primitives;
    using NationalInstruments.Core;

    /// <summary>
    /// Represents a strategy pattern for updating binding and keeping in sync with graph properties like sample rate and name binding.
    /// </summary>
    /// <exclude />
    public interface IGraphDataStrategy
    {
        /// <summary>
        /// Initialize the data binding with hmi graph properties.
        /// </summary>
        /// <param name="graph">The graph needing data from the provided binding.</param>
        void Initialize(IGraphDataSink graph);
    }
}
