/*
 * Gives the channel timestamp text box the behaviour of a plain timestamp text box plus
 * channel-specific behaviour held in one helper object. A static table maps each display format to
 * a value formatter, and SetProperty applies that mapping when DisplayFormat is set. Base value
 * changes are relayed to the helper tagged Internal. Command content differs from the other
 * channel controls: the helper's entries go in right after the base. Only then does the
 * configuration pane gain format commands and lose the base's format command. Selection and
 * reparenting members forward to the helper.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
  /// <summary>
  /// A view model class for a Channel Timestamp TextBox control.
  /// </summary>
  public class ChannelTimestampTextBoxViewModel : TimeStampTextBoxViewModel, IChannelControlViewValueAccessor
  {
    /// <summary>
    /// Has one entry per display format (Date, Short, Long); SetProperty looks the set value up
    /// here, so any format without an entry throws KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<TimestampDisplayFormat, SMTimeValueFormatter> DisplayFormatToValueFormat =
      new Dictionary<TimestampDisplayFormat, SMTimeValueFormatter>
      {
        { TimestampDisplayFormat.Date, new SMTimeValueFormatter("D")},
        { TimestampDisplayFormat.Short, new SMTimeValueFormatter("T")},
        { TimestampDisplayFormat.Long, new SMTimeValueFormatter("O")}
      };

    /// <summary>
    /// The shared channel behaviour object, assigned once in the constructor and used by every
    /// forwarding member.
    /// </summary>
    private readonly NumericChannelControlViewModelImplementation<ChannelTimestampTextBoxViewModel, ChannelTimestampTextBoxModel>
      _channelControlViewModelImplementation;

    /// <summary>
    /// Initializes a new instance of the ChannelTimestampTextBoxViewModel class with the specified model.
    /// </summary>
    /// <param name="model">The model with which to initialize this view model.</param>
    public ChannelTimestampTextBoxViewModel(ChannelTimestampTextBoxModel model) : base(model)
    {
      // This instance is given to the helper so the helper can call back into the view model after
      // base construction.
      _channelControlViewModelImplementation = new NumericChannelControlViewModelImplementation<ChannelTimestampTextBoxViewModel, ChannelTimestampTextBoxModel>(this);
    }

    /// <summary>
    /// Called when the value is changed.
    /// </summary>
    /// <param name="newValue">The new value.</param>
    protected override void OnValueChanged(object newValue)
    {
      // Value changes raised by the base are tagged Internal before reaching the helper.
      OnValueChanged(newValue, PropertyChangeSource.Internal);
    }

    /// <summary>
    /// Private here, so only this class can supply a non-Internal source.
    /// </summary>
    private void OnValueChanged(object newValue, PropertyChangeSource source)
    {
      _channelControlViewModelImplementation.OnValueChanged(newValue, source);
    }

    /// <summary>
    /// Creates the command content.
    /// </summary>
    /// <param name="context">The command content.</param>
    public override void CreateCommandContent(ICommandPresentationContext context)
    {
      base.CreateCommandContent(context);
      // The helper's entries are added straight after the base, before the configuration pane
      // edits below, so the removal further down also applies to anything the helper added under
      // that command.
      _channelControlViewModelImplementation.CreateCommandContent(context);

      using (context.AddConfigurationPaneContent())
      {
        using (context.AddGroup(ConfigurationPaneCommands.BehaviorGroupCommand))
        {
          // The format commands go into the Behavior group, followed by a separator.
          TimestampTextBoxCommands.AddFormatCommands(context);
          context.Add(CommandHelpers.SeparatorItem);
        }

        // The Remove runs after the additions and still inside the configuration pane scope.
        context.Remove(NumericDesignerCommands.TimeStampTextBoxFormatCommand);
      }
    }

    /// <inheritdoc/>
    public override bool ModelDetached(Element modelElement)
    {
      // The helper is told first; the base's result is returned.
      _channelControlViewModelImplementation.ModelDetached(modelElement);
      return base.ModelDetached(modelElement);
    }

    /// <summary>
    /// Gets or sets the value displayed by the view.
    /// </summary>
    public object ViewValue
    {
      // Reads and writes go through the base class's Helper.
      get { return Helper.GetValue(); }
      set { Helper.SetValue(value); }
    }

    /// <summary>
    /// Called when the model on this designer changes.
    /// </summary>
    /// <param name="modelElement">The model that has changed.</param>
    /// <param name="propertyName">The name of the property on the model that changed.</param>
    /// <param name="transactionItem">The transaction item representing the change.</param>
    public override void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
    {
      base.ModelPropertyChanged(modelElement, propertyName, transactionItem);
      // Base first, then the helper sees the same change.
      _channelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName, transactionItem);
    }

    /// <inheritdoc/>
    protected override void SetProperty(PropertySymbol identifier, object value)
    {
      // Only when the helper declines the property does the name switch below run.
      if (!_channelControlViewModelImplementation.SetProperty(identifier, value))
      {
        switch (identifier.Name)
        {
          // A value that is not a boxed TimestampDisplayFormat fails the cast. If the base class's
          // Helper does not implement ISetTimeStampProperties, that cast throws too. The base
          // SetProperty is not called for this name.
          case "DisplayFormat":
            ((ISetTimeStampProperties)Helper).SetValueFormatter(DisplayFormatToValueFormat[(TimestampDisplayFormat)value]); 
            break;
          default:
            // All other properties the helper did not claim go to the base.
            base.SetProperty(identifier, value);
            break;
        }
      }
    }

    /// <inheritdoc/>
    public override void Placed(PlacementReleaseEventArgs args)
    {
      base.Placed(args);
      // The helper runs after the base has placed the control.
      _channelControlViewModelImplementation.Placed(args);
    }

    /// <inheritdoc />
    public override IEnumerable<Adorner> GetHardSelectAdorners()
    {
      // The helper receives the base's hard-select adorners and returns the set that is used.
      return _channelControlViewModelImplementation.GetHardSelectAdorners(base.GetHardSelectAdorners());
    }

    /// <inheritdoc />
    public override IEnumerable<Adorner> GetSoftSelectAdorners()
    {
      return _channelControlViewModelImplementation.GetSoftSelectAdorners(base.GetSoftSelectAdorners());
    }

    /// <inheritdoc />
    public SMRect SoftSelectionRectangle
    {
      // This and the members below take their answers entirely from the helper.
      get { return _channelControlViewModelImplementation.SoftSelectionRectangle; }
    }

    /// <inheritdoc/>
    public bool ShowHighlightRect
    {
      get { return _channelControlViewModelImplementation.ShowHighlightRect; }
    }

    /// <inheritdoc />
    public IEnumerable<Adorner> GetDragOverAdorners(IEnumerable<ReparentingInformation> infos)
    {
      return _channelControlViewModelImplementation.GetDragOverAdorners(infos);
    }

    /// <inheritdoc />
    public IEnumerable<Adorner> GetBoundsChangeAdorners(IEnumerable<ReparentingInformation> infos)
    {
      return _channelControlViewModelImplementation.GetBoundsChangeAdorners(infos);
    }

    /// <inheritdoc />
    public ReparentingStyle ReparentingStyle
    {
      get { return _channelControlViewModelImplementation.ReparentingStyle; }
    }

    /// <inheritdoc />
    public bool CanAddChildren(IEnumerable<ReparentingInformation> infos)
    {
      return _channelControlViewModelImplementation.CanAddChildren(infos);
    }

    /// <inheritdoc />
    public bool CanRemoveChildren(IEnumerable<ReparentingInformation> infos)
    {
      return _channelControlViewModelImplementation.CanRemoveChildren(infos);
    }

    /// <inheritdoc />
    public void AddChildren(IEnumerable<ReparentingInformation> infos)
    {
      _channelControlViewModelImplementation.AddChildren(infos);
    }

    /// <inheritdoc />
    public void RemoveChildren(IEnumerable<ReparentingInformation> infos)
    {
      _channelControlViewModelImplementation.RemoveChildren(infos);
    }

    /// <inheritdoc />
    public void UpdatePositions(IEnumerable<ReparentingInformation> infos)
    {
      _channelControlViewModelImplementation.UpdatePositions(infos);
    }

    /// <inheritdoc />
    public void FinishPlacement(IEnumerable<ReparentingInformation> infos)
    {
      _channelControlViewModelImplementation.FinishPlacement(infos);
    }

    /// <inheritdoc />
    public SMPoint PastePositionOffset
    {
      get { return _channelControlViewModelImplementation.PastePositionOffset; }
    }
  }
}
