/*
 * A plot view model for an HMI graph that links one plot to a data channel picked in a mapping
 * control and passes selection and deletion on to the graph view model that owns it. The
 * configuration pane gets a channel-label checkbox and a mapping control. That control's selection
 * event drives ChannelNamePropertyChanged. For the default plot, the selection goes to the parent
 * graph view model. For any other plot, the first selected node is written to the channel-bound
 * model in a user transaction. The plot monitor it creates forwards each model property to the
 * rendered plot except Renderer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Design;
using NationalInstruments.Controls.Primitives;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Mapping;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Controls.Tools;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// A plot view model specific for HMI
    /// </summary>
    public class HmiGraphPlotViewModel : CartesianPlotViewModel, IReadOnlySelectable
    {
        /// <summary>
        /// The allowed mapping data types for a graph plot
        /// </summary>
        protected internal IReadOnlyList<NIType> AllowedMappingDataTypes
        {
            get
            {
                // A new read-only list is built on each get. Mapping accepts analog double
                // waveforms, XY data and one-dimensional Boolean arrays.
                return(new ReadOnlyCollection<NIType>(new [] { NITypes.DoubleAnalogWaveform, CustomTypes.XY, NITypes.BooleanArray1D}));
            }
        }

        /// <summary>
        /// The mapping requirements for the graph
        /// </summary>
        protected internal IReadOnlyList<ICapability> RequiredCapabilities
        {
            get
            {
                // A new array is returned on each get. MappingControlOptions passes it with
                // AllowedMappingDataTypes to the mapping control.
                return new[] { HmiCapabilities.Graph };
            }
        }

        #region Constructor

        /// <summary>
        /// Ctor
        /// </summary>
        public HmiGraphPlotViewModel(Element model)
            : base(model)
        {

        }
        #endregion

        #region Overrides 

        /// <inheritdoc />
        public override void ModelPropertyChanged(Element modelElement, string propertyName, TransactionItem transactionItem)
        {
            base.ModelPropertyChanged(modelElement, propertyName, transactionItem);

            // The pattern match only passes for HmiGraphPlotModel instances; other plot models
            // skip the label check.
            if (propertyName == nameof(UIComponentModel.Label) && modelElement is HmiGraphPlotModel model)
            {
                // The display label is looked up through the active system reflector for the
                // plot's channel. Once the label differs from it, the label stops following the
                // channel.
                string actualDisplayLabel = Host.ActiveSystemReflector().GetDisplayLabel(model.Channel);
                if (model.Label != actualDisplayLabel)
                {
                    // The flag change runs as a preview transaction, started when the transaction
                    // manager allows it.
                    TransactionManager.TransactWhenPossibleAndRecommitIfNecessary(
                        "change label binding",
                        TransactionPurpose.Preview,
                        () => { model.IsLabelBoundToChannel = false; });
                }
            }
        }

        /// <inheritdoc />
        public override void CreateCommandContent(ICommandPresentationContext context)
        {
            base.CreateCommandContent(context);

            using (context.AddConfigurationPaneContent())
            {
                using (context.AddGroup(ConfigurationPaneCommands.VisualStyleGroupCommand))
                {
                    context.Add(MappingCommands.ChannelLabelCommand, CheckBoxFactory.ForConfigurationPane);
                }
                using (context.AddGroup(MappingCommands.ChannelGroupCommand))
                {
                    // A new mapping control is created each time the command content is built.
                    var mappingControl = CreateMappingControl();
                    context.Add(MappingCommands.SetDataSourceCommand, new SingleMappingVisualFactory(mappingControl));
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("SonarQube", "S4158")]
        private IMappingControl CreateMappingControl()
        {
            // The channel list is given as a lambda, so PlotModel.Channel is read when the control
            // asks for it, not when it is created.
            var mappingControl = Host.GetSharedExportedValue<IMappingControlProvider>().CreateMappingControl(() => new List<string> {PlotModel.Channel}, MappingControlOptions);
            // A weak event handler is used, so the mapping control's event does not keep this view
            // model alive.
            WeakEventManager<IMappingControl, SelectedNodesEventArgs>.AddHandler(mappingControl, nameof(IMappingControl.SelectedNodesChanged), ChannelNamePropertyChanged);
            return mappingControl;
        }

        /// <summary>
        /// Mapping control options
        /// </summary>
        protected virtual MappingControlOptions MappingControlOptions => new MappingControlOptions()
        {
            SupportedTypes = AllowedMappingDataTypes,
            RequiredCapabilities = RequiredCapabilities
        };

        private void ChannelNamePropertyChanged(object sender, SelectedNodesEventArgs e)
        {
            // An empty selection does nothing. Only the first selected node is used below.
            if (e.SelectedNodes.Count > 0)
            {
                // A null or unrooted model is skipped, as is a model with no channel-bound model.
                if (Model?.Rooted ?? false)
                {
                    var boundChannel = Models.ChannelUtilities.GetChannelBoundModel(Model);
                    if (boundChannel != null)
                    {
                        if (PlotModel.IsDefaultPlot)
                        {
                            // The default plot passes the whole selection to the parent graph view
                            // model and stops there.
                            ParentGraphViewModel.SelectedChannelsChanged(sender, e);
                            return;
                        }
                        else
                        {
                            // If the parent graph already lists the selected node among its
                            // channels, the plot is left unchanged.
                            if (!ParentGraphViewModel.Channels.Contains(e.SelectedNodes[0]))
                            {
                                // The channel is set inside a user-purpose transaction that is
                                // committed at once.
                                using (var t = Model.TransactionManager.BeginTransaction("Set channel", TransactionPurpose.User))
                                {
                                    boundChannel.Channel = e.SelectedNodes[0];
                                    t.Commit();
                                }
                            }
                        }
                    }
                }
            }
        }

        private HmiGraphViewModel ParentGraphViewModel
        {
            get
            {
                // Finds or creates the view model for the plot's owner. The cast requires that
                // view model to be an HmiGraphViewModel.
                return (HmiGraphViewModel)EditControl.FindOrCreateViewModelForModel(null, PlotModel.Owner);
            }
        }

        #endregion

        /// <summary>
        /// The height in pixels from the start of the line that is clickable.
        /// This allows a buffer for easying selecting thinner plots.
        /// </summary>
        public int VerticalSelectionDistance
        {
            get
            {
                // A hit within 3 pixels above or below the line still counts as a click on the
                // plot.
                return 3;
            }
        }

        /// <summary>
        /// The width in pixels from the start of the line that is clickable.
        /// This allows a buffer for easying selecting thinner plots.
        /// </summary>
        public int HorizontalSelectionDistance
        {
            get
            {
                // No extra horizontal tolerance is given.
                return 0;
            }
        }

        /// <summary>
        /// Soft select the component
        /// </summary>
        /// <param name="selectMode">The selection mode</param>
        public void ReadOnlySelect(DesignerSelectionMode selectMode)
        {
            // The default plot never raises selection events.
            if (!PlotModel.IsDefaultPlot)
            {
                if (selectMode == DesignerSelectionMode.SoftSelect)
                {
                    // Only SoftSelect raises an event. Other selection modes do nothing.
                    OnPlotSelection(new PlotSelectionChangeEventArgs(PlotElement, PlotSelectionState.SoftSelectName));
                }
            }
        }

        /// <summary>
        /// Deselect component
        /// </summary>
        public void ReadOnlyDeselect()
        {
            if (!PlotModel.IsDefaultPlot)
            {
                // Deselection raises the deselect state for any plot that is not the default one.
                OnPlotSelection(new PlotSelectionChangeEventArgs(PlotElement, PlotSelectionState.DeselectName));
            }
        }

        #region Interactivity

        /// <summary>
        /// Delete method
        /// </summary>
        public void Delete()
        {
            // Deletion is handed to the parent graph view model, which receives this plot's model.
            ParentGraphViewModel.DeletePlot(PlotModel);
        }

        /// <summary>
        /// Plot selection event
        /// </summary>
        public event EventHandler<PlotSelectionChangeEventArgs> PlotSelection;

        internal void OnPlotSelection(PlotSelectionChangeEventArgs args)
        {
            // When there are no subscribers, nothing happens.
            PlotSelection?.Invoke(this, args);
        }

        #endregion

        /// <summary>
        /// The base class for HMI plot view monitor
        /// </summary>
        protected class HmiPlotViewMonitor : PlotViewMonitor
        {
            public HmiPlotViewMonitor(RenderablePlotViewModel owner, RenderablePlot plot)
                : base(owner, plot)
            {
            }
            protected override void SetProperty(RenderablePlotModel model, string propertyName, object value)
            {
                // Renderer changes on the model are not pushed to the rendered plot. Every other
                // property goes through the base monitor.
                if(propertyName != nameof(model.Renderer))
                {
                    base.SetProperty(model, propertyName, value);
                }
            }
        }

        /// <summary>
        /// The HMI Plot for this plot viewmodel
        /// </summary>
        public HmiGraphPlotModel PlotModel => (HmiGraphPlotModel)Model;

        /// <inheritdoc />
        protected override object CreatePlotMonitor(PlotBase plot)
        {
            // The plot is cast to Plot, so a PlotBase of any other type throws
            // InvalidCastException here.
            return new HmiPlotViewMonitor(this, (Plot)plot);
        }
    }
}
