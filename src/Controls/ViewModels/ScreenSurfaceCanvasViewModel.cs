using NationalInstruments.CommonModel;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.PanelCommon.Commands;
using NationalInstruments.SourceModel;
using System.Linq;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Device;
using NationalInstruments.PanelCommon.Design;
using NationalInstruments.Technical.NIUserModes;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// ViewModel for a screen's canvas.
    /// </summary>
    public class ScreenSurfaceCanvasViewModel : BackgroundCanvasViewModel
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenSurfaceCanvasViewModel"/> class.
        /// </summary>
        /// <param name="model">The model for the new view model.</param>
        public ScreenSurfaceCanvasViewModel(Element model) : base(model)
        {
        }
        #endregion

        /// <summary>
        /// Called when a model element is added to a parent, containment or otherwise.
        /// </summary>
        /// <param name="owner">The new parent of the model element.</param>
        /// <param name="newComponent">The child new <see cref="Element" /></param>
        /// <param name="insertedAtIndex">The optional insertion index where the child is added, if the collection supports indexing.</param>
        /// <param name="transactionItem">The <see cref="TransactionItem" /> representing the model change.</param>
        public override void ComponentAdded(Element owner, Element newComponent, int insertedAtIndex, TransactionItem transactionItem)
        {
            base.ComponentAdded(owner, newComponent, insertedAtIndex, transactionItem);

            if (Host.ActiveRunTimeServiceProvider().Status != RunTimeProviderStatus.Connected)
            {
                return;
            }

            // Only direct children of the canvas start or stop observers here; nested additions
            // are left to their own containers.
            if (ReferenceEquals(owner, Model))
            {
                var observers = ChannelUtilities.GetSelfAndDescendantsWithService<IDataEngineStateChangeObserver>(newComponent).ToList();
                foreach (var observer in observers)
                {
                    AsyncHelpers.IgnoreAwait(observer.OnConnectedAsync());
                }
            }
        }

        /// <inheritdoc />
        public override void ComponentRemoved(Element owner, Element oldComponent, TransactionItem transactionItem)
        {
            base.ComponentRemoved(owner, oldComponent, transactionItem);

            var screenModel = BaseScreenModel.GetBaseScreen(Model);
            // no screen, nothing to clear, this is an ISV addon screen which doesn't follow the conventions of a BaseScreen, but will have to address this down the road also
            if (screenModel != null)
            {
                Host.InvokeIfNecessary(() => screenModel.MessageScope?.AllMessages.ClearByOriginatingSource(oldComponent));
            }

            // Messages are cleared before this check, so they are removed even when the runtime is
            // not connected.
            if (Host.ActiveRunTimeServiceProvider().Status != RunTimeProviderStatus.Connected)
                return;

            if (ReferenceEquals(owner, Model))
            {
                var observers = ChannelUtilities.GetSelfAndDescendantsWithService<IDataEngineStateChangeObserver>(oldComponent).ToList();
                foreach (var observer in observers)
                {
                    AsyncHelpers.IgnoreAwait(observer.OnDisconnectingAsync());
                }
            }
        }

        /// <inheritdoc />
        public override bool ModelDetached(Element modelElement)
        {
            // Every child view model is detached before the canvas itself.
            foreach (IViewElementViewModel viewModel in ChildViewModels)
            {
                viewModel.ModelDetached((Element)viewModel.Model);
            }

            return base.ModelDetached(modelElement);
        }

        /// <inheritdoc/>
        public override void AddConfigurationPanelHeaderContent(ICommandPresentationContext context)
        {
            context.AddConfigurationHeaderContent(
                ElementViewModel.IconCommand,
                PanelCommonCommands.HeaderInstanceNameCommand,
                PanelCommonCommands.HeaderTypeNameCommand);
        }
    }
}
