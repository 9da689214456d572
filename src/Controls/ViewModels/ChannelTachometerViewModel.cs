using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.DynamicProperties;
using NationalInstruments.SourceModel;
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// View model for <see cref="ChannelTachometerModel"/>.
    /// </summary>
    public class ChannelTachometerViewModel : TachometerViewModel, IChannelControlViewValueAccessor, IChannelControlViewModel
    {
        #region properties

        #region IChannelControlViewValueAccessor

        /// <summary>
        /// Gets or sets the view value.
        /// </summary>
        /// <value>The view value.</value>
        public object ViewValue
        {
            // Helper is not shown here; the view value is read and written through it rather than
            // through the channel implementation.
            get { return Helper.GetValue(); }
            set { Helper.SetValue(value); }
        }

        #endregion

        #region IDesignerParentAdornerProvider

        #region ICustomizeSoftSelectionRect

        /// <summary>
        /// Gets the <see cref="SMRect" /> that represents the soft-selection rect.
        /// </summary>
        /// <value> The rect, or <see cref="SMRect.Empty" /> if there is no soft-selection rect. </value>
        public SMRect SoftSelectionRectangle
        {
            // The designer-parent members below all forward to the channel implementation, so the
            // tachometer behaves as a drop target exactly like the other channel controls that
            // share it.
            get { return this._channelControlViewModelImplementation.SoftSelectionRectangle; }
        }

        /// <summary>
        /// Gets a value indicating whether the highlight rectangle should be shown
        /// for this <see cref="ChannelTachometerViewModel" />.
        /// </summary>
        public bool ShowHighlightRect
        {
            get { return this._channelControlViewModelImplementation.ShowHighlightRect; }
        }

        #endregion

        #region IDesignerParent<IDesignerChild>

        #region IDesignerParent

        /// <summary>
        /// Gets a <see cref="ReparentingStyle" /> value indicating how this <see cref="IDesignerParent{TDesignerChild}" />
        /// reorders its children.
        /// </summary>
        public ReparentingStyle ReparentingStyle
        {
            get { return this._channelControlViewModelImplementation.ReparentingStyle; }
        }

        /// <summary>
        /// Returns a value indicating whether this <see cref="IDesignerParent{TDesignerChild}" /> can
        /// accept the given children being added to it.
        /// </summary>
        /// <param name="infos"> An <see cref="IEnumerable{T}" /> of <see cref="ReparentingInformation" /> describing the children being considered for reparenting into this <see cref="IDesignerParent{TDesignerChild}" />. </param>
        /// <returns>
        ///   A value indicating whether this <see cref="IDesignerParent{TDesignerChild}" /> can
        ///   accept the given children being added to it.
        /// </returns>
        public bool CanAddChildren(IEnumerable<ReparentingInformation> infos)
        {
            return this._channelControlViewModelImplementation.CanAddChildren(infos);
        }

        /// <summary>
        /// Returns a value indicating whether this <see cref="IDesignerParent{TDesignerChild}" /> can
        /// remove the given children being removed from it.
        /// </summary>
        /// <param name="infos"> An <see cref="IEnumerable{T}" /> of <see cref="ReparentingInformation" /> describing the children being considered for reparenting into this <see cref="IDesignerParent{TDesignerChild}" />. </param>
        /// <returns>
        ///   A value indicating whether this <see cref="IDesignerParent{TDesignerChild}" /> can
        ///   remove the given children being removed from it.
        /// </returns>
        public bool CanRemoveChildren(IEnumerable<ReparentingInformation> infos)
        {
            return this._channelControlViewModelImplementation.CanRemoveChildren(infos);
        }

        #endregion

        #region IAcceptsChildren<IDesignerChild>

        /// <summary>
        /// Adds the given children to this <see cref="IDesignerParent{TDesignerChild}" />.
        /// </summary>
        /// <param name="infos"> An <see cref="IEnumerable{T}" /> of <see cref="ReparentingInformation" /> describing the children being added to this <see cref="IDesignerParent{TDesignerChild}" />. </param>
        public void AddChildren(IEnumerable<ReparentingInformation> infos)
        {
            this._channelControlViewModelImplementation.AddChildren(infos);
        }

        #endregion

        #region IRemovesChildren<IDesignerChild>

        /// <summary>
        /// Removes the given children from this <see cref="IDesignerParent{TDesignerChild}" />.
        /// </summary>
        /// <param name="infos">
        /// An <see cref="IEnumerable{T}"/> of <see cref="ReparentingInformation"/> describing the children being removed from this <see cref="IDesignerParent{TDesignerChild}"/>.
        /// </param>
        public void RemoveChildren(IEnumerable<ReparentingInformation> infos)
        {
            this._channelControlViewModelImplementation.RemoveChildren(infos);
        }

        #endregion

        #region IReordersChildren<IDesignerChild>

        /// <summary>
        /// Updates the position of all the given children.
        /// </summary>
        /// <param name="infos"> An <see cref="IEnumerable{T}" /> of <see cref="ReparentingInformation" /> describing the children being repositioned. </param>
        public void UpdatePositions(IEnumerable<ReparentingInformation> infos)
        {
            this._channelControlViewModelImplementation.UpdatePositions(infos);
        }

        /// <summary>
        /// Finishes the reparenting, moving all the given children.
        /// </summary>
        /// <param name="infos"> An <see cref="IEnumerable{T}" /> of <see cref="ReparentingInformation" /> describing the children being moved. </param>
        public void FinishPlacement(IEnumerable<ReparentingInformation> infos)
        {
            this._channelControlViewModelImplementation.FinishPlacement(infos);
        }

        /// <summary>
        /// Gets the paste position offset.
        /// </summary>
        public SMPoint PastePositionOffset
        {
            get { return this._channelControlViewModelImplementation.PastePositionOffset; }
        }

        #endregion

        #endregion

        #endregion

        #endregion

        #region members

        /// <summary>
        /// Created once in the constructor and never replaced; every override in this class
        /// delegates part of its work to it.
        /// </summary>
        private readonly NumericChannelControlViewModelImplementation<ChannelTachometerViewModel, ChannelTachometerModel> _channelControlViewModelImplementation;

        #endregion

        #region construction and disposal

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelTachometerViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public ChannelTachometerViewModel(ChannelTachometerModel model)
            : base(model)
        {
            // Passing this before the base class has finished configuring derived state means the
            // implementation must not call back into members that depend on fields set later in
            // this constructor.
            this._channelControlViewModelImplementation = new NumericChannelControlViewModelImplementation<ChannelTachometerViewModel, ChannelTachometerModel>(this);
        }
        #endregion

        #region overrides
        /// <summary>
        /// Creates the command registration object that contains all the commands for the given presentation context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            // The base content is built first so that the channel implementation, called last, can
            // remove the Representation and DataType entries the base added.
            base.CreateCommandContent(context);
            using (context.AddConfigurationPaneContent())
            {
                using (context.AddGroup(ConfigurationPaneCommands.BehaviorGroupCommand))
                {
                    // The warning arc threshold editor uses the control's own value type so it
                    // accepts the same range as the tachometer value.
                    var type = ((NumericControlModel)Model).ValueType;
                    IndustryControlsCommands.AddSweepTypeContent(context);

                    context.Add(IndustryControlsCommands.BindWarningArcThreshold, new NumericTextBoxFactory(type));

                    context.Add(IndustryControlsCommands.BindTachometerLabel);
                }
            }
            // Industry-control content is added outside the behavior group, after it, and before
            // the channel implementation trims the pane.
            IndustryControlsCommands.CreateIndustryControlCommandContent(context, (NumericControlModel)Model);
            // Must stay last: the channel implementation removes commands, and anything added
            // after it would escape that removal.
            this._channelControlViewModelImplementation.CreateCommandContent(context);
        }

        /// <summary>
        /// Bottleneck for specializing <see cref="OnCreateContextMenu"/> without hooking the event.
        /// </summary>
        /// <param name="args">Contains information about the event, including access to the
        /// context menu that is about to be shown, and information about which elements
        /// were clicked to show the context menu.</param>
        /// <remarks>
        /// Derived classes may override this method and add commands to <see cref="CreateContextMenuRoutedEventArgs.ContextMenu"/>
        /// as needed.
        /// </remarks>
        protected override void OnCreateContextMenu(CreateContextMenuRoutedEventArgs args)
        {
            base.OnCreateContextMenu(args);
            // Runs after the base so the representation entry it removes already exists in the
            // menu.
            this._channelControlViewModelImplementation.OnCreateContextMenu(args);
        }

        /// <summary>
        /// Called when [model proxyable detached].
        /// </summary>
        /// <param name="modelElement">The model element.</param>
        /// <returns>
        /// Should return true if the proxy can be disposed. False otherwise.
        /// </returns>
        public override bool ModelDetached(SourceModel.Element modelElement)
        {
            // The channel implementation is told first, while the base has not yet released
            // anything it may still read.
            this._channelControlViewModelImplementation.ModelDetached(modelElement);
            return base.ModelDetached(modelElement);
        }

        /// <summary>
        /// Handles changes to the values of a standard set of generic model properties.
        /// Derived classes may override this method to handle properties that require custom or special processing.
        /// </summary>
        /// <param name="modelElement">The model element.</param>
        /// <param name="propertyName">The name of the property that changed.</param>
        /// <param name="transactionItem">The transaction that changed the model.</param>
        public override void ModelPropertyChanged(SourceModel.Element modelElement, string propertyName, SourceModel.TransactionItem transactionItem)
        {
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);
            // The base handles generic properties first; the implementation then reacts to channel
            // offset, scale and value type changes by refreshing the displayed value.
            this._channelControlViewModelImplementation.ModelPropertyChanged(modelElement, propertyName, transactionItem);
        }

        /// <summary>
        /// Set a property that was not handled by the other methods.
        /// </summary>
        /// <param name="identifier">The identifier of the property.</param>
        /// <param name="value">The value of the property.</param>
        protected override void SetProperty(PropertySymbol identifier, object value)
        {
            // The channel implementation gets the first chance at the property; only if it returns
            // false does the tachometer's own handling apply.
            if (!this._channelControlViewModelImplementation.SetProperty(identifier, value))
            {
                base.SetProperty(identifier, value);
            }
        }

        /// <summary>
        /// Called after the view model has been placed or "dropped" onto its new parent.
        /// Enables derived objects to process any post-placement logic that may be needed.
        /// </summary>
        /// <param name="args">Event args containing information about the placement.</param>
        public override void Placed(PlacementReleaseEventArgs args)
        {
            base.Placed(args);
            this._channelControlViewModelImplementation.Placed(args);
        }

        /// <summary>
        /// Gets the adorners used to designate accepted drag and drop target.
        /// </summary>
        /// <returns>
        /// Enumeration of adorners.
        /// </returns>
        public override IEnumerable<Adorner> GetHardSelectAdorners()
        {
            // The base adorners are handed in so the implementation can add to or replace them
            // instead of the base list being lost.
            return this._channelControlViewModelImplementation.GetHardSelectAdorners(base.GetHardSelectAdorners());
        }

        /// <summary>
        /// Gets the adorners used to designate accepted drag and drop target.
        /// </summary>
        /// <returns>
        /// Enumeration of adorners.
        /// </returns>
        public override IEnumerable<Adorner> GetSoftSelectAdorners()
        {
            return this._channelControlViewModelImplementation.GetSoftSelectAdorners(base.GetSoftSelectAdorners());
        }

        #endregion

        #region interfaces

        #region IDesignerParentAdornerProvider
        /// <summary>
        /// Gets the <see cref="IEnumerable{T}"/> of <see cref="Adorner"/> that represent this <see cref="IDesignerParentAdornerProvider"/>
        /// being reordered with the <see cref="ReparentingInformation"/>.
        /// </summary>
        /// <param name="infos">An <see cref="IEnumerable{T}"/> of <see cref="ReparentingInformation"/> describing the children being reordered by this <see cref="IDesignerParentAdornerProvider"/>.</param>
        /// <returns>An <see cref="IEnumerable{T}"/> of <see cref="Adorner"/> that represent this <see cref="IDesignerParentAdornerProvider"/> being reordered with the <see cref="ReparentingInformation"/>.</returns>
        public IEnumerable<Adorner> GetDragOverAdorners(IEnumerable<ReparentingInformation> infos)
        {
            // These two adorner methods have no base implementation to combine with, so they
            // forward directly.
            return this._channelControlViewModelImplementation.GetDragOverAdorners(infos);
        }

        /// <summary>
        /// Gets the <see cref="IEnumerable{T}"/> of <see cref="Adorner"/> that represent this <see cref="IDesignerParentAdornerProvider"/>
        /// changing its bounds with the <see cref="ReparentingInformation"/>.
        /// </summary>
        /// <param name="infos">An <see cref="IEnumerable{T}"/> of <see cref="ReparentingInformation"/> describing the children being resized by this <see cref="IDesignerParentAdornerProvider"/>.</param>
        /// <returns>An <see cref="IEnumerable{T}"/> of <see cref="Adorner"/> that represent this <see cref="IDesignerParentAdornerProvider"/> being resized with the <see cref="ReparentingInformation"/>.</returns>
        public IEnumerable<Adorner> GetBoundsChangeAdorners(IEnumerable<ReparentingInformation> infos)
        {
            return this._channelControlViewModelImplementation.GetBoundsChangeAdorners(infos);
        }
        #endregion

        #endregion
    }
}
