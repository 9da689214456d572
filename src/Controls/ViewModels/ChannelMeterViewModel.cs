/*
 * Adds channel behaviour to the meter view model through a numeric pointer channel helper, held in
 * an internal field. The overrides call the meter base first and then the helper. The exceptions
 * are ModelDetached, where the helper goes first, and SetProperty, where the helper gets first
 * claim on each property. Value changes raised by the base are tagged as coming from the view and
 * sent only to the helper. ViewValue reads and writes through Helper, and the selection and
 * reparenting members return the helper's results.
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
    /// The ViewModel implementation for NationalInstruments.Hmi.Core.ChannelMeter.
    /// </summary>
    public class ChannelMeterViewModel : MeterViewModel, IChannelControlViewValueAccessor, IChannelControlViewModel
    {
        /// <summary>
        /// It is internal rather than private, so other code in the same assembly can reach the
        /// helper directly. It is readonly and assigned once in the constructor. Its generic
        /// arguments bind it to this view model and to ChannelMeterModel.
        /// </summary>
        internal readonly NumericPointerChannelControlViewModelImplementation<ChannelMeterViewModel, ChannelMeterModel> ChannelControlViewModelImplementation;
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelMeterViewModel"/> class.
        /// </summary>
        /// <param name="model">The model associated with this view model.</param>
        public ChannelMeterViewModel(ChannelMeterModel model)
            : base(model)
        {
            // Created after base(model) returns, with this passed in. Until this line runs the
            // field is null, and every forwarding member depends on it being set.
            ChannelControlViewModelImplementation = new NumericPointerChannelControlViewModelImplementation<ChannelMeterViewModel, ChannelMeterModel>(this);
        }

        /// <inheritdoc />
        protected override void OnValueChanged(object newValue)
        {
            // Value changes raised through the base hook are passed on with the View source.
            this.OnValueChanged(newValue, PropertyChangeSource.View);
        }

        /// <summary>
        /// A private overload, reached only from the override above, so the source is always View
        /// here.
        /// </summary>
        private void OnValueChanged(object newValue, PropertyChangeSource source)
        {
            // The value goes to the helper only. The base OnValueChanged is not called.
            ChannelControlViewModelImplementation.OnValueChanged(newValue, source);
        }

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);
            // Channel commands follow the meter's own command content.
            ChannelControlViewModelImplementation.CreateCommandContent(context);
        }

        /// <inheritdoc />
        protected override void OnCreateContextMenu(CreateContextMenuRoutedEventArgs args)
        {
            base.OnCreateContextMenu(args);
            // The helper adds its context menu entries after the base menu has been built.
            ChannelControlViewModelImplementation.OnCreateContextMenu(args);
        }

        /// <inheritdoc />
        public override bool ModelDetached(Element modelElement)
        {
            // The helper is detached before the base class. The base result is what gets returned.
            ChannelControlViewModelImplementation.ModelDetached(modelElement);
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
                // Reads through Helper rather than the channel helper field.
                return Helper.GetValue();
            }
            set 
            {
                // Writes use the same Helper object as reads.
                Helper.SetValue(value);
            }
        }
        #endregion

        /// <inheritdoc />
        public override void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);
            // The helper sees each property change after the base has handled it.
            ChannelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName, transactionItem);
        }
        
        /// <inheritdoc />
        protected override void SetProperty(PropertySymbol identifier, object value)
        {
            // The helper is asked first. Only a false result lets the base setter handle the same
            // identifier and value.
            if (!ChannelControlViewModelImplementation.SetProperty(identifier, value))
                base.SetProperty(identifier, value);
        }

        #region Reparenting
        /// <inheritdoc />
        public override void Placed(PlacementReleaseEventArgs args)
        {
            base.Placed(args);
            // The helper's placement handling runs after the base class's.
            ChannelControlViewModelImplementation.Placed(args);
        }

        /// <inheritdoc />
        public override IEnumerable<Adorner> GetHardSelectAdorners()
        {
            // The base adorners are handed to the helper, which returns the final hard-select set.
            return ChannelControlViewModelImplementation.GetHardSelectAdorners(base.GetHardSelectAdorners());
        }

        /// <inheritdoc />
        public override IEnumerable<Adorner> GetSoftSelectAdorners()
        {
            // Soft-select adorners are combined in the same way, with the base set passed in.
            return ChannelControlViewModelImplementation.GetSoftSelectAdorners(base.GetSoftSelectAdorners());
        }

        /// <inheritdoc />
        public SMRect SoftSelectionRectangle
        {
            // Comes from the helper, with nothing stored on the view model.
            get { return ChannelControlViewModelImplementation.SoftSelectionRectangle; }
        }

        /// <inheritdoc />
        public bool ShowHighlightRect
        {
            get { return ChannelControlViewModelImplementation.ShowHighlightRect; }
        }

        #region IDesignerParent

        /// <inheritdoc />
        public IEnumerable<Adorner> GetDragOverAdorners(IEnumerable<ReparentingInformation> infos)
        {
            // This and the following designer-parent members have no base logic and delegate
            // entirely to the helper.
            return ChannelControlViewModelImplementation.GetDragOverAdorners(infos);
        }

        /// <inheritdoc />
        public IEnumerable<Adorner> GetBoundsChangeAdorners(IEnumerable<ReparentingInformation> infos)
        {
            return ChannelControlViewModelImplementation.GetBoundsChangeAdorners(infos);
        }

        /// <inheritdoc />
        public ReparentingStyle ReparentingStyle
        {
            // The reparenting style is the helper's.
            get { return ChannelControlViewModelImplementation.ReparentingStyle; }
        }

        /// <inheritdoc />
        public bool CanAddChildren(IEnumerable<ReparentingInformation> infos)
        {
            return ChannelControlViewModelImplementation.CanAddChildren(infos);
        }

        /// <inheritdoc />
        public bool CanRemoveChildren(IEnumerable<ReparentingInformation> infos)
        {
            // Whether children may be removed is decided by the helper alone.
            return ChannelControlViewModelImplementation.CanRemoveChildren(infos);
        }

        /// <inheritdoc />
        public void AddChildren(IEnumerable<ReparentingInformation> infos)
        {
            ChannelControlViewModelImplementation.AddChildren(infos);
        }

        /// <inheritdoc />
        public void RemoveChildren(IEnumerable<ReparentingInformation> infos)
        {
            ChannelControlViewModelImplementation.RemoveChildren(infos);
        }

        /// <inheritdoc />
        public void UpdatePositions(IEnumerable<ReparentingInformation> infos)
        {
            ChannelControlViewModelImplementation.UpdatePositions(infos);
        }

        /// <inheritdoc />
        public void FinishPlacement(IEnumerable<ReparentingInformation> infos)
        {
            // Finishing placement is left to the helper.
            ChannelControlViewModelImplementation.FinishPlacement(infos);
        }

        /// <inheritdoc />
        public SMPoint PastePositionOffset
        {
            // The paste offset comes directly from the helper.
            get { return ChannelControlViewModelImplementation.PastePositionOffset; }
        }
        #endregion // IDesignerParent
        #endregion // Reparenting
    }
}
