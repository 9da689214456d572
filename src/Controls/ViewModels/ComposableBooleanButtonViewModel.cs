using System.Windows;
using NationalInstruments.CBSCommon.Controls;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;
using NationalInstruments.Shell;
using NationalInstruments.Design;
using NationalInstruments.Core;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.ContextualHelp;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// View model for the ComposableBooleanButtonModel.
    /// </summary>
    public class ComposableBooleanButtonViewModel : BooleanButtonViewModel
    {
        #region Private Member

        private Style _style;

        private readonly string _toolTipContent;

        #endregion

        /// <summary>
        /// Looked up again in application resources on every access and cached in _style; the
        /// result is null if the key is missing.
        /// </summary>
        private Style HoldButtonStyle
        {
            get
            {
                _style = Application.Current.TryFindResource(CommonResourceKey.ComposableButtonToolTipStyleKey) as Style;
                return _style;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the view value reflects to the model.
        /// </summary>
        public bool ViewValueReflectsToModel { get; set; } = true;

        /// <summary>
        /// A boolean indicating whether the button is selectable or not by the user.
        /// </summary>
        public bool Selectable { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComposableBooleanButtonViewModel" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public ComposableBooleanButtonViewModel(ComposableBooleanButtonModel model) : base(model)
        {
            // Captured once at construction, so later changes to the model's ToolTipContent are
            // not reflected in the info tip.
            _toolTipContent = model.ToolTipContent;
        }

        /// <summary>
        /// Gets the ComposableBooleanButtonModel associated with this view model.
        /// </summary>
        public new ComposableBooleanButtonModel Model => (ComposableBooleanButtonModel)base.Model;

        /// <summary>
        /// Determines whether this instance is copyable.
        /// </summary>
        /// <remarks>Based on whether this Model should allow copy</remarks>
        public bool IsCopyable { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance's model can be copied.
        /// </summary>
        /// <value>
        /// True if this instance's model can be copied.
        /// </value>
        public override bool CanCopy => IsCopyable;

        /// <summary>
        /// Determines whether this instance is movable.
        /// </summary>
        /// <remarks>Based on whether this Model should allow modfications by the user</remarks>
        public bool IsMovable { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance's model can be moved.
        /// </summary>
        public override bool Moveable => IsMovable;

        /// <summary>
        /// Gets a value indicating whether this instance's model can be reparented.
        /// </summary>
        public override bool Reparentable => false;

        /// <summary>
        /// Gets or sets the button resize setting.
        /// </summary>
        public ResizeDirections ResizeSetting { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance's model can be resized.
        /// </summary>
        public override ResizeDirections ResizeDirections => ResizeSetting;

        /// <summary>
        /// Retrieves a boolean indicating whether the specified element is selectable. Overriding the IsSelectable method to allow the control to be selectable
        /// </summary>
        /// <param name="source">Element to test.</param>
        /// <returns>true if selectable; false otherwise.</returns>
        public override bool IsSelectable(PlatformVisual source)
        {
            // Returns the Selectable setting for every source element, with no per-element check.
            return Selectable;
        }
        protected override BooleanButton CreatePlatformView(BooleanControlModel booleanControlModel)
        {
            BooleanButton view = base.CreatePlatformView(booleanControlModel);

            view.Name = Model.PartName;
            // Raises "View" so listeners can wire commands onto the newly created button;
            // CompositeGraphToolsViewModelBase reacts to this name.
            NotifyPropertyChanged("View");

            return view;
        }

        /// <summary>
        /// Creates/retrieves a visual for this ViewModel
        /// </summary>
        /// <param name="parent">Parent visual.</param>
        /// <returns>Visual that represents this ViewModel.</returns>
        protected override PlatformVisual CreateVisualControl(PlatformVisual parent)
        {
            PlatformVisual view = base.CreateVisualControl(parent);
            // The tooltip comes from the model text captured at construction, and the help ID is
            // fixed for every composable button.
            var provider = new ButtonInfoTipProvider(_toolTipContent, () => "NI.HmiControls:ComposableButtonInfoTip");
            InfoTipHelper.SetupInfoTip(view, provider, HoldButtonStyle);

            return view;
        }

        /// <summary>
        /// Create a command content for this viewmodel for use in creating a command palette.
        /// </summary>
        /// <param name="context">The <see cref="ICommandPresentationContext"/>.</param>
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            using (context.AddConfigurationPaneHeaderContent())
            {
                this.AddConfigurationPanelHeaderContent(context);
            }
        }

        /// <summary>
        /// When overridden in a derived class, handles the event which is raised when the input value of the boolean button changes.
        /// This method implements any special actions that should be taken as a result of the input value of the button being changed.
        /// </summary>
        /// <param name="sender">The boolean button whose Value property has changed.</param>
        /// <param name="args">Instance of RoutedPropertyChangedEventArgs containing event data.</param>
        protected override void BooleanButtonOnValueChanged(object sender,
            RoutedPropertyChangedEventArgs<bool> args)
        {
            // Skipping the base handler keeps clicks from writing the button value into the model.
            if (ViewValueReflectsToModel)
            {
                base.BooleanButtonOnValueChanged(sender, args);
            }
        }
    }
}
