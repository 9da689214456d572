using NationalInstruments.Hmi.Core.Screen;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    using NationalInstruments.SourceModel;
    using NationalInstruments.SourceModel.Persistence;

    /// <summary>
    /// Representation for a composable control that can be backed by a DataValue element in an HMI application.
    /// </summary>
    /// <retentionpolicy target="package" overwrite="false" attributeArgumentsPreservationRegex="^Metadata$|^Description$" />
    public interface IComposableControlModel : IControlLabelVisibility
    {
        /// <summary>
        /// Gets whether or not this composable control can delete its DataValue backing element.
        /// </summary>
        /// <retentionpolicy target="package" overwrite="false" />
        bool BackingCanDelete
        {
            // Has a setter despite the summary, and is stored under "BackingCanDelete".
            get;
            set;
        }

        /// <summary>
        /// Gets the name of the element marked as Part on the composed control.
        /// </summary>
        /// <retentionpolicy target="package" overwrite="false" />
        string PartName
        {
            // Stored under "PartName". It names the element marked as Part on the composed
            // control.
            get;
            set;
        }

        /// <summary>
        /// Gets a boolean value indicating whether to use an attached property specific to the composable control
        /// configuration to serialize the current value of the control or not.
        /// </summary>
        /// <retentionpolicy target="package" overwrite="false" />
        bool SerializeValueProperty
        {
            // When false, the current value is not written through the attached property for the
            // composable control.
            get;
            set;
        }
    }
}
