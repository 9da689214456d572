using System.ComponentModel.Composition;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.Design;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// Provides the alias browser as the mapping control, and the mapping buttons that open it as adorners of the
    /// elements on a screen.
    /// </summary>
    [Export(typeof(IMappingControlProvider))]
    public class AliasBrowserMappingControlProvider : IMappingControlProvider
    {
        /// <summary>
        /// Gets or sets the composition host.
        /// </summary>
        [Import]
        public ICompositionHost Host { get; set; }

        /// <inheritdoc />
        public IMappingControl CreateMappingControl(GetSelectedNodesHandler selectedNodesHandler, IMappingControlOptions options)
        {
            // The browser lists the nodes of the active system reflector, as the options' node query gives them.
            return new AliasBrowserViewModel(Host, selectedNodesHandler, options);
        }

        /// <inheritdoc />
        public ControlAdorner CreateMappingHardSelectAdorner(PlatformVisual visual, Placement placement, IMappingControl control, IElementViewModel viewModel)
        {
            return CreateMappingAdorner(visual, placement, control, viewModel, true);
        }

        /// <inheritdoc />
        public ControlAdorner CreateMappingSoftSelectAdorner(PlatformVisual visual, Placement placement, IMappingControl control, IElementViewModel viewModel)
        {
            // A soft-selected element shows its button dimmed until the element becomes hard selected.
            return CreateMappingAdorner(visual, placement, control, viewModel, false);
        }

        private static ControlAdorner CreateMappingAdorner(PlatformVisual visual, Placement placement, IMappingControl control, IElementViewModel viewModel, bool hardSelected)
        {
            // The popup opens below the button, as it does for the data source controls of the configuration pane.
            var mappingButton = new MappingButton(control, Placement.BottomLeft, viewModel)
            {
                HardSelected = hardSelected
            };
            return new MappingButtonAdorner(visual, mappingButton, placement);
        }
    }
}
