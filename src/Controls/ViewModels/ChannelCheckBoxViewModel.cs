/*
 * Runtime view model for a channel-bound check box that hands almost all channel, command, adorner
 * and reparenting work to a CheckBoxChannelControlViewModelImplementation created in the
 * constructor. Most overrides run the base class first and then the implementation. ModelDetached
 * reverses that order, and SetProperty reaches the base only when the implementation declines the
 * identifier. The adorner overrides pass the base adorners into the implementation, which returns
 * the final set. The created LVCheckBox view sends its Checked, Unchecked and Indeterminate events
 * into the implementation's OnValueChanged, which writes the channel value to the model.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// The runtime view model for a ChannelCheckBox.
    /// </summary>
    [NIAnnotation(SupportsReentrantPlacement = true, HasComplexDragOver = true)]
    public class ChannelCheckBoxViewModel : LVCheckBoxViewModel, IChannelControlViewModel, IDesignerParentAdornerProvider, ICustomizeSoftSelectionRect
    {
        /// <summary>
        /// Readonly and assigned once in the constructor. Every interface member further down
        /// forwards to this object, so it must exist before any framework callback reaches the view
        /// model.
        /// </summary>
        private readonly CheckBoxChannelControlViewModelImplementation<ChannelCheckBoxViewModel> _channelControlViewModelImplementation;

        /// <inheritdoc/>
        public ChannelCheckBoxViewModel(ChannelCheckBoxModel model) : base(model)
        {
            // The implementation receives this view model as its owner. Its generic constraint
            // requires the owner to be an LVCheckBoxViewModel that is also an
            // IChannelControlViewModel, which this class satisfies.
            _channelControlViewModelImplementation = new CheckBoxChannelControlViewModelImplementation<ChannelCheckBoxViewModel>(this);
        }

        #region Implementation of IViewModel

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);
            // The base adds its commands first so the implementation can adjust them. For this
            // type it removes the default-value command from the configuration pane.
            _channelControlViewModelImplementation.CreateCommandContent(context);
        }

        /// <inheritdoc />
        public override bool ModelDetached(Element modelElement)
        {
            // This is the reverse of the order used by the other overrides: the implementation
            // handles the detach first. The caller then receives whatever the base returns.
            _channelControlViewModelImplementation.ModelDetached(modelElement);
            return base.ModelDetached(modelElement);
        }

        #endregion Implementation of IViewModel

        #region Implementation of IElementViewModel

        /// <inheritdoc />
        public override void ModelPropertyChanged(Element modelElement, string propertyName,
            TransactionItem transactionItem)
        {
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);
            // The implementation reacts only after the base class has processed the same property
            // change.
            _channelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName, transactionItem);
        }

        /// <inheritdoc/>
        protected override void SetProperty(PropertySymbol identifier, object value)
        {
            // A true result means the implementation consumed the identifier. Only on false does
            // the base apply it, so no property is applied by both.
            if (!_channelControlViewModelImplementation.SetProperty(identifier, value))
            {
                base.SetProperty(identifier, value);
            }
        }

        #endregion Implementation of IElementViewModel

        #region IViewModel / IFindAndReplaceTarget Implementation

        /// <inheritdoc />
        public override void Placed(PlacementReleaseEventArgs args)
        {
            base.Placed(args);
            // The implementation runs its placement handling after the base has finished placing
            // the control.
            _channelControlViewModelImplementation.Placed(args);
        }

        /// <inheritdoc />
        public override IEnumerable<Adorner> GetHardSelectAdorners()
        {
            // The base adorners are passed in, and the implementation's returned sequence is what
            // the designer shows.
            return _channelControlViewModelImplementation.GetHardSelectAdorners(base.GetHardSelectAdorners());
        }

        /// <inheritdoc />
        public override IEnumerable<Adorner> GetSoftSelectAdorners()
        {
            return _channelControlViewModelImplementation.GetSoftSelectAdorners(base.GetSoftSelectAdorners());
        }

        #endregion IViewModel / IFindAndReplaceTarget Implementation

        #region Runtime View Implementation

        /// <inheritdoc/>
        public override object CreateView()
        {
            var view = new LVCheckBox();
            // All three state changes share one handler, so every transition of the check box,
            // including to indeterminate, reports a value to the channel.
            view.Checked += ToggleButtonOnValueChanged;
            view.Unchecked += ToggleButtonOnValueChanged;
            view.Indeterminate += ToggleButtonOnValueChanged;

            return view;
        }

        private void ToggleButtonOnValueChanged(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, and GetValueOrDefault maps the indeterminate state
            // (null) to false. For example, going from checked to indeterminate reports false.
            var newValue = (ProxiedElement as LVCheckBox).IsChecked.GetValueOrDefault();
            // The implementation writes to the model only when this value differs from the stored
            // channel value, or when no channel value is stored yet.
            _channelControlViewModelImplementation.OnValueChanged(newValue);
        }

        #endregion Runtime View Implementation

        #region ICustomizeSoftSelectionRect Implementation

        /// <inheritdoc/>
        public SMRect SoftSelectionRectangle => _channelControlViewModelImplementation.SoftSelectionRectangle;

        /// <inheritdoc/>
        public bool ShowHighlightRect => _channelControlViewModelImplementation.ShowHighlightRect;

        #endregion ICustomizeSoftSelectionRect Implementation

        #region IDesignerParentAdornerProvider Implementation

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

        #endregion IDesignerParentAdornerProvider Implementation

        #region IDesignerParent Implementation

        /// <inheritdoc />
        public ReparentingStyle ReparentingStyle =>
            _channelControlViewModelImplementation.ReparentingStyle;

        /// <inheritdoc />
        public bool CanAddChildren(IEnumerable<ReparentingInformation> infos)
        {
            // The IDesignerParent members forward unchanged, and the check box view model keeps no
            // reparenting state of its own.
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
        public SMPoint PastePositionOffset => _channelControlViewModelImplementation.PastePositionOffset;

        #endregion IDesignerParent Implementation
    }
}
