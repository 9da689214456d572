/*
 * Gives the channel odometer the designer behaviour of a plain odometer plus channel-specific
 * behaviour. The channel part lives in one helper object that the constructor creates with this
 * view model as its owner. Most lifecycle hooks (model property changes, placement, context menu)
 * run the base first and then forward to the helper. ModelDetached reverses that order, and
 * SetProperty offers each property to the helper before the base. The reparenting, adorner and
 * selection members are answered by the helper alone. Command content is built in layers: the base
 * entries, then edits to the configuration pane, then whatever the helper appends.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
  /// <summary>
  /// A view model class for a Channel Odometer control.
  /// </summary>
  public class ChannelOdometerViewModel : OdometerViewModel, IChannelControlViewValueAccessor
  {
    /// <summary>
    /// Holds the channel behaviour every forwarding member below relies on; the generic arguments
    /// bind it to this view model and model type, and it is assigned once in the constructor.
    /// </summary>
    private readonly NumericChannelControlViewModelImplementation<ChannelOdometerViewModel, ChannelOdometerModel>
      _channelControlViewModelImplementation;

    /// <summary>
    /// Initializes a new instance of the ChannelOdometerViewModel class with the specified model.
    /// </summary>
    /// <param name="model">The model with which to initialize this view model.</param>
    public ChannelOdometerViewModel(ChannelOdometerModel model) : base(model)
    {
      // The helper receives this instance so it can call back into the view model; the field is
      // set only after the base constructor returns, so nothing that reaches the helper should run
      // during base construction.
      _channelControlViewModelImplementation = new NumericChannelControlViewModelImplementation<ChannelOdometerViewModel, ChannelOdometerModel>(this);
    }

    /// <summary>
    /// Called when the value is changed.
    /// </summary>
    /// <param name="newValue">The new value.</param>
    protected override void OnValueChanged(object newValue)
    {
      // Value changes raised by the base class are tagged Internal here, so every notification
      // reaches the helper with a source; other callers use the public overload to pass their own.
      OnValueChanged(newValue, PropertyChangeSource.Internal);
    }

    /// <summary>
    /// Called when the value changes.
    /// </summary>
    /// <param name="newValue">The new value.</param>
    /// <param name="source">The source of the value change.</param>
    public void OnValueChanged(object newValue, PropertyChangeSource source)
    {
      // Both overloads end here, so the helper is the single place that reacts to value changes.
      _channelControlViewModelImplementation.OnValueChanged(newValue, source);
    }

    /// <summary>
    /// Creates the command content.
    /// </summary>
    /// <param name="context">The command content.</param>
    public override void CreateCommandContent(ICommandPresentationContext context)
    {
      // The base must add its entries first, because the Remove calls below act on what the base
      // has already put into the configuration pane.
      base.CreateCommandContent(context);

      // Everything inside this using block, additions and removals alike, is scoped to the
      // configuration pane content.
      using (context.AddConfigurationPaneContent())
      {
        context.Remove(ConfigurationBasedSoftwareControlIndicatorCommands.ControlIndicatorCommand);
        // Unlike its neighbours, this command is identified by its string id; the minimum and
        // maximum editors below use ids from the same prefix.
        context.Remove("NI.NumericCommands:SetNumericIntervalCommand");
        context.Remove(ConfigurationPaneCommands.FormatGroupCommand);

        // Digit settings and the animation toggle go into the Behavior group.
        using (context.AddGroup(ConfigurationPaneCommands.BehaviorGroupCommand))
        {
          IndustryControlsCommands.AddOdometerDigitContent(context);
          context.Add(IndustryControlsCommands.BindUseAnimation);
        }
        using (context.AddGroup(ConfigurationPaneCommands.VisualStyleGroupCommand))
        {
          // Both fraction color editors are created with ColorOnly set to false.
          context.Add(IndustryControlsCommands.BindFractionBackground, new ColorBoxFactory { ColorOnly = false });
          context.Add(IndustryControlsCommands.BindFractionForeground, new ColorBoxFactory { ColorOnly = false });
        }
        // The Behavior group is opened a second time so the minimum and maximum editors follow the
        // visual style group.
        using (context.AddGroup(ConfigurationPaneCommands.BehaviorGroupCommand))
        {
          // Read once so both numeric text boxes use the model's current value type for entry.
          var numericType = Model.ValueType;
          context.Add(new TypedNumericPropertySymbolCommand(NumericControlModel.MinimumSymbol,
                                                            MinMaxPropertySymbolDataModel.GetCreator())
                      {
                        LabelTitle = NumericHeaders.NumericMinimumLabel,
                        UniqueId = "NI.NumericCommands:SetNumericMinimumCommand",
                      },
                      new NumericTextBoxFactory(numericType));

          context.Add(new TypedNumericPropertySymbolCommand(NumericControlModel.MaximumSymbol,
                                                            MinMaxPropertySymbolDataModel.GetCreator())
                      {
                        LabelTitle = NumericHeaders.NumericMaximumLabel,
                        UniqueId = "NI.NumericCommands:SetNumericMaximumCommand",
                      },
                      new NumericTextBoxFactory(numericType));
        }
      }

      // Runs last, so the helper's entries come after every base and odometer entry and are not
      // affected by the removals above.
      _channelControlViewModelImplementation.CreateCommandContent(context);
    }

    /// <summary>
    /// Called before the context menu is opened.
    /// </summary>
    protected override void OnCreateContextMenu(CreateContextMenuRoutedEventArgs args)
    {
      base.OnCreateContextMenu(args);
      // The helper adds its items after the base has populated the menu.
      _channelControlViewModelImplementation.OnCreateContextMenu(args);
    }

    /// <inheritdoc/>
    public override bool ModelDetached(Element modelElement)
    {
      // The helper is told before the base detaches; the result returned is the base's.
      _channelControlViewModelImplementation.ModelDetached(modelElement);
      return base.ModelDetached(modelElement);
    }

    /// <summary>
    /// Gets or sets the value displayed by the view.
    /// </summary>
    public object ViewValue
    {
      // Reads and writes go through the base class's Helper rather than the channel helper field.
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
      // The base handles the change first, then the helper sees the same element, name and
      // transaction item.
      _channelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName, transactionItem);
    }

    /// <inheritdoc/>
    protected override void SetProperty(PropertySymbol identifier, object value)
    {
      // The helper gets first refusal: true means it handled the property and the base is skipped,
      // false hands the property to the base.
      if (!_channelControlViewModelImplementation.SetProperty(identifier, value))
      {
        base.SetProperty(identifier, value);
      }
    }

    /// <inheritdoc/>
    public override void Placed(PlacementReleaseEventArgs args)
    {
      base.Placed(args);
      // The helper's placement work runs after the base has placed the control.
      _channelControlViewModelImplementation.Placed(args);
    }

    /// <inheritdoc />
    public override IEnumerable<Adorner> GetHardSelectAdorners()
    {
      // The base's adorners are passed in, and the helper returns the collection that is actually
      // used.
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
      // From here on, the selection and reparenting members take their answers entirely from the
      // helper, with no base involvement.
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
