/*
 * Defines the shell commands that edit Boolean range settings on selected controls: the range
 * behavior, the lower, upper and single bounds, and latching. Each command pairs an execute
 * delegate with a query delegate. The query reads the current selection to set a check mark, a
 * displayed value or visibility on the command parameter. The execute delegate writes the
 * parameter back into every selected model that implements IBooleanRangeBehavior, inside one named
 * transaction. The four behavior choices share one execute and one query method, differ only in
 * the state bound with SetParameter, and appear as popup children of BooleanRangeBehaviorCommand.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Controls;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.Composition;
using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core.Commands
{
  /// <summary>
  /// Provides commands related to setting <see cref="NationalInstruments.Controls.SourceModel.BooleanControlModel"/> properties.
  /// </summary>
  public static class BooleanCommands
  {
    /// <summary>Represents a command to <see cref="HmiCommands.SetPropertyAction"/> and change the BooleanRangeBehavior.</summary>
    public static readonly ICommandEx BooleanRangeBehaviorCommand = new ShellSelectionRelayCommand(ChangeBooleanRangeBehavior, EnableBooleanRangeBehavior)
    {
      LabelTitle = LocalizedStrings.BooleanCommands_BooleanRangeBehavior,
      UniqueId = "NI.BooleanCommands:BooleanRangeBehaviorCommand",
      Weight = .4,
    };

    /// <summary>Represents a command to <see cref="HmiCommands.SetPropertyAction"/> and change the BooleanRangeBehavior to <see cref="Controls.BooleanRangeBehaviorState.TrueInsideBounds"/>.</summary>
    public static readonly ICommandEx TrueInsideBounds = new ShellSelectionRelayCommand(ChangeBooleanRangeBehavior, CanChangeBooleanRangeBehavior)
    {
      LabelTitle = LocalizedStrings.BooleanCommands_TrueInsideBounds,
      PopupMenuParent = BooleanRangeBehaviorCommand,
      UniqueId = "NI.BooleanCommands:BooleanRangeTrueInsideBounds"
    }.SetParameter(Controls.BooleanRangeBehaviorState.TrueInsideBounds);

    /// <summary>Represents a command to <see cref="HmiCommands.SetPropertyAction"/> and change the BooleanRangeBehavior to <see cref="Controls.BooleanRangeBehaviorState.TrueOutsideBounds"/>.</summary>
    public static readonly ICommandEx TrueOutsideBounds = new ShellSelectionRelayCommand(ChangeBooleanRangeBehavior, CanChangeBooleanRangeBehavior)
    {
      LabelTitle = LocalizedStrings.BooleanCommands_TrueOutsideBounds,
      PopupMenuParent = BooleanRangeBehaviorCommand,
      UniqueId = "NI.BooleanCommands:BooleanRangeTrueOutsideBounds"
    }.SetParameter(Controls.BooleanRangeBehaviorState.TrueOutsideBounds);

    /// <summary>Represents a command to <see cref="HmiCommands.SetPropertyAction"/> and change the BooleanRangeBehavior to <see cref="Controls.BooleanRangeBehaviorState.TrueEqualTo"/>.</summary>
    public static readonly ICommandEx TrueEqualTo = new ShellSelectionRelayCommand(ChangeBooleanRangeBehavior, CanChangeBooleanRangeBehavior)
    {
      LabelTitle = LocalizedStrings.BooleanCommands_TrueWhenEqualTo,
      PopupMenuParent = BooleanRangeBehaviorCommand,
      UniqueId = "NI.BooleanCommands:BooleanRangeTrueEqualTo"
    }.SetParameter(Controls.BooleanRangeBehaviorState.TrueEqualTo);

    /// <summary>Represents a command to <see cref="HmiCommands.SetPropertyAction"/> and change the BooleanRangeBehavior to <see cref="Controls.BooleanRangeBehaviorState.TrueNotEqualTo"/>.</summary>
    public static readonly ICommandEx TrueNotEqualTo = new ShellSelectionRelayCommand(ChangeBooleanRangeBehavior, CanChangeBooleanRangeBehavior)
    {
      LabelTitle = LocalizedStrings.BooleanCommands_TrueWhenNotEqualTo,
      PopupMenuParent = BooleanRangeBehaviorCommand,
      UniqueId = "NI.BooleanCommands:BooleanRangeTrueNotEqualTo"
    }.SetParameter(Controls.BooleanRangeBehaviorState.TrueNotEqualTo);

    /// <summary>Represents a command to <see cref="HmiCommands.SetPropertyAction"/> and change the LowerBound value.</summary>
    public static readonly ICommandEx LowerBoundCommand = new ShellSelectionRelayCommand(ChangeLowerBound, CanChangeLowerBound)
    {
      LabelTitle = LocalizedStrings.BooleanCommands_LowerBound,
      UniqueId = "NI.BooleanCommands:LowerBoundCommand",
      Weight = .41
    };

    /// <summary>Represents a command to <see cref="HmiCommands.SetPropertyAction"/> and change the UpperBound value.</summary>
    public static readonly ICommandEx UpperBoundCommand = new ShellSelectionRelayCommand(ChangeUpperBound, CanChangeUpperBound)
    {
      LabelTitle = LocalizedStrings.BooleanCommands_UpperBound,
      UniqueId = "NI.BooleanCommands:UpperBoundCommand",
      Weight = .42
    };

    /// <summary> Represents a command to <see cref="HmiCommands.SetPropertyAction"/> and change the SingleBound value. </summary>
    public static readonly ICommandEx SingleBoundCommand = new ShellSelectionRelayCommand(ChangeSingleBound, CanChangeSingleBound)
    {
      LabelTitle = LocalizedStrings.BooleanCommands_SingleBound,
      UniqueId = "NI.BooleanCommands:SingleBoundCommand",
      Weight = .43
    };

    /// <summary>Represents a command to <see cref="HmiCommands.SetPropertyAction"/> and toggle the CanLatch value.</summary>
    public static readonly ICommandEx ToggleLatchCommand = new ShellSelectionRelayCommand(ToggleLatch, CanToggleLatch)
    {
      LabelTitle = LocalizedStrings.BooleanCommands_ToggleLatchCommand_LabelTitle,
      UniqueId = "NI.BooleanCommands:ToggleLatchCommand",
      Weight = .44
    };

    /// <summary>
    /// Enables the parent behavior menu only when the Directionality read from the selected
    /// BooleanControlModel items through GetSelectedValue is InOut.
    /// </summary>
    private static bool EnableBooleanRangeBehavior(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
      => selection.GetSelectedValue<BooleanControlModel, Directionality>(model => model.Directionality) == Directionality.InOut;

    /// <summary>
    /// Serves as the query for all four behavior choices and turns the selection's current behavior
    /// into a check mark on the matching entry.
    /// </summary>
    private static bool CanChangeBooleanRangeBehavior(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      // The unboxing cast needs parameter.Parameter to hold a BooleanRangeBehaviorState, which
      // SetParameter supplies for each of the four child commands.
      var param = (BooleanRangeBehaviorState)parameter.Parameter;

      // Checks this entry only when the selection's behavior equals its state; for example, with a
      // TrueOutsideBounds control selected, the TrueOutsideBounds entry is checked and the other
      // three are not.
      var value = selection.GetSelectedValue<Controls.Models.IBooleanRangeBehavior, BooleanRangeBehaviorState>(model => model.BooleanRangeBehavior);
      ((ICheckableCommandParameter)parameter).IsChecked = value == param;

      // Each behavior entry stays enabled whatever the selection holds.
      return true;
    }

    private static void ChangeBooleanRangeBehavior(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      var booleanRangeBehavior = (BooleanRangeBehaviorState)parameter.Parameter;

      // The type filter skips selected controls that lack range behavior, and the new state is
      // written to all remaining models in a single "Change Boolean Range Behavior" transaction.
      selection.GetSelectedModels<UIModel>()
        .Where(m => m is Controls.Models.IBooleanRangeBehavior)
        .TransactOnElements("Change Boolean Range Behavior", model => ((Controls.Models.IBooleanRangeBehavior)model).BooleanRangeBehavior = booleanRangeBehavior);
    }

    private static bool CanChangeLowerBound(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      // ValueCommandParameter carries data both ways: the query writes the current bound into it,
      // and ChangeLowerBound later reads the edited value back out of it.
      var value = (ValueCommandParameter)parameter;
      var models = selection.GetSelectedModels<UIModel>().Where(m => m is Controls.Models.IBooleanRangeBehavior);

      // Only the first matching model's lower bound is shown, so other selected controls with
      // different bounds are not reflected in the field.
      value.Value = ((Controls.Models.IBooleanRangeBehavior)models.FirstOrDefault()).LowerChannelBound;

      // The field is visible only when every matching model uses TrueInsideBounds or
      // TrueOutsideBounds, so a single TrueEqualTo control in the selection hides it.
      var visible = models.All(model => ((Controls.Models.IBooleanRangeBehavior)model).BooleanRangeBehavior == BooleanRangeBehaviorState.TrueInsideBounds ||
        ((Controls.Models.IBooleanRangeBehavior)model).BooleanRangeBehavior == BooleanRangeBehaviorState.TrueOutsideBounds);
      // Visibility and the returned enabled state come from the same flag, so the field is hidden
      // and disabled together.
      parameter.Visible = visible;

      return visible;
    }

    private static void ChangeLowerBound(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      var bound = (ValueCommandParameter)parameter;
      var models = selection.GetSelectedModels<UIModel>().Where(m => m is Controls.Models.IBooleanRangeBehavior);

      // The models query is lazy and is evaluated again inside the lambda when FirstOrDefault
      // runs.
      models.TransactOnElements("Change lower bound", model =>
      {
        // A new lower bound is written only if it does not exceed the upper bound of the first
        // matching model, and that one comparison governs every model. Example: if the first
        // model's upper bound is 10, entering 12 leaves all models unchanged, while entering 5
        // sets each lower bound to 5.
        if ((double)bound.Value <= ((Controls.Models.IBooleanRangeBehavior)models.FirstOrDefault()).UpperChannelBound)
          ((Controls.Models.IBooleanRangeBehavior)model).LowerChannelBound = (double)bound.Value;
      });
    }

    private static bool CanChangeUpperBound(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      var value = (ValueCommandParameter)parameter;
      var models = selection.GetSelectedModels<UIModel>().Where(m => m is Controls.Models.IBooleanRangeBehavior);

      // Mirrors CanChangeLowerBound: it shows the first matching model's upper bound and uses the
      // same inside/outside visibility rule.
      value.Value = ((Controls.Models.IBooleanRangeBehavior)models.FirstOrDefault()).UpperChannelBound;

      var visible = models.All(model => ((Controls.Models.IBooleanRangeBehavior)model).BooleanRangeBehavior == BooleanRangeBehaviorState.TrueInsideBounds ||
        ((Controls.Models.IBooleanRangeBehavior)model).BooleanRangeBehavior == BooleanRangeBehaviorState.TrueOutsideBounds);
      parameter.Visible = visible;

      return visible;
    }

    private static void ChangeUpperBound(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      var bound = (ValueCommandParameter)parameter;
      var models = selection.GetSelectedModels<UIModel>().Where(m => m is Controls.Models.IBooleanRangeBehavior);
      
      models.TransactOnElements("Change upper bound", model =>
      {
        // A new upper bound is written only if it is at least the first matching model's lower
        // bound. Example: with that lower bound at 2, entering 1 changes nothing, and entering 8
        // sets each upper bound to 8.
        if ((double)bound.Value >= ((Controls.Models.IBooleanRangeBehavior)models.FirstOrDefault()).LowerChannelBound)
          ((Controls.Models.IBooleanRangeBehavior)model).UpperChannelBound = (double)bound.Value;
      });
    }

    private static bool CanChangeSingleBound(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      var value = (ValueCommandParameter)parameter;
      var models = selection.GetSelectedModels<UIModel>().Where(m => m is Controls.Models.IBooleanRangeBehavior);

      // Any read-only model in the selection clears the displayed value and disables the command
      // before the value or visibility is computed; parameter.Visible is left as it was in that
      // case.
      foreach (var model in models)
      {
        if (model.GetDirection() == Directionality.ReadOnly)
        {
          value.Value = null;
          return false;
        }
      }

      // As with the other bounds, only the first matching model's single bound is shown.
      value.Value = ((Controls.Models.IBooleanRangeBehavior)models.FirstOrDefault()).SingleChannelBound;

      // The field is visible only when every matching model uses TrueEqualTo or TrueNotEqualTo,
      // the opposite set from the lower and upper bound fields.
      var visible = models.All(model => ((Controls.Models.IBooleanRangeBehavior)model).BooleanRangeBehavior == BooleanRangeBehaviorState.TrueEqualTo ||
        ((Controls.Models.IBooleanRangeBehavior)model).BooleanRangeBehavior == BooleanRangeBehaviorState.TrueNotEqualTo);
      parameter.Visible = visible;

      return visible;
    }

    private static void ChangeSingleBound(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      var bound = (ValueCommandParameter)parameter;

      // Unlike the lower and upper bound commands, the value is checked against no other bound
      // before it is cast to double and written to every matching model.
      selection.GetSelectedModels<UIModel>()
        .Where(m => m is Controls.Models.IBooleanRangeBehavior)
        .TransactOnElements("Change single bound", model => ((Controls.Models.IBooleanRangeBehavior)model).
          SingleChannelBound = (double)bound.Value);
    }

    private static bool CanToggleLatch(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      // The box shows checked when at least one selected model has CanLatch set, so a mixed
      // selection appears checked.
      var models = selection.GetSelectedModels<Controls.Models.IBooleanRangeBehavior>().Where(m => m.CanLatch);
      ((CheckableCommandParameter)parameter).IsChecked = models.Any();

      // Returns the visibility already set on the parameter instead of deriving it from the
      // selection.
      return parameter.Visible;
    }

    private static void ToggleLatch(ICommandParameter parameter, IEnumerable<IViewModel> selection, ICompositionHost host, DocumentEditSite site)
    {
      // Writes the parameter's IsChecked into CanLatch on every matching model in one "free latch"
      // transaction; IsChecked is read through .Value, so it must hold a value when this runs.
      selection.GetSelectedModels<UIModel>()
        .Where(m => m is Controls.Models.IBooleanRangeBehavior)
        .TransactOnElements("free latch", model => ((Controls.Models.IBooleanRangeBehavior)model).CanLatch = ((CheckableCommandParameter)parameter).IsChecked.Value);
    }
  }
}
