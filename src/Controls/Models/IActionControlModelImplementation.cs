namespace NationalInstruments.Hmi.Core.Controls.Models
{
    using NationalInstruments.ComponentModel;
    using NationalInstruments.DynamicProperties;
    using NationalInstruments.SourceModel;
    using NationalInstruments.SourceModel.Persistence;
    using System.ComponentModel;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface that represents the core functionality of an action control
    /// </summary>
    /// <typeparam name="TOwner">The owner of this implementation; usually the backing element which inherits from <see cref="IActionControlModel"/>.</typeparam>
    /// <retentionpolicy target="package" overwrite="false" attributeArgumentsPreservationRegex="^Metadata$|^Description$" />
    public interface IActionControlModelImplementation<out TOwner>
        where TOwner : VisualModel, IActionControlModel
    {
        /// <summary>
        /// Gets or sets the action run type.
        /// </summary>
        /// <retentionpolicy target="package" overwrite="false" />
        int ActionRunType
        {
            // Mirrors the members of IActionControlModel so the owning model can forward to this
            // implementation. TOwner is covariant, so an implementation for a derived owner can be
            // used where one for a base owner is expected. Unlike the owner's RunAction,
            // RunActionAsync returns a Task that callers can await.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        /// <retentionpolicy target="package" overwrite="false" />
        string FilePath
        {
            // Same value as the owner's FilePath, stored under the name "Action".
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the arguments to the file.
        /// </summary>
        /// <retentionpolicy target="package" overwrite="false" />
        string Arguments
        {
            // Same value as the owner's Arguments, stored under the name "CommandLine".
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
            // Same value as the owner's IsLabelBoundToAction, stored under the same name.
            get;
            set;
        }

        /// <summary>
        /// Runs the action as a call to CallAction or to Shell. 
        /// <para>Use this method for the action control model rather than a command</para>
        /// </summary>
        /// <returns> The task that represents the asynchronous run from the action.</returns>
        Task RunActionAsync();

        /// <summary>
        /// Calls an action with a string representing the file
        /// </summary>
        /// <param name="file">The file path</param>
        /// <returns>The task representing the call status</returns>
        Task CallActionAsync(string file);

        /// <summary>
        /// Gets the property type of a given property
        /// </summary>
        /// <param name="identifier">The property identifier</param>
        /// <param name="propertyType">The property type</param>
        bool GetPropertyType(PropertySymbol identifier, out System.Type propertyType);

        /// <summary>
        /// Gets the default value of a given property
        /// </summary>
        /// <param name="identifier">The property identifier</param>
        /// <param name="defaultValue">The default value</param>
        bool GetDefaultValue(PropertySymbol identifier, out object defaultValue);

        /// <summary>
        /// Updates a given ISearchable
        /// </summary>
        /// <param name="searchableService">The ISearchable to update</param>
        void UpdateISearchable(ISearchable searchableService);
    }
}
