using System.Collections.Generic;
using System.Windows.Documents;
using NationalInstruments.Controls.Design;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
  /// <summary>
  /// A view model class for a Channel Ring Selector control.
  /// </summary>
  public class ChannelRingSelectorViewModel : RingSelectorViewModel, IChannelControlViewModel
  {
    /// <summary>
    /// Selector flavour of the channel binding, keyed only by the view model type because the
    /// selected item is not numeric.
    /// </summary>
    private readonly SelectorChannelControlViewModelImplementation<ChannelRingSelectorViewModel>
      _channelControlViewModelImplementation;

    /// <summary>
    /// Initializes a new instance of the ChannelRingSelectorViewModel class with the specified model.
    /// </summary>
    /// <param name="model">The model with which to initialize this view model.</param>
    public ChannelRingSelectorViewModel(ChannelRingSelectorModel model) : base(model)
    {
      // Set after the base constructor, so base callbacks during construction run before the
      // binding exists.
      _channelControlViewModelImplementation = new SelectorChannelControlViewModelImplementation<ChannelRingSelectorViewModel>(this);
    }

    /// <summary>
    /// Creates the command content.
    /// </summary>
    /// <param name="context">The command content.</param>
    public override void CreateCommandContent(ICommandPresentationContext context)
    {
      base.CreateCommandContent(context);
      // Channel commands follow the base pane content so they appear after it.
      _channelControlViewModelImplementation.CreateCommandContent(context);
    }

    /// <inheritdoc/>
    public override bool ModelDetached(Element modelElement)
    {
      // The binding detaches first, while the model element is still attached.
      _channelControlViewModelImplementation.ModelDetached(modelElement);
      return base.ModelDetached(modelElement);
    }

    /// <summary>
    ///  Sets the selected item for the view model.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetViewValue(object value)
    {
      // Write-only entry used by the binding to push a channel value into the selector; it goes
      // straight to the helper, bypassing SetProperty.
      Helper.SetValue(value);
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
      // Base handling runs first, so the binding sees the state the base has already updated.
      _channelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName, transactionItem);
    }

    /// <inheritdoc/>
    protected override void SetProperty(PropertySymbol identifier, object value)
    {
      // Properties the binding claims never reach the base selector.
      if (!_channelControlViewModelImplementation.SetProperty(identifier, value))
      {
        base.SetProperty(identifier, value);
      }
    }

    /// <inheritdoc/>
    public override void Placed(PlacementReleaseEventArgs args)
    {
      base.Placed(args);
      // The binding runs after the base placement completes.
      _channelControlViewModelImplementation.Placed(args);
    }

    /// <inheritdoc />
    public override IEnumerable<Adorner> GetHardSelectAdorners()
    {
      // The binding wraps the base adorners rather than replacing the call.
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
      // The drop-target members below delegate entirely to the binding.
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
