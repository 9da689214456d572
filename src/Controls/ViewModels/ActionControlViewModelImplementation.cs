/*
 * Holds action-related editing behavior shared by action control view models, applied to an owner
 * view model given at construction. The constructor observes the owner's label, so
 * ModelPropertyChanged can unbind the label from the action once its text stops matching the label
 * derived from the action's file path. SetProperty tells the caller which property writes it
 * absorbs. CreateCommandContent builds the configuration pane and calls the virtual
 * AddActionTypeCommands and AddTextInputCommands, so derived types can change those parts.
 * ModelDetached removes the instance from the screen document's file system watcher.
 */
using NationalInstruments.Controls;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Linking;
using NationalInstruments.PanelCommon.Design;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using PlatformFrameworkStrings = NationalInstruments.PlatformFramework.Resources.LocalizedStrings;
namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    public abstract class ActionControlViewModelImplementation<TOwner> : IModelObserver where TOwner : VisualViewModel
    {
        /// <summary>
        /// Both casts throw InvalidCastException if the owner's model is not of the expected type,
        /// and each access casts OwningViewModel.Model again.
        /// </summary>
        protected IActionControlModel ActionControlModel => (IActionControlModel) OwningViewModel.Model;
        protected ActionBooleanButtonModel ActionBooleanButtonModel => (ActionBooleanButtonModel) OwningViewModel.Model;
        protected TOwner OwningViewModel { get; }

        protected ActionControlViewModelImplementation(TOwner viewModel)
        {
            OwningViewModel = viewModel;
            // The observer is registered only when the model is a panel control with a label;
            // without a label, ModelPropertyChanged never sees text edits and the binding flag is
            // left as it is.
            if (OwningViewModel.Model?.ToPanelControl()?.Label != null)
            {
                OwningViewModel.Model.ToPanelControl().Label.AddObserver(this);
            }
        }
        
        #region IModelObserver methods
        public virtual void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            if (modelElement is LabelModel labelModel && propertyName == "Text")
            {
                // Text equal to the label generated from FilePath is taken as coming from the
                // binding itself, so only differing text clears IsLabelBoundToAction, written in a
                // ModelSynchronization transaction once the transaction manager allows it.
                if (labelModel.Text != ActionUtilities.ConvertActionToLabel(ActionControlModel.FilePath))
                {
                    // We change the label manually, unbind it from the action
                    OwningViewModel.TransactionManager.TransactWhenPossibleAndRecommitIfNecessary(
                        "change label binding", TransactionPurpose.ModelSynchronization,
                        () => ActionControlModel.IsLabelBoundToAction = false);
                }
            }
        }

        public void ComponentAdded(Element owner, Element newComponent, int insertedAtIndex, TransactionItem transactionItem)
        {
        }

        public void ComponentRemoved(Element owner, Element oldComponent, TransactionItem transactionItem)
        {
        }

        public bool ModelDetached(Element modelElement)
        {
            // Only detaching the action button model drops the watcher registration; other
            // elements, such as the label, are ignored, and true is returned in every case.
            if (modelElement is ActionBooleanButtonModel)
            {
                ((BaseScreenDocument)OwningViewModel.DocumentEditor.Document).RemoveFileSystemWatcher(this);
            }
            return true;
        }
        #endregion
        
        #region Property Handling

        /// <inheritdoc />
        public bool SetProperty(PropertySymbol identifier, object value)
        {
            // Returns true when the property write is consumed here; false lets the caller apply
            // it normally.
            bool isPropertyHandled = false;
            switch (identifier.Name)
            {
                case "ControlDesignInfo":
                {
                    // Sets a static namespace on ControlColorTable, which every user of that table
                    // sees, yet the property is reported as not handled.
                    ControlColorTable.DesignNamespace = "http://www.ni.com/ConfigurationBasedSoftware.Core";
                    break;
                }
                case "BorderThickness":
                case "Visible":
                {
                    // Only null values for these two properties are swallowed; any non-null value
                    // goes on to normal handling.
                    isPropertyHandled = value == null;
                    break;
                }
                case "Action":
                {
                    isPropertyHandled = true;
                    break;
                }
            }
            return isPropertyHandled;
        }
        #endregion
        
        #region Commands
        /// <inheritdoc />
        public virtual void CreateCommandContent(ICommandPresentationContext context)
        {
            using (context.AddConfigurationPaneContent())
            {
                // The generic control indicator command is removed first, so it does not appear
                // alongside the action group.
                context.Remove(ConfigurationBasedSoftwareControlIndicatorCommands.ControlIndicatorCommand);

                using (context.AddGroup(ActionCommands.ActionConfigurationGroupCommand))
                {
                    AddActionTypeCommands(context);
                    FileDialogFilter[] actionFilters =
                    {
                        new FileDialogFilter(LocalizedStrings.ActionControlViewModelImplementation_CreateCommandContent_Action_Filter,
                            "exe", "bat"),
                        new FileDialogFilter(PlatformFrameworkStrings.NativeFileDialog_AllFilesPatternLabel, "*")
                    };
                    // The configuration-pane factory is cast to PathSelectorFactory so its Filters
                    // (exe and bat first, then all files) can be set before it is passed to the
                    // path command.
                    var actionSelector = (PathSelectorFactory)PathSelectorFactory.ForConfigurationPane;
                    actionSelector.Filters = actionFilters;

                    AddTextInputCommands(context, actionSelector);
                }

                using (context.AddGroup(ConfigurationPaneCommands.VisualStyleGroupCommand))
                {
                    using (context.AddGroup(LabelCommands.LabelSubgroupCommand))
                    {
                        context.Add(ActionCommands.ActionLabelCommand);
                    }
                }
            }
        }

        protected virtual void AddTextInputCommands(ICommandPresentationContext context,
            PathSelectorFactory pathSelector)
        {
            // Path, arguments and description are added in this order; an override decides what
            // takes their place.
            context.Add(ActionCommands.ActionPathCommand, pathSelector);
            context.Add(ActionCommands.ArgumentsCommand, TextBoxFactory.ForConfigurationPane);
            context.Add(ActionCommands.DescriptionCommand, TextBoxFactory.ForConfigurationPane);
        }

        protected virtual void AddActionTypeCommands(ICommandPresentationContext context)
        {
            // The exe and bat entries become items of the single combo box built by the
            // SetActionTypeCommand group.
            using (context.AddGroup(ActionCommands.SetActionTypeCommand, ComboBoxLayoutFactory.ForConfigurationPane))
            {
                context.Add(ActionCommands.SetActionTypeExeCommand, ComboBoxItemFactory.ForConfigurationPane);
                context.Add(ActionCommands.SetActionTypeBatCommand, ComboBoxItemFactory.ForConfigurationPane);
            }
        }
        #endregion
    }
}
