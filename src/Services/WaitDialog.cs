using NationalInstruments.Core;
using System.Windows;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// Wait Dialog
    /// </summary>
    public static class WaitDialog
    {
        /// <summary>
        /// Create a dialog box for a wait special case, with no close button and no OK button.
        /// </summary>
        /// <param name="messageBoxText">Text for message box</param>
        /// <param name="caption">Caption for the message box</param>
        /// <returns>Message box dialog</returns>
        public static NIMessageBoxWindow Create(string messageBoxText, string caption)
        {
            // NIMessageBoxButton.None with no result leaves the user no button to dismiss the
            // dialog, so the caller must close it in code.
            NIMessageBoxWindow messageBoxWindow = new NIMessageBoxWindow(null, messageBoxText, caption, NIMessageBoxButton.None,
                null, null, null, null, NIMessageBoxImage.Exclamation, null, (NIMessageBoxResult)MessageBoxResult.None, false)
            {
                CloseButtonVisible = false
            };
            // Both close-button flags are set, in the initializer and here. Setting only one may
            // leave the window's close control visible.
            messageBoxWindow.ShowCloseButton = false;
            return messageBoxWindow;
        }
    }
}
