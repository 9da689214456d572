using System;
using System.Windows;
using System.Windows.Controls;
using NationalInstruments.ContextualHelp;
using System.Windows.Controls.Primitives;


namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Provides InfoTip content for a Boolean Button in the HmiControls.
    /// </summary>
    /// <remarks>
    /// Intentionally does NOT inherit from PrimitiveInfoTipProvider, as that
    /// would require a Model.
    /// </remarks>
    public class ButtonInfoTipProvider : InfoTipProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonInfoTipProvider"/> class.
        /// </summary>
        /// <param name="content"> Tool tip content </param>
        /// <param name="getFullHelpId">A function to retrieve the full context help topic id for this provider.</param>
        public ButtonInfoTipProvider(string content, Func<string> getFullHelpId)
            : base(string.Empty, null, getFullHelpId)
        {
            Description = content;
        }

        /// <summary>
        /// Gets the description
        /// </summary>
        public override string Description { get; }

        /// <summary>
        /// Applies the specified style and behavior to the specified ToolTip.
        /// </summary>
        /// <param name="toolTip">The ToolTip to style.</param>
        /// <param name="explicitStyle">The style to apply to the ToolTip.</param>
        protected override void ConfigureToolTip(ToolTip toolTip, Style explicitStyle)
        {
            base.ConfigureToolTip(toolTip, explicitStyle);
            // Shows the tooltip at the mouse position instead of the default placement relative to
            // the button.
            toolTip.Placement = PlacementMode.Mouse;
        }
    }
}
