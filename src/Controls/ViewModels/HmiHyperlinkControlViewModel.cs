using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.PanelCommon.Design;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// The view model for a HyperlinkControl.
    /// </summary>
    public class HmiHyperlinkControlViewModel : HyperlinkControlViewModel
    {
        /// <summary>
        /// Construct the hyperlink control command to allow the use of the UIModelPropertySymbolDataModel
        /// </summary>
        public static readonly PropertySymbolCommand HyperlinkUrlCommand =
            new(HyperlinkControlModel.TargetUrlSymbol, UIModelPropertySymbolDataModel.GetCreator())
            {
                LabelTitle = Resources.LocalizedStrings.HyperlinkUrlCommandName,
                UIType = "textBox",
                UniqueId = "NI.HyperlinkCommands.UrlCommand",
            };

        /// <summary>
        /// Initializes an instance of the <see cref="HmiHyperlinkControlViewModel"/> class.
        /// </summary>
        /// <param name="model"> The model element for this view model. </param>
        public HmiHyperlinkControlViewModel(Element model)
            : base(model)
        {
        }

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);
            using (context.AddConfigurationPaneContent())
            {
                LabelCommands.AddLabelEditing(context);

                // Replace the inherited hyperlink url commands with the one from this class
                using (context.AddGroup(ConfigurationPaneCommands.BehaviorGroupCommand))
                {
                    // Both inherited URL commands are removed before this class's command is
                    // added, so the behavior group shows one URL editor.
                    context.Remove(StringCommands.BindHyperlinkUrlCommand);
                    context.Remove(StringCommands.HyperlinkCurrentUrlCommand);
                    context.Add(HyperlinkUrlCommand);
                }
            }
        }
    }
}
