/*
 * A composite graph toolbar view model with a single mapping button that opens a channel mapping
 * control for the parent graph. InitializeMappingButtonViewModels builds that control from the
 * graph view model's current selection and options. It forwards selection changes to the graph and
 * listens for edit-mode changes to refresh the button's enabled state. ShowChannelSelectionPopup
 * and ExecuteMapping use the control created there, so they pass null until initialization has
 * found the button's view model. The subscriptions go through WeakEventManager, so the event
 * sources do not hold strong references to their listeners.
 */
using System.ComponentModel;
using System.Windows;
using NationalInstruments.Composition;
using NationalInstruments.Connectivity;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Shell;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.Hmi.Core.Controls.Mapping;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// A collection of composite graph icons that each open a different tool for the graph.
    /// </summary>
    public class CompositeGraphToolsViewModel : CompositeGraphToolsViewModelBase
    {
        /// <summary>
        /// Created only in InitializeMappingButtonViewModels, and only when the mapping button's
        /// view model is found; it stays null until then.
        /// </summary>
        private IMappingControl _mappingControl;

        /// <summary>
        /// Shows the mapping popup
        /// </summary>
        public override void ShowChannelSelectionPopup()
        {
            // No callback is passed, so nothing else opens after this popup.
            ShowChannelSelectionPopup(MappingButton, _mappingControl, null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeGraphToolsViewModel"/> class
        /// </summary>
        public CompositeGraphToolsViewModel(CompositeGraphToolsModel model) : base(model)
        {
        }

        /// <summary>
        /// Gets the mapping button.
        /// </summary>
        /// <value>
        /// The mapping button.
        /// </value>
        internal BooleanButton MappingButton => FindButtonByName("PART_MappingButton");

        /// <summary>
        /// Executes the mapping.
        /// </summary>
        internal void ExecuteMapping(ICommandParameter parameter, ICompositionHost host, DocumentEditSite site)
        {
            // The command parameter, host and site are ignored. The signature only matches the
            // command delegate registered in SetMappingButtonCommands.
            ExecuteMapping(MappingButton, _mappingControl);
        }

        /// <summary>
        /// Sets the mapping button commands.
        /// </summary>
        protected override void SetMappingButtonCommands()
        {
            // Enablement uses the shared screen-property can-execute check. The last argument is
            // null.
            SetButtonCommand(MappingButton, ExecuteMapping, CanvasCommands.CanExecuteScreenPropertyCommands, null);
        }

        /// <summary>
        /// Initializes the mapping button view models.
        /// </summary>
        protected override void InitializeMappingButtonViewModels(DesignerEditControlViewModel designerViewModel, HmiGraphViewModel graphViewModel)
        {
            // The constructor only accepts a CompositeGraphToolsModel, so this cast holds.
            var model = (CompositeGraphToolsModel)Model;

            // If the view model is missing or is not a ComposableBooleanButtonViewModel, nothing
            // is set up. In that case no handlers are added and _mappingControl stays null.
            if (designerViewModel.TryGetViewModelForModel(model.MappingButtonModel) is ComposableBooleanButtonViewModel mappingButtonViewModel)
            {               
                var mappingControlOptions = new MappingControlOptions
                {
                    AllowMultipleSelections = graphViewModel.IsMultiChannelSelection,
                    SupportedTypes = graphViewModel.AllowedMappingDataTypes,
                    RequiredCapabilities = graphViewModel.RequiredCapabilities
                };

                // A lambda is passed so that the control reads the graph's selection when it needs
                // it, not a copy taken now.
                _mappingControl = Host.GetSharedExportedValue<IMappingControlProvider>().CreateMappingControl(() => graphViewModel.SelectedChannels, mappingControlOptions);
                // Selection changes in the control flow straight to the graph view model's
                // handler.
                WeakEventManager<IMappingControl, SelectedNodesEventArgs>.AddHandler(_mappingControl, "SelectedNodesChanged", graphViewModel.SelectedChannelsChanged);
                // Edit-mode changes trigger a recheck of whether the mapping button is enabled.
                WeakEventManager<EditOperateHelper, PropertyChangedEventArgs>.AddHandler(Host.GetSharedExportedValue<EditOperateHelper>(), "PropertyChanged", EditOperateHelperPropertyChanged);

                InitializeButtonViewModel(mappingButtonViewModel);
            }
        }

        private void EditOperateHelperPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only EditMode is handled; every other property change is ignored.
            switch (e.PropertyName)
            {
                case nameof(EditOperateHelper.EditMode):
                    var model = (CompositeGraphToolsModel)Model;
                    // The button update is skipped unless the model reports Rooted.
                    if (model.Rooted)
                    {
                        UpdateMappingButtonEnabled(model.MappingButtonModel);
                    }
                    break;
            }
        }
    }
}
