/*
 * Switches the screen editor between edit mode and locked operate mode through the shared
 * EditOperateHelper export. Before the command is shown, the can-execute callback reads the
 * helper's EditMode and writes the matching value, icon and label into the command parameter. It
 * also decides whether the command is available. Executing flips EditMode. If the active document
 * observes edit/operate changes, it is then told which mode it has entered.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using NationalInstruments.Composition;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.FuseControlsImplementation;
using NationalInstruments.Hmi.Core.Controls;
using NationalInstruments.Hmi.Core.Controls.ViewModels;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel.SourcePersistence;
using NationalInstruments.Variable.UI;
using NationalInstruments.Variable.UI.Binding;
using NationalInstruments.Variable.UI.Editing;

namespace NationalInstruments.Hmi.Core.Commands
{
    /// <summary>
    /// Defines commands for locking/unlocking the selected ScreenPanels.
    /// </summary>
    public static class LockScreenCommands
    {
        /// <summary>
        /// Icon shown while the screen is locked; CanToggleLock picks it when EditMode is false.
        /// </summary>
        private static readonly ImageSource _lockedImageSource = ResourceHelpers.LoadImage(typeof(LockScreenCommands), "Resources/Lock.png");

        private static readonly ImageSource _unlockedImageSource = ResourceHelpers.LoadImage(typeof(LockScreenCommands), "Resources/Unlock.png");

        /// <summary>
        /// Command that toggles lock on selected HMI controls in the document.
        /// </summary>
        public static readonly ICommandEx ToggleLockCommand = new ShellRelayCommand(ToggleLock, CanToggleLock)
        {
            UniqueId = "NI.ScreenCommands:Lock",
            LabelTitle = LocalizedStrings.LockScreensTooltip,
            Weight = 0.6,
            Shortcut = new ShellKeyGesture(Key.M, PlatformModifierKeys.Control)
        };

        private static bool CanToggleLock(ICommandParameter parameter, ICompositionHost host, DocumentEditSite site)
        {
            // Locked means not in edit mode. This one value drives the parameter's value, icon and
            // label, so the button reflects the current state while its label offers the opposite
            // action.
            var lockMode = !host.GetSharedExportedValue<EditOperateHelper>().EditMode;
            var valueParameter = (ValueCommandParameter)parameter;
            valueParameter.Value = lockMode;
            valueParameter.SmallImageSource = lockMode ? _lockedImageSource : _unlockedImageSource;
            valueParameter.LabelTitle = lockMode ? LocalizedStrings.UnlockScreensTooltip : LocalizedStrings.LockScreensTooltip;
            var isValidEditSite = site.EditControl is BaseScreenEditControl;
            // Only unlocking can be blocked, when the helper disallows edit mode. Locking stays
            // available, so with AllowEditMode false a locked screen cannot be unlocked through
            // this command.
            bool allowLock = lockMode && !host.GetSharedExportedValue<EditOperateHelper>().AllowEditMode;
            return isValidEditSite && !allowLock;
        }

        private static void ToggleLock(ICommandParameter parameter, ICompositionHost host, DocumentEditSite site)
        {
            // Holds EditMode from before the flip; true means the screen was editable and is now
            // being locked.
            var operateMode = host.GetSharedExportedValue<EditOperateHelper>().EditMode;
            host.GetSharedExportedValue<EditOperateHelper>().EditMode = !operateMode;
            if (site.ActiveDocument is IDocumentEditOperateObserver docEditOperateController)
            {
                // Notifies the observer of the mode just entered: leaving edit mode calls
                // OnOperateMode, and entering it calls OnEditMode.
                if (operateMode)
                {
                    docEditOperateController.OnOperateMode(site);
                }
                else
                {
                    docEditOperateController.OnEditMode(site);
                }
            }
        }
    }
}
