/*
 * Shows a channel-bound array model in an ArrayViewer and hands nearly all channel behavior to one
 * helper object made in the constructor. Value edits, detach, property changes, placement,
 * adorners, paste offset and reparenting all go through that helper. Where base is also called,
 * the order varies by member, and SetProperty asks the helper first and uses base only as a
 * fallback. The reparenting members never call base, so child handling comes entirely from the
 * helper.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using Binding = System.Windows.Data.Binding;

using NationalInstruments.Controls;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.MocCommon.Design;
using NationalInstruments.PanelCommon;
using NationalInstruments.PanelCommon.Design;
using NationalInstruments.SourceModel;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// View model that is bound to an array model.
    /// </summary>
    public class ChannelArrayViewerViewModel : ArrayViewerViewModel, IChannelControlViewModel
    {
        /// <summary>
        /// Set once in the constructor and never replaced; every channel-related override below
        /// relies on it being non-null.
        /// </summary>
        private readonly ArrayViewerChannelControlViewModelImplementation<ChannelArrayViewerViewModel> _channelControlViewModelImplementation; 

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="model">This view model's model.</param>
        public ChannelArrayViewerViewModel(ChannelArrayViewerModel model) : base(model)
        {
            // The helper gets this view model so it can act on it; the base constructor has
            // already run at this point.
            _channelControlViewModelImplementation = new ArrayViewerChannelControlViewModelImplementation<ChannelArrayViewerViewModel>(this);
        }

        /// <summary>
        /// Create the view for this view model.
        /// </summary>
        /// <returns>ArrayViewer view.</returns>
        public override object CreateView()
        {
            ArrayViewer view = new ArrayViewer();
            // The view is bound through DoBindToView before it is returned, so callers receive a
            // view already wired to this view model.
            DoBindToView(view);
            return view;
        }

        /// <summary>
        /// Create the command content for this view model.
        /// </summary>
        /// <param name="context">This view model's command presentation context.</param>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);
            // Base content is added first, and the helper then adds its channel commands to the
            // same context.
            _channelControlViewModelImplementation.CreateCommandContent(context);
        }

        /// <summary>
        /// Copies the specified value into the model's Value property.
        /// </summary>
        /// <param name="newValue">The value to copy.</param>
        protected override void OnArrayValueChanged(object newValue)
        {            
            // Base is not called: array edits from the view reach the model only through the
            // helper, tagged as an interactive update.
            _channelControlViewModelImplementation.OnValueChanged(newValue, PropertyChangeSource.InteractiveUpdate);
        }

        /// <inheritdoc/>
        public override bool ModelDetached(Element modelElement)
        {
            // The helper handles the detach before base does; the result returned comes only from
            // base.
            _channelControlViewModelImplementation.ModelDetached(modelElement);

            return base.ModelDetached(modelElement);
        }

        /// <inheritdoc/>
        public override void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            // Here base runs first, then the helper, the reverse of the detach order.
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);

            _channelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName, transactionItem);
        }
        
        /// <inheritdoc/>
        protected override void SetProperty(PropertySymbol identifier, object value)
        {
            // The helper returns true when it handled the identifier; only when it returns false
            // does base set the property.
            if (!_channelControlViewModelImplementation.SetProperty(identifier, value))
            {
                base.SetProperty(identifier, value);
            }
        }

        /// <inheritdoc/>
        public override void Placed(PlacementReleaseEventArgs args)
        {
            base.Placed(args);

            _channelControlViewModelImplementation.Placed(args);
        }

        /// <inheritdoc/>
        public override IEnumerable<Adorner> GetHardSelectAdorners()
        {
            // The helper gets base's adorners and returns the final list, so it can add to or
            // replace them.
            return _channelControlViewModelImplementation.GetHardSelectAdorners(base.GetHardSelectAdorners());
        }

        /// <inheritdoc/>
        public override IEnumerable<Adorner> GetSoftSelectAdorners()
        {
            return _channelControlViewModelImplementation.GetSoftSelectAdorners(base.GetSoftSelectAdorners());
        }   
        
        /// <inheritdoc/>
        public override SMRect SoftSelectionRectangle => _channelControlViewModelImplementation.CalculateSoftSelectionRectangle(base.SoftSelectionRectangle);
        
        /// <inheritdoc/>
        public override bool ShowHighlightRect => _channelControlViewModelImplementation.ShowHighlightRect;

        /// <inheritdoc/>
        public override ReparentingStyle ReparentingStyle => ReparentingStyle.None;
        
        /// <inheritdoc/>
        public override SMPoint PastePositionOffset => _channelControlViewModelImplementation.PastePositionOffset;

        /// <inheritdoc/>
        public override IEnumerable<Adorner> GetBoundsChangeAdorners(IEnumerable<ReparentingInformation> infos)
        {
            // None of the reparenting members call base; their results and effects depend on the
            // helper alone.
            return _channelControlViewModelImplementation.GetBoundsChangeAdorners(infos);
        }

        /// <inheritdoc/>
        public override bool CanAddChildren(IEnumerable<ReparentingInformation> infos)
        {
            return _channelControlViewModelImplementation.CanAddChildren(infos);
        }

        /// <inheritdoc/>
        public override bool CanRemoveChildren(IEnumerable<ReparentingInformation> infos)
        {
            return _channelControlViewModelImplementation.CanRemoveChildren(infos);
        }

        /// <inheritdoc/>
        public override void AddChildren(IEnumerable<ReparentingInformation> infos)
        {
            _channelControlViewModelImplementation.AddChildren(infos);
        }

        /// <inheritdoc/>
        public override void RemoveChildren(IEnumerable<ReparentingInformation> infos)
        {
            _channelControlViewModelImplementation.RemoveChildren(infos);
        }

        /// <inheritdoc/>
        public override void UpdatePositions(IEnumerable<ReparentingInformation> infos)
        {
            _channelControlViewModelImplementation.UpdatePositions(infos);
        }

        /// <inheritdoc/>
        public override void FinishPlacement(IEnumerable<ReparentingInformation> infos)
        {
            _channelControlViewModelImplementation.FinishPlacement(infos);
        }
    }
}
