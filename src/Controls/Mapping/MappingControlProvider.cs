namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    using NationalInstruments.ComponentModel;
    using NationalInstruments.Composition;
    using NationalInstruments.Controls;
    using NationalInstruments.Core;
    using NationalInstruments.Design;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// A delegate to get the selected <see cref="NationalInstruments.Hmi.Core.SystemReflection.ISystemNode"/>s of a mapping control.
    /// </summary>
    /// <returns>The information subset full path of the selected <see cref="NationalInstruments.Hmi.Core.SystemReflection.ISystemNode"/>s.</returns>
    public delegate IList<string> GetSelectedNodesHandler();

    /// <summary>
    /// Provides a way to create mapping controls and mapping control adorners.
    /// </summary>
    /// <retentionpolicy target="public" overwrite="false" attributeArgumentsPreservationRegex="^Description$"/>
    public interface IMappingControlProvider
    {
        /// <summary>
        /// Creates a mapping control.
        /// </summary>
        /// <param name="selectedNodesHandler">The delegate to get the selected <see cref="NationalInstruments.Hmi.Core.SystemReflection.ISystemNode"/>s of this control.</param>
        /// <param name="options">The options to use for this control.</param>
        /// <returns>The newly created control.</returns>
        IMappingControl CreateMappingControl(GetSelectedNodesHandler selectedNodesHandler, IMappingControlOptions options);

        /// <summary>
        /// Creates a hard select mapping control adorner.
        /// </summary>
        /// <param name="visual">The visual to adorn.</param>
        /// <param name="placement">The placement of the adorner.</param>
        /// <param name="control">The adorner content.</param>
        /// <param name="viewModel">The view model making use of this adorner.</param>
        /// <returns>The adorner.</returns>
        ControlAdorner CreateMappingHardSelectAdorner(PlatformVisual visual, Placement placement, IMappingControl control, IElementViewModel viewModel);

        /// <summary>
        /// Creates a soft select mapping control adorner.
        /// </summary>
        /// <param name="visual">The visual to adorn.</param>
        /// <param name="placement">The placement of the adorner.</param>
        /// <param name="control">The adorner content.</param>
        /// <param name="viewModel">The view model making use of this adorner.</param>
        /// <returns>The adorner.</returns>
        ControlAdorner CreateMappingSoftSelectAdorner(PlatformVisual visual, Placement placement, IMappingControl control, IElementViewModel viewModel);
    }
}
