/*
 * Adds channel behaviour to the linear progress bar view model through a progress-bar channel
 * helper created in the constructor. The overrides call the base first and then the helper. The
 * exceptions are ModelDetached, which detaches the helper first, and SetProperty, which offers
 * each property to the helper before the base. Value changes and context menus are left entirely
 * to the base class. The class implements only IChannelControlViewModel and has no ViewValue. The
 * selection and reparenting members return the helper's results.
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
    /// The ViewModel implementation for NationalInstruments.Hmi.Core.ChannelLinearProgressBar.
    /// </summary>
    public class ChannelLinearProgressBarViewModel : LVLinearProgressBarViewModel, IChannelControlViewModel
    {
        /// <summary>
        /// The helper takes only the view model type as a generic argument; no model type is bound
        /// here. It is readonly and assigned once.
        /// </summary>
        private readonly ProgressBarChannelControlViewModelImplementation<ChannelLinearProgressBarViewModel> _channelControlViewModelImplementation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelLinearProgressBarViewModel"/> class.
        /// </summary>
        /// <param name="model">The model associated with this view model.</param>
        public ChannelLinearProgressBarViewModel(ChannelLinearProgressBarModel model)
            : base(model)
        {
            // Assigned after base(model) has finished, with this passed in. Every forwarding
            // member below depends on this field being set.
            _channelControlViewModelImplementation = new ProgressBarChannelControlViewModelImplementation<ChannelLinearProgressBarViewModel>(this);
        }

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);
            // Channel commands are added after the progress bar's own command content.
            _channelControlViewModelImplementation.CreateCommandContent(context);
        }

        /// <inheritdoc />
        public override bool ModelDetached(Element modelElement)
        {
            // The helper is detached before the base class. The base return value is passed
            // through.
            _channelControlViewModelImplementation.ModelDetached(modelElement);
            return base.ModelDetached(modelElement);
        }

        /// <inheritdoc />
        public override void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);
            // The helper sees each property change after the base has handled it.
            _channelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName, transactionItem);
        }
        
        /// <inheritdoc />
        protected override void SetProperty(PropertySymbol identifier, object value)
        {
            // A true result from the helper means the property is consumed and the base setter is
            // skipped. A false result sends the same identifier and value on to the base.
            if (!_channelControlViewModelImplementation.SetProperty(identifier, value))
                base.SetProperty(identifier, value);
        }

        #region Reparenting
        /// <inheritdoc />
        public override void Placed(PlacementReleaseEventArgs args)
        {
            base.Placed(args);
            // The helper's placement handling runs after the base class's.
            _channelControlViewModelImplementation.Placed(args);
        }

        /// <inheritdoc />
        public override IEnumerable<Adorner> GetHardSelectAdorners()
        {
            // The base hard-select adorners are passed to the helper, which returns the set
            // actually shown.
            return _channelControlViewModelImplementation.GetHardSelectAdorners(base.GetHardSelectAdorners());
        }

        /// <inheritdoc />
        public override IEnumerable<Adorner> GetSoftSelectAdorners()
        {
            // The soft-select adorners go through the helper in the same way.
            return _channelControlViewModelImplementation.GetSoftSelectAdorners(base.GetSoftSelectAdorners());
        }

        /// <inheritdoc />
        public SMRect SoftSelectionRectangle
        {
            // Reads the rectangle from the helper. The view model keeps no copy.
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
            // From here on, the designer-parent members have no base logic and simply return the
            // helper's answers.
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
            // The reparenting style is decided by the helper.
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
            // Whether children may be removed is the helper's decision alone.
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
            // Finishing placement is left entirely to the helper.
            _channelControlViewModelImplementation.FinishPlacement(infos);
        }

        /// <inheritdoc />
        public SMPoint PastePositionOffset
        {
            // The paste offset comes from the helper.
            get { return _channelControlViewModelImplementation.PastePositionOffset; }
        }
        #endregion // IDesignerParent
        #endregion // Reparenting
    }
}
