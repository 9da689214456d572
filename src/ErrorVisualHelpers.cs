using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using NationalInstruments.CBSCommon.Controls.Factories;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core
{
    /// <summary>
    /// Static Utility class for adding error info to the ErrorVisual of a control.
    /// </summary>
    public static class ErrorVisualHelpers
    {
        /// <summary>
        /// Sets and shows the message on the <see cref="ErrorVisual"/> found as either a child of the visual or inside the visual's parent control template based on the value of errorVisualIsChild.
        /// </summary>
        /// <param name="visual">The visual that has the <see cref="ErrorVisual"/> either as a child of its template or its parent.</param>
        /// <param name="errorVisualIsChild">If true then the <see cref="ErrorVisual"/> will be found as a child of the visual, if false it will be found as a child of the visual's parent.</param>
        /// <param name="message">The new <see cref="NationalInstruments.SourceModel.IMessage"/> to display.</param>
        /// <param name="toolTip">The new toolTip.</param>
        public static void SetErrorMessageAndToolTipOnErrorVisual(Control visual, bool errorVisualIsChild, Message message, string toolTip)
        {
            // A null visual or a missing ErrorVisual makes this method a silent no-op.
            ErrorVisual errorVisual = GetErrorVisual(visual, errorVisualIsChild);
            if (errorVisual == null)
            {
                return;
            }
            // Message and ToolTip are set together so the marker and its tooltip always describe
            // the same error.
            errorVisual.Message = message;
            errorVisual.ToolTip = toolTip;
        }

        /// <summary>
        /// Clears the <see cref="IMessage"/> on the <see cref="ErrorVisual"/> found as either a child of the visual or inside the visual's parent control template based on the value of errorVisualIsChild.
        /// </summary>
        /// <param name="visual">The visual that has the <see cref="ErrorVisual"/> either as a child of its template or its parent.</param>
        /// <param name="errorVisualIsChild">If true then the <see cref="ErrorVisual"/> will be found as a child of the visual, if false it will be found as a child of the visual's parent.</param>
        public static void ClearErrorMessageAndToolTipOnErrorVisual(Control visual, bool errorVisualIsChild)
        {
            // Nothing happens when no ErrorVisual is found, so calling this on a control without
            // one is harmless.
            ErrorVisual errorVisual = GetErrorVisual(visual, errorVisualIsChild);
            if (errorVisual == null)
            {
                return;
            }
            // Clearing Message to null is what makes HasErrorMessage return false afterwards.
            errorVisual.Message = null;
            errorVisual.ToolTip = null;
        }

        /// <summary>
        /// Checks whether there is a message on the <see cref="ErrorVisual"/> found as either a child of the visual or inside the visual's parent control template based on the value of errorVisualIsChild.
        /// </summary>
        /// <param name="visual">The visual that has the <see cref="ErrorVisual"/> either as a child of its template or its parent.</param>
        /// <param name="errorVisualIsChild">If true then the <see cref="ErrorVisual"/> will be found as a child of the visual, if false it will be found as a child of the visual's parent.</param>
        /// <returns>True if the <see cref="ErrorVisual"/> has a message on it.</returns>
        public static bool HasErrorMessage(Control visual, bool errorVisualIsChild)
        {
            // A missing visual or ErrorVisual counts as having no error.
            ErrorVisual errorVisual = GetErrorVisual(visual, errorVisualIsChild);
            if (errorVisual == null)
            {
                return false;
            }
            return errorVisual.Message != null;
        }

        /// <summary>
        /// This makes everything ready for adding errorVisual to the numericTextBox. This must be done in a peculiar way because the usage of (Controls)Controls
        /// must be of the DialogControl version. Adding an ErrorVisual to a DialogControl would look something like this:
        /// <Controls:Textbox Name = "'TextBoxName'" Validated="'TextBoxName'_Validated">
        ///    <base:ErrorVisual.AdditionalNewActionable >
        ///         <base:ErrorVisual Name="TextBoxErrorVisual"/>
        ///     </base:ErrorVisual.AdditionalNewActionable>
        /// </Controls:TextBox>
        /// This is not possible in this specific DialogControl since it does not support the AdditionalNewActionable attribute.
        /// This method corrects this error. It will find the PART_textBorder element and change some attributes so that the control thinks that the padding are eradicated.
        /// This will make the control as a whole behave as without padding. An errorVisual is then added to the parent of the child and the PART_textBorder element it self. 
        /// With these operations errorVisual will behave as expected when for instance a validation failure in the text field occurs.
        /// </summary>
        /// <param name="numericTextbox">The control that should have errorVisual control added to it.</param>
        public static void AddErrorVisualToTextBorder(DialogNumericTextBoxDouble numericTextbox)
        {
            // First throws when no Border named PART_textBorder exists, so this must run only
            // after the template has been applied.
            Border child = numericTextbox.FindVisualChildren<Border>().First(border => { return border.Name.Equals("PART_textBorder"); });
            // Reduce the padding since it should not interact with the borders of the text box.
            child.Padding = new Thickness(0, 3, 0, 0);
            // The ErrorVisual is added after the border in the grid, so it is drawn on top of the
            // text border.
            ErrorVisual errorVisual = new ErrorVisual();

            // Add the grid with two children, the errorVisual and the numerictextBoxDialog.
            Grid grid = new Grid();
            ((Border)child.Parent).Child = grid;
            // The border must already be detached from its old parent, which the line above does,
            // because a WPF element can have only one logical parent.
            grid.Children.Add(child);

            // Both children occupy the single grid cell, so the error marker overlays the same
            // area as the text.
            grid.Children.Add(errorVisual);
        }

        /// <summary>
        /// Returns null for a null visual so that every public caller can treat "no visual" and "no
        /// ErrorVisual" alike.
        /// </summary>
        private static ErrorVisual GetErrorVisual(Control visual, bool errorVisualIsChild)
        {
            if (visual == null)
            {
                return null;
            }

            // When errorVisualIsChild is false the search goes upward from the visual; otherwise
            // it searches downward through the visual's children.
            return !errorVisualIsChild 
                ? ErrorVisual.FindParentErrorVisual(visual) 
                : visual.FindVisualChild<ErrorVisual>();
        }
    }
}
