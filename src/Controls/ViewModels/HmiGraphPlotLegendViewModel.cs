/*
 * Extends an HMI graph's plot legend: it adds and removes plots, keeps the legend height in step
 * with the plot count, and supplies a static Delete plot command. Legend add and remove requests
 * become one top-level transaction on the owning graph model. Height updates are scheduled as a UI
 * activity that runs its own synchronization transaction after checking that the legend is still
 * rooted.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using NationalInstruments.Composition;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.Primitives;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// ViewModel for a legend for a HMI Graph
    /// </summary>
    public class HmiGraphPlotLegendViewModel : PlotLegendViewModel
    {
        #region Command Reference
        
        /// <summary>
        /// Shared by every instance and built once in the static constructor.
        /// </summary>
        protected static readonly ICommandEx DeletePlotCommand;
        
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="HmiGraphPlotLegendViewModel"/> class.
        /// </summary>
        /// <param name="model">The model associated with this view-model.</param>
        public HmiGraphPlotLegendViewModel(Element model) : base(model)
        {
        }

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);
            using (context.AddConfigurationPaneContent())
            {
                using (context.AddGroup(ConfigurationPaneCommands.BehaviorGroupCommand))
                {
                    context.Add(HmiGraphPlotLegendCommands.LegendHeightFollowsGraphCommand);
                }
            }
        }

        static HmiGraphPlotLegendViewModel()
        {
            // Execution goes to DeletePlot, and availability goes to CanDeletePlot, which enables
            // the command only in edit mode.
            DeletePlotCommand = new ShellSelectionRelayCommand(DeletePlot, CanDeletePlot)
            {
                LabelTitle = "Delete plot",
                UniqueId = "NI.HmiGraphPlotLegendViewModel.Legend:DeletePlot"
            };
        }

        /// <inheritdoc />
        protected override void OnBoundViewChanged(PlatformVisual oldView)
        {
            base.OnBoundViewChanged(oldView);

            if (PlotLegendElement == null)
            {
                return;
            }

            // The graph view model is found, or created, for the graph model; outside
            // multi-channel selection, a null handler detaches the legend's add and remove plot
            // requests.
            if (!((HmiGraphViewModel)EditControl.FindOrCreateViewModelForModel(null, GraphModel)).IsMultiChannelSelection)
            {
                PlotLegendCommandHost.SetChangePlotsHandler(PlotLegendElement, null);
            }
        }

        /// <summary>
        /// Called when the plot legend's Add plot or Remove plot command has been fired.
        /// </summary>
        /// <param name="action">The action taken</param>
        /// <param name="target">The target of the action.</param>
        protected override void LegendHandleChangePlots(NotifyCollectionChangedAction action, object target)
        {
            HmiGraphModel graphModel = (HmiGraphModel) ((GraphFollowerModel) LegendModel).Graph;

            graphModel.TransactionManager.TransactTopLevel("Modifying plots", TransactionPurpose.Default, () => 
            {
                RenderablePlot plot = target as RenderablePlot;
                if (action == NotifyCollectionChangedAction.Add)
                {
                    HmiGraphPlotModel newPlot =
                        (HmiGraphPlotModel)graphModel.CreatePlot(new ElementCreateInfo(Host));
                    // The new plot is bound to the first horizontal and the first vertical axis;
                    // First throws if the graph lacks an axis of either orientation.
                    newPlot.HorizontalScale = graphModel.Axes.First(a => a.Orientation == SMOrientation.Horizontal);
                    newPlot.VerticalScale = graphModel.Axes.First(a => a.Orientation == SMOrientation.Vertical);
                    graphModel.AddPlot(newPlot);
                }
                else
                {
                    // Remove the plot
                    graphModel.RemovePlot(graphModel.HmiPlots[plot.Index]);
                    // The removed plot is located by the legend item's Index in HmiPlots;
                    // afterwards plot 0 is selected, so at least one plot must remain.
                    graphModel.SelectedPlot = graphModel.HmiPlots[0];
                }
            });
            
        }

        /// <summary>
        /// Handles changing legend height
        /// </summary>
        /// <param name="newItemsCount">Number of plots (and therefore legend rows)</param>
        /// <param name="oldItemsCount">old number of plots (and therefore legend rows)</param>
        protected override void UpdateLegendHeight(int newItemsCount, int oldItemsCount)
        {
            // Nothing is done while the legend is not attached to a graph.
            if (((GraphFollowerModel) LegendModel).Graph == null)
                return;
            
            HmiGraphPlotLegendModel legendModel = LegendModel as HmiGraphPlotLegendModel;
            // The row height is read now and captured by the deferred work; a zero or negative
            // height, or a missing transaction manager, skips the update.
            float legendRowHeight = (float)((GraphLegendModel)LegendModel).ItemHeight;
            if (legendRowHeight <= 0 || LegendModel.TransactionManager == null)
                return;   
            
            // The count parameters are not used; the height is recomputed from the legend's
            // PlotCount when the UI activity runs, and the returned task is not awaited.
            Host.GetSharedExportedValue<ScheduledActivityManager>()
                .RunUIActivityAsync("Transact Update Legend Height", () =>
            {
                // The legend may have been removed before the activity runs, so it is checked here
                // and again inside the transaction.
                if (!legendModel.Rooted)
                    return;

                LegendModel.TransactionManager.TransactTopLevel("changing height of plot legend in response to a side effect",
                    TransactionPurpose.ModelSynchronization,
                    () =>
                    {
                        // Save off so that referenced variable is never changed
                        float adjustedLegendHeight = 
                            (legendRowHeight * legendModel.PlotCount) + 
                            (float)((GraphLegendModel)legendModel).LegendBorderHeight;
                        // The height is set when it follows the graph, otherwise only when it
                        // shrinks. Example: row height 20, 3 plots and border 4 give 64; a
                        // non-following legend 100 high becomes 64, while one 50 high stays 50.
                        if (legendModel.Rooted // Make sure legend is not deleted
                            && (legendModel.LegendHeightFollowsGraph || adjustedLegendHeight < legendModel.Height))
                        {
                            LegendModel.Height = adjustedLegendHeight;
                        }
                    });
            }).IgnoreAwait("UpdateLegendHeight");
        }

        private static bool CanDeletePlot(ICommandParameter parameter, IEnumerable<IViewModel> selection,
            ICompositionHost host, DocumentEditSite site)
        {
            // Only edit mode, as reported by the shared EditOperateHelper, enables deletion; the
            // parameter, selection and site are not consulted.
            return host.GetSharedExportedValue<EditOperateHelper>().EditMode;
        }

        /// <summary>
        /// Deletes through the first selected view model, which must be an HmiGraphPlotViewModel;
        /// an empty selection makes First throw.
        /// </summary>
        private static void DeletePlot(ICommandParameter parameter, IEnumerable<IViewModel> selection,
            ICompositionHost host, DocumentEditSite site)
        {
            ((HmiGraphPlotViewModel)selection.First()).Delete();
        }
    }
}
