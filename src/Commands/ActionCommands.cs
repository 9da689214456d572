using NationalInstruments.Composition;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.Hmi.Core.Commands
{
  /// <summary>
  /// Common commands for action buttons.
  /// </summary>
  public static class ActionCommands
  {
    /// <summary>
    /// Opens action config window (if an action button)
    /// </summary>
    public static readonly ICommandEx ActionConfigurationGroupCommand = new ShellRelayCommand
    {
      UniqueId = "NI.ActionCommands:ActionConfigGroupCommand",
      LabelTitle = LocalizedStrings.ActionCommands_ActionConfigGroupCommandName,
      Weight = 0.1
    };

    /// <summary>
    /// Gets or sets the Action Label
    /// </summary>
    public static readonly ICommandEx ActionLabelCommand = new ShellSelectionRelayCommand(ChangeBindActionName, CanChangeBindActionName)
    {
      LabelTitle = LocalizedStrings.ActionCommands_ActionLabelCommand_LabelTitle,
      UniqueId = "NI.ControlCommands:BindLabelCommand",
      UIType = "checkBox"
    };

    /// <summary>
    /// Sets the action file path (if an action button)
    /// </summary>
    public static readonly ICommandEx ActionPathCommand = new ShellSelectionRelayCommand(SetActionCommand, CanSetActionCommand)
    {
      LabelTitle = LocalizedStrings.ActionCommands_ActionPathCommand_LabelTitle,
      UniqueId = "NI.ActionCommands:ActionPathCommand",
    };

    /// <summary>
    /// Sets the action description (if an action button)
    /// </summary>
    public static readonly ICommandEx DescriptionCommand = new ShellSelectionRelayCommand(ChangeDescriptionCommand, CanChangeDescriptionCommand)
    {
      LabelTitle = LocalizedStrings.ActionCommands_DescriptionCommand_LabelTitle,
      UIType = "textBox",
      UniqueId = "NI.ActionCommands:DescriptionCommand"
    };

    /// <summary>
    /// Sets the action Argument string (if an action button)
    /// </summary>
    public static readonly ICommandEx ArgumentsCommand = new ShellSelectionRelayCommand(ChangeArgumentsCommand, CanChangeArgumentsCommand)
    {
      LabelTitle = LocalizedStrings.ActionCommands_ArgumentsCommand_LabelTitle,
      UIType = "textBox",
      UniqueId = "NI.ActionCommands:ArgumentsCommand"
    };

    /// <summary>
    /// SetActionType command. Has two parameters: Menu Item Name and -
    /// command param. Command param value should correspond to ActionRunType - which is an integer.
    ///
    /// This command itself has no UI and is merely a command which other commands (SetActionTypeExe, 
    /// SetActionTypeBat) use to run to set the action type.
    /// </summary>
    public static readonly ICommandEx SetActionTypeCommand = new ShellSelectionRelayCommand(execute: null)
    {
      LabelTitle = LocalizedStrings.ActionCommands_SetActionTypeCommand_LabelTitle,
      UniqueId = "NI.ActionCommands:SetActionTypeCommand",
      Weight = 0.0
    };

    /// <summary>
    /// ActionTypeEXE Command (if an action button)
    /// </summary>
    public static readonly ICommandEx SetActionTypeExeCommand = new ShellSelectionRelayCommand(SetActionType, CanSetActionType)
    {
      LabelTitle = "EXE",
      UniqueId = "NI.ActionCommands:SetActionTypeExeCommand"
    }.SetParameter(1);

    /// <summary>
    /// ActionTypeBat Command (if an action button)
    /// </summary>
    public static readonly ICommandEx SetActionTypeBatCommand = new ShellSelectionRelayCommand(SetActionType, CanSetActionType)
    {
      LabelTitle = "BAT",
      UniqueId = "NI.ActionCommands:SetActionTypeBatCommand",
    }.SetParameter(2);

    private static bool CanChangeDescriptionCommand(ICommandParameter parameter,
      IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      ValueCommandParameter valueParameter = (ValueCommandParameter)parameter;
      // The description box shows the value of the first selected button. When several buttons are
      // selected, the others may hold different descriptions.
      valueParameter.Value = ShellCommandHelpers.GetSelectedModels<ActionBooleanBaseButtonModel>(selection)
        .FirstOrDefault()
        .Description;
      // Unlike the arguments command, this stays enabled without checking ActionRunType, so image
      // buttons can also edit their description.
      return true;
    }

    private static void ChangeDescriptionCommand(ICommandParameter parameter,
      IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      // The parameter is expected to be a ValueCommandParameter coming from the text box UI type.
      // Any other parameter type throws at this cast.
      ValueCommandParameter textParameter = (ValueCommandParameter)parameter;
      // Every selected button receives the same description, and the change is recorded as an
      // undoable edit named for the description.
      ShellCommandHelpers.GetSelectedModels<ActionBooleanBaseButtonModel>(selection)
        .TransactOnElements("Change description string",
          model => model.Description = (string)textParameter.Value);
    }

    private static bool CanChangeArgumentsCommand(ICommandParameter parameter,
      IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      ValueCommandParameter valueParameter = (ValueCommandParameter)parameter;
      // The arguments box is pre-filled from the first selected button. Whether the command is
      // enabled is decided separately, by the ActionRunType check below.
      valueParameter.Value = ShellCommandHelpers.GetSelectedModels<ActionBooleanBaseButtonModel>(selection)
        .FirstOrDefault()
        .Arguments;

      // The command can only be executed if the selected value is of type ActionBooleanBaseButtonModel.
      // We need to check whether all selected elements are ActionBooleanButtonModel because the
      // property ActionRunType is not implemented on ActionBooleanImageButtonModel.
      return ShellCommandHelpers.GetSelectedValue<ActionBooleanBaseButtonModel, int>(
        selection,
        model => model.ActionRunType).HasValue;
    }

    private static void ChangeArgumentsCommand(ICommandParameter parameter,
      IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      ValueCommandParameter textParameter = (ValueCommandParameter)parameter;
      // The value is cast to string, so the parameter must carry text or null. Every selected
      // button receives the same argument string.
      ShellCommandHelpers.GetSelectedModels<ActionBooleanBaseButtonModel>(selection)
        .TransactOnElements("Change argument string",
          model => model.Arguments = (string)textParameter.Value);
    }

    /// <summary>
    /// This is the core method of any command which changes the action run type
    /// irrespective of the value. Each specific value of the action type will require
    /// different checks - which are over-ridden.
    /// </summary>
    public static bool CanSetActionType(ICommandParameter parameter,
      IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      // The command can only be executed if the selected value is of type ActionBooleanBaseButtonModel.
      // We need to check whether all selected elements are ActionBooleanButtonModel because the
      // property ActionRunType is not implemented on ActionBooleanImageButtonModel.
      ICheckableCommandParameter checkParameter =
        (ICheckableCommandParameter)parameter;
      // Parameter holds the integer attached through SetParameter, 1 for the EXE command and 2 for
      // the BAT command, so each menu item compares the selection against its own run type.
      int commandValue = (int)parameter.Parameter;
      int? selectedActionRunTypeValue =
        ShellCommandHelpers.GetSelectedValue<ActionBooleanBaseButtonModel, int>(
        selection, model => model.ActionRunType);

      // A null selected value never equals commandValue, so the item shows unchecked whenever no
      // run type is reported for the selection. The method still returns true, so the item stays
      // enabled and only the check mark changes.
      checkParameter.IsChecked = selectedActionRunTypeValue == commandValue;

      return true;
    }

    private static bool CanSetActionCommand(ICommandParameter parameter,
      IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      // The path box is pre-filled from the first selected action button only.
      ActionBooleanBaseButtonModel model = ShellCommandHelpers.GetSelectedModels<ActionBooleanBaseButtonModel>(selection).First();
      TextCommandParameter textParameter = (TextCommandParameter)parameter;
      // The text is written into the parameter so the editor shows the current path before any
      // edit.
      textParameter.Text = model.FilePath;
      return true;
    }

    private static void SetActionCommand(ICommandParameter parameter,
      IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      ActionBooleanBaseButtonModel model = ShellCommandHelpers.GetSelectedModels<ActionBooleanBaseButtonModel>(selection).First();
      TextCommandParameter textParameter = (TextCommandParameter)parameter;
      // The path change runs inside a named transaction so it can be undone as one step. Only the
      // first selected model receives the new path, even if several buttons are selected.
      using (IActiveTransaction transaction = model.TransactionManager.BeginTransaction("Set action"))
      {
        model.FilePath = textParameter.Text;
        transaction.Commit();
      }
    }

    /// <summary>
    /// This is the core method setting action type of action 
    /// buttons and therefore should not be overridden.
    /// </summary>
    public static void SetActionType(ICommandParameter parameter,
      IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      // This is an EXE or a BAT
      int actionType = (int)parameter.Parameter;

      // The command can only be executed if the selected value is of type ActionBooleanBaseButtonModel.
      // We need to check whether all selected elements are ActionBooleanButtonModel because the
      // property ActionRunType is not implemented on ActionBooleanImageButtonModel.
      ShellCommandHelpers.GetSelectedModels<ActionBooleanBaseButtonModel>(selection)
        .TransactOnElements("Change action type",
          model => model.ActionRunType = actionType);
    }

    private static bool CanChangeBindActionName(ICommandParameter parameter,
      IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      IActionControlModel firstItem =
          ShellCommandHelpers.GetSelectedModels<IActionControlModel>(selection)
          .FirstOrDefault();
      // The check mark reflects only the first action control in the selection, even when several
      // are selected.
      if (firstItem != null)
      {
        ((ICheckableCommandParameter)(parameter)).IsChecked = firstItem.IsLabelBoundToAction;
        return true;
      }
      // When no selected item is an action control, this returns false, which disables the label
      // binding checkbox.
      return false;
    }

    private static void ChangeBindActionName(ICommandParameter parameter,
      IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      // Flip the value in the model
      ShellCommandHelpers.GetSelectedModels<IActionControlModel>(selection)
        .Select(model => model.LogicalModel)
        .TransactOnElements("Toggle bind label to action",
          controlModel =>
          {
            ((IActionControlModel)controlModel).IsLabelBoundToAction = !((IActionControlModel)controlModel).IsLabelBoundToAction;
          });
    }

    private static IActionControlModel GetSelectedActionControlModel(
      IEnumerable<IViewModel> selection)
    {
      List<IActionControlModel> actionControlModelList = selection.Select(viewModel =>
              viewModel.Model as IActionControlModel)
            .Where(model => model != null).ToList();
      // This returns a model only when exactly one selected view model is an action control. It
      // returns null when there are none or more than one.
      return (actionControlModelList.Count == 1) ? actionControlModelList[0] : null;
    }
  }
}
