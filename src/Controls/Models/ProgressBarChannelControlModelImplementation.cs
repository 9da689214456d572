using NationalInstruments.DataTypes;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Manages channel behavior and observes data engine state changes for progress bars
    /// </summary>
    /// <typeparam name="TOwner">The type of the owning numeric control model.</typeparam>
    public class ProgressBarChannelControlModelImplementation<TOwner> : ChannelControlModelImplementation<TOwner>
        where TOwner : VisualModel
    {
        /// <summary>
        /// Initialize the ProgressBarChannelControlModelImplementation.
        /// </summary>
        /// <param name="owningModel"> Owning model of this implementation.</param>
        public ProgressBarChannelControlModelImplementation(TOwner owningModel)
            : base(owningModel)
        {
        }

        /// <summary>
        /// Gets the data type to be used when reading and writing the channel to or from its represented value.
        /// </summary>
        public override NIType ChannelRepresentationType => PFTypes.TypeToNIType(typeof(double));
    }
}
