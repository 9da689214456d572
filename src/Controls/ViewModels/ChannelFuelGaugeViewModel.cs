/*
 * Adds channel behaviour to the fuel gauge view model by pairing it with one numeric channel
 * helper object that receives the same calls the base class does. Most overrides run the fuel
 * gauge logic first and then pass the same arguments to the helper. ModelDetached reverses that
 * order, and SetProperty lets the helper claim a property before the base sees it. The reparenting
 * and adorner members have no base logic of their own and return whatever the helper gives.
 * ViewValue is the one member that goes through Helper instead of the channel helper.
 */
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.Industry.Design;
using NationalInstruments.Controls.Industry.SourceModel;
using NationalInstruments.Controls.Primitives;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;
using System.Collections.Generic;
using System.Windows.Documents;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// The ViewModel implementation for NationalInstruments.Hmi.Core.ChannelFuelGauge.
    /// </summary>
    public class ChannelFuelGaugeViewModel : FuelGaugeViewModel, IChannelControlViewValueAccessor, IChannelControlViewModel
    {
        /// <summary>
        /// The single channel helper for this instance. It is readonly and set once in the
        /// constructor, so every forwarding member below talks to the same object. Its generic
        /// arguments bind it to this view model type and to ChannelFuelGaugeModel.
        /// </summary>
        private readonly NumericChannelControlViewModelImplementation<ChannelFuelGaugeViewModel, ChannelFuelGaugeModel> _channelControlViewModelImplementation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelFuelGaugeViewModel"/> class.
        /// </summary>
        /// <param name="model">The model associated with this view model.</param>
        public ChannelFuelGaugeViewModel(ChannelFuelGaugeModel model)
            : base(model)
        {
            // Assigned only after base(model) has returned, passing this so the helper can reach
            // back into the view model. The forwarding overrides depend on the field being set, so
            // they can only reach the helper once construction gets past this line.
            _channelControlViewModelImplementation = new NumericChannelControlViewModelImplementation<ChannelFuelGaugeViewModel, ChannelFuelGaugeModel>(this);
        }

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            // Base content comes first, so the gauge's standard commands exist before the extra
            // configuration groups and the channel commands are added after them.
            base.CreateCommandContent(context);
            // Each using block scopes the additions inside it. Items added here belong to the
            // configuration pane, and within it to the group opened by the inner block.
            using (context.AddConfigurationPaneContent())
            {
                using (context.AddGroup(ConfigurationPaneCommands.VisualStyleGroupCommand))
                {
                    // Puts a colour-only picker for the low-fuel brush in the visual style group.
                    context.Add(IndustryControlsCommands.BindLowFuelBrush, new ColorBoxFactory { ColorOnly = true });
                }
                // A second group, for behaviour settings. It is closed before the industry and
                // channel content below is added.
                using (context.AddGroup(ConfigurationPaneCommands.BehaviorGroupCommand))
                {
                    // The numeric box uses a double type, so fractional values can be entered
                    // whatever type the gauge currently holds.
                    // The warning arc is a fraction from 0.0 to 1 with steps of 0.1, so for
                    // example 0.2 marks the lowest fifth of the gauge.
                    context.Add(IndustryControlsCommands.BindWarningArcPercentage, new NumericTextBoxFactory(NITypes.Double, Range.Create(0.0, 1), 0.1));
                }
            }
            // Industry control commands are built from the model and added outside the
            // configuration pane blocks.
            IndustryControlsCommands.CreateIndustryControlCommandContent(context, Model);
            // Channel commands are added last, after all the fuel gauge and industry content.
            _channelControlViewModelImplementation.CreateCommandContent(context);
        }

        /// <inheritdoc />
        protected override void OnCreateContextMenu(CreateContextMenuRoutedEventArgs args)
        {
            base.OnCreateContextMenu(args);
            // The helper adds its context menu items after the base menu has been built.
            _channelControlViewModelImplementation.OnCreateContextMenu(args);
        }


        /// <inheritdoc />
        protected override void OnValueChanged(object newValue)
        {
            // Any value change raised through the base hook is treated as coming from the view,
            // and is passed on with that source.
            this.OnValueChanged(newValue, PropertyChangeSource.View);
        }

        /// <inheritdoc />
        public void OnValueChanged(object newValue, PropertyChangeSource source)
        {
            // Every value change, whatever its source, goes only to the channel helper. This
            // overload does not call the base OnValueChanged.
            _channelControlViewModelImplementation.OnValueChanged(newValue, source);
        }

        /// <inheritdoc />
        public override bool ModelDetached(Element modelElement)
        {
            // The helper is detached before the base class. The method's result is whatever the
            // base ModelDetached returns.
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
                // Reads through Helper, not through the channel helper field.
                return Helper.GetValue();
            }
            set 
            {
                Helper.SetValue(value);
            }
        }
        #endregion

        /// <inheritdoc />
        public override void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);
            // The helper sees a property change only after the base view model has handled it.
            _channelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName, transactionItem);
        }
        
        /// <inheritdoc />
        protected override void SetProperty(PropertySymbol identifier, object value)
        {
            // The helper gets the first chance at every property. A true result means it handled
            // the property, and the base setter is skipped. A false result passes the same
            // identifier and value on to the base.
            if (!_channelControlViewModelImplementation.SetProperty(identifier, value))
                base.SetProperty(identifier, value);
        }

        #region Reparenting
        /// <inheritdoc />
        public override void Placed(PlacementReleaseEventArgs args)
        {
            base.Placed(args);
            // The helper reacts to placement after the base class has finished with it.
            _channelControlViewModelImplementation.Placed(args);
        }

        /// <inheritdoc />
        public override IEnumerable<Adorner> GetHardSelectAdorners()
        {
            // The base adorners are built first and handed to the helper, which returns the final
            // set.
            return _channelControlViewModelImplementation.GetHardSelectAdorners(base.GetHardSelectAdorners());
        }

        /// <inheritdoc />
        public override IEnumerable<Adorner> GetSoftSelectAdorners()
        {
            // Same pattern for soft selection: the helper receives the base adorners and returns
            // the result.
            return _channelControlViewModelImplementation.GetSoftSelectAdorners(base.GetSoftSelectAdorners());
        }

        /// <inheritdoc />
        public SMRect SoftSelectionRectangle
        {
            // Comes straight from the helper. The view model stores no rectangle of its own.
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
            // This and the other designer-parent members below delegate entirely to the helper,
            // with no base call.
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
            // Reported as the helper defines it.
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
            // The offset for pasted items comes straight from the helper.
            get { return _channelControlViewModelImplementation.PastePositionOffset; }
        }
        #endregion // IDesignerParent
        #endregion // Reparenting
    }
}
