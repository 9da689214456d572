namespace NationalInstruments.Hmi.Core.Controls.Models
{
    using System.ComponentModel;
    using System.Windows.Controls;
    using NationalInstruments.Composition;
    using NationalInstruments.DynamicProperties;
    using NationalInstruments.SourceModel;
    using NationalInstruments.SourceModel.Persistence;

    /// <exclude />
    /// <retentionpolicy target="package" overwrite="false" attributeArgumentsPreservationRegex="^(Description|Metadata)$" />
    public interface IActionControlModel : IViewElement
    {
        /// <summary>
        /// Gets or sets the action run type.
        /// </summary>
        /// <retentionpolicy target="package" overwrite="false" />
        int ActionRunType
        {
            // Expected values are the ActionType constants, Exe = 1 and Bat = 2. The property is
            // stored under the name "ActionType".
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        /// <retentionpolicy target="package" overwrite="false" />
        string FilePath
        {
            // Stored under the property name "Action", not "FilePath".
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the arguments to the EXE or BAT file.
        /// </summary>
        /// <retentionpolicy target="package" overwrite="false" />
        string Arguments
        {
            // Stored under the property name "CommandLine".
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the action button description, shown on a mouse-hover.
        /// </summary>
        /// <retentionpolicy target="package" overwrite="false" />
        string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the action label is bound to the file path.
        /// </summary>
        /// <retentionpolicy target="package" overwrite="false" />
        bool IsLabelBoundToAction
        {
            get;
            set;
        }

        /// <summary>
        /// Gets how the action button click method should be set up - <see cref="ClickMode.Release"/> or <see cref="ClickMode.Press"/>.
        /// </summary>
        ClickMode ActionClickMode
        {
            // Read-only, so the implementation alone decides between Press and Release.
            get;
        }

        /// <summary>
        /// Runs the action as a call to CallAction or to Shell. 
        /// <para>Use this method for the action control model rather than a command</para>
        /// </summary>
        void RunAction();

        /// <summary>
        /// The Host for composition which the shared sub model relies on in <see cref="ActionControlSharedSubModel"/>
        /// </summary>
        ICompositionHost Host { get; }
    }
}
