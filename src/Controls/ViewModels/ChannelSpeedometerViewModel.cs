/*
 * Gives the channel speedometer the designer behaviour of a plain speedometer plus
 * channel-specific behaviour. The channel part lives in one helper object built with this view
 * model as its owner. Hooks such as property changes, placement and the context menu run the base
 * first and then the helper. ModelDetached tells the helper first, and SetProperty lets the helper
 * claim a property before the base sees it. Command content is layered: base entries, speedometer
 * configuration-pane settings, shared industry-control content for the model, then the helper's
 * entries.
 */
using System.Collections.Generic;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;
using System.Windows.Documents;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
  /// <summary>
  /// A view model class for a Channel Speedometer control.
  /// </summary>
  public class ChannelSpeedometerViewModel : SpeedometerViewModel, IChannelControlViewValueAccessor
  {
    /// <summary>
    /// The shared channel behaviour object, assigned once in the constructor; the forwarding
    /// members below assume it is set.
    /// </summary>
    private readonly NumericChannelControlViewModelImplementation<ChannelSpeedometerViewModel, ChannelSpeedometerModel>
      _channelControlViewModelImplementation;

    /// <summary>
    /// Initializes a new instance of the ChannelSpeedometerViewModel class with the specified model.
    /// </summary>
    /// <param name="model">The model with which to initialize this view model.</param>
    public ChannelSpeedometerViewModel(ChannelSpeedometerModel model) : base(model)
    {
      // This instance is passed so the helper can call back into the view model after the base
      // constructor has finished.
      _channelControlViewModelImplementation = new NumericChannelControlViewModelImplementation<ChannelSpeedometerViewModel, ChannelSpeedometerModel>(this);
    }

    /// <summary>
    /// Creates the command content.
    /// </summary>
    /// <param name="context">The command content.</param>
    public override void CreateCommandContent(ICommandPresentationContext context)
    {
      // The base entries come first; this method only adds to them and removes nothing.
      base.CreateCommandContent(context);

      using (context.AddConfigurationPaneContent())
      {
        // Speedometer settings are placed inside the Behavior group of the configuration pane.
        using (context.AddGroup(ConfigurationPaneCommands.BehaviorGroupCommand))
        {
          IndustryControlsCommands.AddSweepTypeContent(context);
          // The scale type is shown as a combo box whose two items are the mph and kph commands.
          using (context.AddGroup(IndustryControlsCommands.SetSpeedometerScaleTypeCommand, ComboBoxLayoutFactory.ForConfigurationPane))
          {
            context.Add(IndustryControlsCommands.SetSpeedometerMphCommand, ComboBoxItemFactory.ForConfigurationPane);
            context.Add(IndustryControlsCommands.SetSpeedometerKphCommand, ComboBoxItemFactory.ForConfigurationPane);
          }

          // Ties the warning arc threshold entry to the model's current numeric value type.
          var numericType = Model.ValueType;
          context.Add(IndustryControlsCommands.BindSpeedometerWarningArcThreshold,
                      new NumericTextBoxFactory(numericType));
          // Added last in the Behavior group, after the threshold box.
          context.Add(IndustryControlsCommands.BindDependentScaleVisibility);
        }
      }

      // Runs outside the configuration-pane scope and receives the model itself.
      IndustryControlsCommands.CreateIndustryControlCommandContent(context, Model);
      // Helper entries are appended last, after all speedometer and industry-control content.
      _channelControlViewModelImplementation.CreateCommandContent(context);
    }

    /// <summary>
    /// Called before the context menu is opened.
    /// </summary>
    protected override void OnCreateContextMenu(CreateContextMenuRoutedEventArgs args)
    {
      base.OnCreateContextMenu(args);
      // The helper adds its items after the base menu is built.
      _channelControlViewModelImplementation.OnCreateContextMenu(args);
    }

    /// <inheritdoc/>
    public override bool ModelDetached(Element modelElement)
    {
      // The helper is detached before the base; the value returned is the base's.
      _channelControlViewModelImplementation.ModelDetached(modelElement);
      return base.ModelDetached(modelElement);
    }

    /// <summary>
    /// Gets or sets the value displayed by the view.
    /// </summary>
    public object ViewValue
    {
      // Unlike the channel helper, the displayed value is read and written through the base
      // class's Helper.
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
      // Base first, then the helper with the same arguments.
      _channelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName, transactionItem);
    }

    /// <inheritdoc/>
    protected override void SetProperty(PropertySymbol identifier, object value)
    {
      // A true result means the helper consumed the property and the base never sees it.
      if (!_channelControlViewModelImplementation.SetProperty(identifier, value))
      {
        base.SetProperty(identifier, value);
      }
    }

    /// <inheritdoc/>
    public override void Placed(PlacementReleaseEventArgs args)
    {
      base.Placed(args);
      // The helper acts only after the base placement completes.
      _channelControlViewModelImplementation.Placed(args);
    }

    /// <inheritdoc />
    public override IEnumerable<Adorner> GetHardSelectAdorners()
    {
      // The helper receives the base adorners and decides the final set.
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
      // This and the remaining members answer only from the helper.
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
