using System.Linq;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Controls.Design;
using NationalInstruments.ContextualHelp;
using NationalInstruments.Controls;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// The view model for an HmiTabControl
    /// </summary>
    public class HmiTabControlViewModel : LVTabControlViewModel
    {
        #region Construction
        /// <summary>
        /// Constructs a new instance of the HmiTabControlViewModel class.
        /// </summary>
        /// <param name="model">
        /// The model for the HmiTabControlViewModel.
        /// </param>
        public HmiTabControlViewModel(SourceModel.Element model) : base(model)
        {
            // Observes the tab control, every tab page, and recursively every element on the
            // pages, so nested changes reach this view model.
            RecursivelyRegisterObservers(model);
        }

        private void RecursivelyRegisterObservers(SourceModel.Element model)
        {
            model.AddObserver(this);
            foreach (var tabPage in model.Components)
            {
                tabPage.AddObserver(this);
                foreach (var tab in tabPage.Components)
                {
                    RecursivelyRegisterObservers(tab);
                }
            }
        }

        #endregion

        /// <summary>
        /// This method is called when the model element is added to a parent, containment or otherwise.
        /// </summary>
        /// <param name="owner">
        /// The new parent of the model element.</param>
        /// <param name="newComponent">
        /// The child new <see cref="Element" />
        /// </param>
        /// <param name="insertedAtIndex">
        /// The optional insertion index where the child is added, if the collection supports indexing.
        /// </param>
        /// <param name="transactionItem">
        /// The <see cref="TransactionItem" /> representing the model change.
        /// </param>
        public override void ComponentAdded(Element owner, Element newComponent, int insertedAtIndex, TransactionItem transactionItem)
        {
            base.ComponentAdded(owner, newComponent, insertedAtIndex, transactionItem);

            // Data observers are started only while the runtime provider is connected; otherwise
            // they are left alone when added.
            if (Host.ActiveRunTimeServiceProvider().Status != RunTimeProviderStatus.Connected)
            {
                return;
            }

            // Materialized with ToList before starting observers so the enumeration is not
            // affected by changes the calls may cause.
            var observers = ChannelUtilities.GetSelfAndDescendantsWithService<IDataEngineStateChangeObserver>(newComponent).ToList();
            foreach (var observer in observers)
            {
                // Start calls are fire-and-forget; this handler does not wait for them or see
                // their failures.
                AsyncHelpers.IgnoreAwait(observer.OnConnectedAsync());
            }
        }

        /// <inheritdoc />
        public override void ComponentRemoved(Element owner, Element oldComponent, TransactionItem transactionItem)
        {
            // remove any message originating from the removed element
            oldComponent.RemoveObserver(this);
            // Messages from the removed element are cleared even when disconnected, unlike the
            // observer shutdown below.
            base.ComponentRemoved(owner, oldComponent, transactionItem);
            var screenModel = BaseScreenModel.GetBaseScreen(Model);
            // no screen, nothing to clear, this is an ISV addon screen which doesn't follow the conventions of a BaseScreen, but will have to address this down the road also
            if (screenModel != null)
            {

                Host.InvokeIfNecessary(() => screenModel.MessageScope?.AllMessages.ClearByOriginatingSource(oldComponent));
            }

            if (Host.ActiveRunTimeServiceProvider().Status != RunTimeProviderStatus.Connected)
                return;

            var observers = ChannelUtilities.GetSelfAndDescendantsWithService<IDataEngineStateChangeObserver>(oldComponent).ToList();
            foreach (var observer in observers)
            {
                // Stop calls are fire-and-forget, matching the start calls in ComponentAdded.
                AsyncHelpers.IgnoreAwait(observer.OnDisconnectingAsync());
            }
        }

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);
            using (context.AddConfigurationPaneContent())
            using (context.AddGroup(ConfigurationPaneCommands.VisualStyleGroupCommand))
            {
                context.Add(TabControlCommands.BackgroundBrushCommand, new ColorBoxFactory { ColorOnly = false });
            }
        }

        /// <inheritdoc />
        public override void CreateContextHelpServices()
        {
            base.CreateContextHelpServices();
            SetService<IContextHelpInfoService>(new ElementContextHelpInfoService(this, true));
        }
    }
}
