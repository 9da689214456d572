using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using NationalInstruments.Composition;
using NationalInstruments.Connectivity;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Mapping;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using System;
using System.Collections.Generic;



namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// A collection of composite XY graph icons that each open a different tool for the graph.
    /// </summary>
    public class CompositeXYGraphToolsViewModel : CompositeGraphToolsViewModelBase
    {
        private enum Dimension
        {
            X,
            Y
        }

        /// <summary>
        /// Both controls stay null until InitializeMappingButtonViewModels finds a view model for
        /// the matching button model.
        /// </summary>
        private IMappingControl _xMappingControl;               
        private IMappingControl _yMappingControl;

        /// <summary>
        /// Shows the mapping popup
        /// </summary>
        public override void ShowChannelSelectionPopup()
        {
            // The callback passed here runs after the X popup, which lets the Y popup follow on
            // from it.
            ShowChannelSelectionPopup(XMappingButton, _xMappingControl, () =>
            {
                // If the X is currently set to something BUT Unset, we open the Y which has Unset as an option. If X is Unset now, leave Y alone
                if (_xMappingControl.SelectedNodes.Count > 0 && !_xMappingControl.SelectedNodes.SequenceEqual(new[] {"\"Unset\""}))
                {
                    ShowChannelSelectionPopup(YMappingButton, _yMappingControl, null);
                }
            });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeXYGraphToolsViewModel"/> class
        /// </summary>
        public CompositeXYGraphToolsViewModel(CompositeXYGraphToolsModel model) : base(model)
        {
        }

        /// <summary>
        /// Gets the X mapping button.
        /// </summary>
        /// <value>
        /// The X mapping button.
        /// </value>
        internal BooleanButton XMappingButton => FindButtonByName("PART_XMappingButton");

        /// <summary>
        /// Gets the Y mapping button.
        /// </summary>
        /// <value>
        /// The Y mapping button.
        /// </value>
        internal BooleanButton YMappingButton => FindButtonByName("PART_YMappingButton");

        /// <summary>
        /// Sets the mapping button commands.
        /// </summary>
        protected override void SetMappingButtonCommands()
        {
            SetButtonCommand(
                XMappingButton, 
                (parameter, host, site) => ExecuteMapping(XMappingButton, _xMappingControl),
                CanvasCommands.CanExecuteScreenPropertyCommands,
                null);
            SetButtonCommand(
                YMappingButton,
                (parameter, host, site) => ExecuteMapping(YMappingButton, _yMappingControl),
                CanvasCommands.CanExecuteScreenPropertyCommands,
                null);
        }

        /// <summary>
        /// Initializes the mapping button view models.
        /// </summary>
        protected override void InitializeMappingButtonViewModels(DesignerEditControlViewModel designerViewModel, HmiGraphViewModel graphViewModel)
        {
            // X is set up before Y, but each mapping control reads the shared channel list lazily,
            // so this order does not affect selection.
            var model = (CompositeXYGraphToolsModel)Model;

            InitializeMappingButtonViewModel(
                model.XMappingButtonModel,
                designerViewModel,
                graphViewModel,
                ref _xMappingControl,
                Dimension.X);

            InitializeMappingButtonViewModel(
                model.YMappingButtonModel,
                designerViewModel,
                graphViewModel,
                ref _yMappingControl,
                Dimension.Y);

            // One weak subscription serves both buttons; the shared helper does not keep this view
            // model alive.
            WeakEventManager<EditOperateHelper, PropertyChangedEventArgs>.AddHandler(Host.GetSharedExportedValue<EditOperateHelper>(), "PropertyChanged", EditOperateHelperPropertyChanged);
        }

        private void InitializeMappingButtonViewModel(ComposableBooleanButtonModel mappingButtonModel, DesignerEditControlViewModel designerViewModel,
            HmiGraphViewModel graphViewModel, ref IMappingControl mappingControl, Dimension dimension)
        {
            if (designerViewModel.TryGetViewModelForModel(mappingButtonModel) is ComposableBooleanButtonViewModel mappingButtonViewModel)
            {
                mappingControl = CreateMappingControl(graphViewModel, dimension);
                InitializeButtonViewModel(mappingButtonViewModel);
            }
        }

        /// <summary>
        /// Creates an X control directly from a graph view model, without a tools view model.
        /// </summary>
        internal static IMappingControl CreateXMappingControl(HmiGraphViewModel graphViewModel)
        {
            return CreateMappingControl(graphViewModel, Dimension.X);
        }

        internal static IMappingControl CreateYMappingControl(HmiGraphViewModel graphViewModel)
        {
            return CreateMappingControl(graphViewModel, Dimension.Y);
        }

        /// <summary>
        /// The graph's SelectedChannels list holds the X channel at index 0 and the Y channels
        /// after it; every control built here reads and writes through that layout.
        /// </summary>
        private static IMappingControl CreateMappingControl(HmiGraphViewModel graphViewModel, Dimension dimension)
        {
            MappingControlOptions mappingControlOptions = GetMappingOptions(graphViewModel, dimension);

            IMappingControl mappingControl = graphViewModel.Host.GetSharedExportedValue<IMappingControlProvider>().CreateMappingControl(
                () => GetSelectedDimensionChannels(graphViewModel, dimension),
                mappingControlOptions);

            // The raw selection from one dimension is merged with the current selection of the
            // other before it reaches the graph, so picking X keeps the Y channels and picking Y
            // keeps X.
            WeakEventManager<IMappingControl, SelectedNodesEventArgs>.AddHandler(mappingControl, "SelectedNodesChanged", (s, e) =>
                graphViewModel.SelectedChannelsChanged(s, GetUpdatedDimensionChannels(graphViewModel, dimension, e)));

            return mappingControl;
        }

        private void EditOperateHelperPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(EditOperateHelper.EditMode):
                    var model = (CompositeXYGraphToolsModel)Model;
                    // Only a rooted model has its button enabled state refreshed when the edit
                    // mode changes.
                    if (model.Rooted)
                    {
                        UpdateMappingButtonEnabled(model.XMappingButtonModel, model.YMappingButtonModel);
                    }
                    break;
            }
        }

        /// <summary>
        /// Get the mapping options for a particular dimension of the map control.
        /// </summary>
        /// <param name="graphViewModel">The view model for the graph that contains all information about the graph and all channels.</param>
        /// <param name="dimension">The dimension that the channel selection is referring to.</param>
        /// <returns>The mapping control options.</returns>
        private static MappingControlOptions GetMappingOptions(HmiGraphViewModel graphViewModel, Dimension dimension)
        {
            var opposite = GetOppositeDimension(dimension);
            // X always allows a single channel; Y follows the graph's multi-channel setting.
            var isMultiChannelSelection = dimension != Dimension.X && graphViewModel.IsMultiChannelSelection;

            // X icon should be centered so show data on the left, Y icon should be centered so show data on the right
            var iconPath = dimension == Dimension.X ?
                "/NationalInstruments.Hmi.Core;component/Resources/XChannelSelector.png" :
                "/NationalInstruments.Hmi.Core;component/Resources/YChannelSelector.png";
                            
            return new MappingControlOptions
            {
                AllowMultipleSelections = isMultiChannelSelection,
                SupportedTypes = graphViewModel.AllowedMappingDataTypes,
                IconPath = iconPath,
                ShowAsSelectable = channel =>
                {
                    // A channel already mapped to the other axis is shown as not selectable, so
                    // the same channel cannot be both X and Y.
                    return GetSelectedDimensionChannels(graphViewModel, opposite).Contains(channel)
                        ? ShowAsSelectableBehavior.NotSelectable
                        : ShowAsSelectableBehavior.DeferToCaller;
                },
                NotSelectableMessage =
                    string.Format(CultureInfo.CurrentCulture, LocalizedStrings.ChannelIsAlreadyMappedToOpposite, opposite),
                RequiredCapabilities = graphViewModel.RequiredCapabilities
            };
        }

        /// <summary>
        /// Get the list of selected channels of a particular dimension.
        /// </summary>
        /// <param name="graphViewModel">The view model for the graph that contains all information about the graph and all channels.</param>
        /// <param name="dimension">The dimension for which we are getting the selected channels.</param>
        /// <returns>The list of selected channels of the provided dimension in the graph.</returns>
        private static List<string> GetSelectedDimensionChannels(HmiGraphViewModel graphViewModel, Dimension dimension)
        {
            // To obtain X channels we get the first index. The rest correspond to the Y channels.
            return dimension == Dimension.X
                ? graphViewModel.SelectedChannels.Take(1).ToList()
                : graphViewModel.SelectedChannels.Skip(1).ToList();
        }

        /// <summary>
        /// Get the updated event args of the channels that will be applied to the chart when a plot is selected.
        /// </summary>
        /// <param name="graphViewModel">The view model for the graph that contains all information about the graph and all channels.</param>
        /// <param name="dimension">The dimension that the channel selection is referring to.</param>
        /// <param name="e">The selected nodes changed event args of the calling dimension that contains the channels.</param>
        private static SelectedNodesEventArgs GetUpdatedDimensionChannels(HmiGraphViewModel graphViewModel, Dimension dimension, SelectedNodesEventArgs e)
        {
            SelectedNodesEventArgs args;
            if (dimension == Dimension.Y)
            {
                // Keep the X channel selected and add the new Y channel selected
                var selectedDimensionChannels = GetSelectedDimensionChannels(graphViewModel, Dimension.X);
                // The new Y nodes are appended after the kept X channel, so index 0 stays X; with
                // no X selected, the first Y channel moves into the X position.
                selectedDimensionChannels.AddRange(e.SelectedNodes);

                args = new SelectedNodesEventArgs(selectedDimensionChannels);
            }
            else if (graphViewModel.Channels.Count > 1)
            {
                // SingleOrDefault throws if the X control ever reports more than one node; X
                // allows only one selection.
                var dimensionChannels = e.SelectedNodes.SingleOrDefault() ?? "\"Unset\"";
                
                var selectedDimensionChannels = GetSelectedDimensionChannels(graphViewModel, Dimension.Y);
                selectedDimensionChannels.Insert(0, dimensionChannels);

                args = new SelectedNodesEventArgs(selectedDimensionChannels);
            }
            else
            {
                // With one or no channels there are no Y channels to keep, so the X selection is
                // passed through unchanged.
                args = e;
            }

            return args;
        }

        private static Dimension GetOppositeDimension(Dimension dimension)
        {
            return dimension == Dimension.X ? Dimension.Y : Dimension.X;
        }
    }
}
