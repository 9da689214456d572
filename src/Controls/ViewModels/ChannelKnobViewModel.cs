/*
 * Adds channel behaviour to the knob view model through one numeric pointer channel helper,
 * created in the constructor and kept for the instance's lifetime. Overrides call the knob base
 * first and then the helper. The exceptions are ModelDetached, where the helper goes first, and
 * SetProperty, where the helper can claim a property before the base sees it. Value changes raised
 * by the base are tagged as coming from the view and go only to the helper. ViewValue reads and
 * writes through Helper, and the reparenting members return the helper's answers as they are.
 */
using NationalInstruments.Controls.Design;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;
using System.Collections.Generic;
using System.Windows.Documents;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// The ViewModel implementation for NationalInstruments.Hmi.Core.ChannelKnob.
    /// </summary>
    public class ChannelKnobViewModel : KnobViewModel, IChannelControlViewValueAccessor, IChannelControlViewModel
    {
        /// <summary>
        /// A pointer-specific channel helper, fixed once in the constructor. Its generic arguments
        /// bind it to this view model and to ChannelKnobModel.
        /// </summary>
        private readonly NumericPointerChannelControlViewModelImplementation<ChannelKnobViewModel, ChannelKnobModel> _channelControlViewModelImplementation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelKnobViewModel"/> class.
        /// </summary>
        /// <param name="model">The model associated with this view model.</param>
        public ChannelKnobViewModel(ChannelKnobModel model)
            : base(model)
        {
            // Created after the base constructor has finished, with this passed in so the helper
            // can act on the view model. Forwarding through the field depends on this assignment
            // having happened.
            _channelControlViewModelImplementation = new NumericPointerChannelControlViewModelImplementation<ChannelKnobViewModel, ChannelKnobModel>(this);
        }

        /// <inheritdoc />
        protected override void OnValueChanged(object newValue)
        {
            // Base value-change notifications are forwarded with the View source.
            OnValueChanged(newValue, PropertyChangeSource.View);
        }

        /// <summary>
        /// It has no access modifier, so it is private, and it is only reached from the override
        /// above. Nothing outside can supply a different source here.
        /// </summary>
        void OnValueChanged(object newValue, PropertyChangeSource source)
        {
            // The new value goes to the helper alone. The base OnValueChanged is not called.
            _channelControlViewModelImplementation.OnValueChanged(newValue, source);
        }

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);
            // Channel commands are added after the knob's own command content.
            _channelControlViewModelImplementation.CreateCommandContent(context);
        }

        /// <inheritdoc />
        protected override void OnCreateContextMenu(CreateContextMenuRoutedEventArgs args)
        {
            base.OnCreateContextMenu(args);
            // The helper extends the context menu after the base has populated it.
            _channelControlViewModelImplementation.OnCreateContextMenu(args);
        }

        /// <inheritdoc />
        public override bool ModelDetached(Element modelElement)
        {
            // Detaching runs in the helper first. The base result is returned unchanged.
            _channelControlViewModelImplementation.ModelDetached(modelElement);
            return base.ModelDetached(modelElement);
        }
        #region IChannelControlView implementation

        /// <summary>
        /// Gets or sets the view value.
        /// </summary>
        /// <value>
        /// The view value.
        /// </value>
        public object ViewValue 
        {
            get
            {
                // Goes through Helper rather than the channel helper field.
                return Helper.GetValue();
            }
            set 
            {
                // Writes go through the same Helper object that reads use.
                Helper.SetValue(value);
            }
        }
        #endregion

        /// <inheritdoc />
        public override void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);
            // The helper sees a property change only after the base has processed it.
            _channelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName, transactionItem);
        }
        
        /// <inheritdoc />
        protected override void SetProperty(PropertySymbol identifier, object value)
        {
            // If the helper returns true, the property is treated as handled and the base setter
            // never runs. Otherwise the same identifier and value reach the base.
            if (!_channelControlViewModelImplementation.SetProperty(identifier, value))
                base.SetProperty(identifier, value);
        }

        #region Reparenting
        /// <inheritdoc />
        public override void Placed(PlacementReleaseEventArgs args)
        {
            base.Placed(args);
            // The helper reacts to placement after the base class.
            _channelControlViewModelImplementation.Placed(args);
        }

        /// <inheritdoc />
        public override IEnumerable<Adorner> GetHardSelectAdorners()
        {
            // The helper receives the base hard-select adorners and decides the final set.
            return _channelControlViewModelImplementation.GetHardSelectAdorners(base.GetHardSelectAdorners());
        }

        /// <inheritdoc />
        public override IEnumerable<Adorner> GetSoftSelectAdorners()
        {
            // The soft-select adorners follow the same pattern, with the base set passed in.
            return _channelControlViewModelImplementation.GetSoftSelectAdorners(base.GetSoftSelectAdorners());
        }

        /// <inheritdoc />
        public SMRect SoftSelectionRectangle
        {
            // Comes from the helper, with nothing stored on the view model.
            get { return _channelControlViewModelImplementation.SoftSelectionRectangle; }
        }

        /// <inheritdoc />
        public bool ShowHighlightRect
        {
            get { return _channelControlViewModelImplementation.ShowHighlightRect; }
        }

        #region IDesignerParent

        /// <inheritdoc />
        public IEnumerable<Adorner> GetDragOverAdorners(IEnumerable<ReparentingInformation> infos)
        {
            // This and the remaining designer-parent members have no base logic, so the helper's
            // answers are returned as they are.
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
            // The reparenting style is the helper's.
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
            // The paste offset comes directly from the helper.
            get { return _channelControlViewModelImplementation.PastePositionOffset; }
        }
        #endregion // IDesignerParent
        #endregion // Reparenting
    }
}
