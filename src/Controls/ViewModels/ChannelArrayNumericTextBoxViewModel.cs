using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.MocCommon.Design;
using NationalInstruments.SCT;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.SystemReflection;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// View model for NumericTextBoxModel that is bound to an array channel.
    /// The channel is provided through Channel1, unlike NumericTextBoxViewModel.
    /// </summary>
    public class ChannelArrayNumericTextBoxViewModel: NumericTextViewModel
    {
        /// <summary>
        /// Constructs a ChannelArrayNumericTextBoxViewModel with the specified model.
        /// </summary>
        /// <param name="model">Model for this view model.</param>
        /// <exception cref="ArgumentNullException"><paramref name="model"/> is <see langword="null" />.</exception>
        public ChannelArrayNumericTextBoxViewModel(NumericTextBoxModel model)
            : base(model)
        {
        }

        /// <summary>
        /// Gets whether or not this element can be copied.
        /// </summary>
        public override bool CanCopy => false;

        /// <summary>
        /// Gets whether or not this element can be deleted.
        /// </summary>
        public override bool CanDelete => false;

        /// <summary>
        /// Gets whether or not this element can be moved.
        /// </summary>
        public override bool Moveable => false;

        /// <summary>
        /// Called during soft/hard selection. It allows us to set the palette type for a
        /// given context during tasks such as mouse-over. In particular, ContextPaletteType.Auto
        /// requires that we return the correct type here.
        /// </summary>
        public override ContextPaletteType PaletteType => ContextPaletteType.Inspect;

        /// <summary>
        /// HMI numeric channel array controls only allow user to change the font in the appearance. Other
        /// views configuration buttons and commands will not be displayed.
        /// </summary>
        /// <param name="context">The command presentation context.</param>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            // The base content goes in first so the removals below can strip commands it added.
            // Removing before this call would let them come back.
            base.CreateCommandContent(context);
            using (context.AddConfigurationPaneContent())
            {
                using (context.AddGroup(ConfigurationPaneCommands.FormatGroupCommand))
                {
                    context.AddDisplayFormatContent();
                }

                using (context.AddGroup(ConfigurationPaneCommands.VisualStyleGroupCommand))
                {
                    ContentFontSettingCommand.AddContentFontEditor(context, null);
                }

                using (context.AddGroup(ConfigurationPaneCommands.BehaviorGroupCommand))
                {
                    // Lets the user switch between control and indicator behaviour, shown as a
                    // radio group in the configuration pane.
                    context.Add(ConfigurationBasedSoftwareControlIndicatorCommands.ControlIndicatorCommand, ChoiceRadioGroupFactory.ForConfigurationPane);
                }

                using (context.AddGroup(ConfigurationPaneCommands.LayoutGroupCommand))
                {
                    context.AddSizeEditor();
                }

                // We don't want to show these commands in the config pane.
                context.Remove(LiteralCommands.SetDisplayFormatCommand);
                // The representation group is also removed from the context menu in
                // OnCreateContextMenu. Keep both places in step so the type cannot be changed from
                // either one.
                context.Remove(ConfigurationPaneCommands.RepresentationGroupCommand);
                // This command is removed by its string id rather than a command object, so the
                // string must exactly match the registered id.
                context.Remove("NI.NumericCommands:SetNumericDefaultValueCommand");
            }
        }
        
        /// <summary>
        /// Handler threads state updates to context menu.
        /// </summary>
        /// <param name="args">The event args.</param>
        protected override void OnCreateContextMenu(CreateContextMenuRoutedEventArgs args)
        {
            base.OnCreateContextMenu(args);
            // Keeps the context menu consistent with the configuration pane, where representation
            // editing is also removed.
            args.Remove(TypePickerHelpers.RepresentationContextMenuCommand);
        }
    }
}
