/*
 * Maps each HMI control model type to a factory that builds its view model from a model element.
 * The class is exported through MEF under the ViewModelProvider contract. Its AddSupportedModels
 * override registers one lambda per model type through the base class's AddSupportedModel. Each
 * lambda takes the element e and passes it to the matching view model's constructor. The class
 * holds no fields of its own, so everything it provides is what those registrations leave in the
 * base class.
 */
using System;
using NationalInstruments.Differencing;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.SourceModel;
using NationalInstruments.Design;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Controls.Design;
using NationalInstruments.Shell;
using NationalInstruments.Controls;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Provides the view models for the HMI control models.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(ViewModelProvider))]
    public class BaseViewModelProvider : ViewModelProvider
    {
        /// <summary>
        /// Registers the view model factories for the supported models.
        /// </summary>
        protected override void AddSupportedModels()
        {
            //Gauges
            AddSupportedModel<ChannelGaugeModel>(e => new ChannelGaugeViewModel(e));
            // The generic argument is the model type the factory is keyed on. The lambda runs only
            // when the factory is invoked, and each invocation builds a new view model.
            AddSupportedModel<ChannelKnobModel>(e => new ChannelKnobViewModel(e));
            AddSupportedModel<ChannelLinearProgressBarModel>(e => new ChannelLinearProgressBarViewModel(e));
            AddSupportedModel<ChannelMeterModel>(e => new ChannelMeterViewModel(e));
            // The view model name drops "Box" here, so ChannelNumericTextBoxModel pairs with
            // ChannelNumericTextViewModel. A search for a matching "TextBox" view model would miss
            // it.
            AddSupportedModel<ChannelNumericTextBoxModel>(e => new ChannelNumericTextViewModel(e));
            AddSupportedModel<ChannelRadialProgressBarModel>(e => new ChannelRadialProgressBarViewModel(e));
            AddSupportedModel<ChannelSliderModel>(e => new ChannelSliderViewModel(e));
            AddSupportedModel<ChannelTankModel>(e => new ChannelTankViewModel(e));
            AddSupportedModel<ChannelTimestampTextBoxModel>(e => new ChannelTimestampTextBoxViewModel(e));

            //Boolean Controls
            AddSupportedModel<ActionBooleanButtonModel>(e => new ActionBooleanButtonViewModel(e));
            // BooleanButtonModel and ChannelBooleanButtonModel are separate keys, each with its
            // own view model class.
            AddSupportedModel<BooleanButtonModel>(e => new BooleanButtonViewModel(e));
            AddSupportedModel<ChannelBooleanButtonModel>(e => new ChannelBooleanButtonViewModel(e));
            // The image button model is paired with a latching view model, so the names of the
            // model and the view model do not line up one to one.
            AddSupportedModel<ChannelBooleanImageButtonModel>(e => new ChannelLatchingBooleanImageButtonViewModel(e));
            // The LED model also maps to a latching view model, spelled with an upper-case "LED"
            // in the class name.
            AddSupportedModel<ChannelBooleanLedModel>(e => new ChannelLatchingBooleanLEDViewModel(e));
            AddSupportedModel<ChannelBooleanSwitchModel>(e => new ChannelBooleanSwitchViewModel(e));
            AddSupportedModel<ChannelCheckBoxModel>(e => new ChannelCheckBoxViewModel(e));

            //String Controls
            AddSupportedModel<ComposableBooleanButtonModel>(e => new ComposableBooleanButtonViewModel(e));
            // Despite the group's heading, ComposableBooleanButtonModel and the ring selector
            // models are registered here as well.
            AddSupportedModel<RingSelectorInfoModel>(e => new RingSelectorInfoViewModel(e));
            AddSupportedModel<ChannelRingSelectorModel>(e => new ChannelRingSelectorViewModel(e));
            AddSupportedModel<ComposableStringControlModel>(e => new ComposableStringControlViewModel(e));
            AddSupportedModel<StringControlModel>(e => new StringControlViewModel(e));

            // Text
            AddSupportedModel<TextModel>(e => new TextViewModel(e));

            // HyperlinkControl
            AddSupportedModel<HmiHyperlinkControlModel>(e => new HmiHyperlinkControlViewModel(e));

            //Graphs
            AddSupportedModel<CursorModel>(e => new HmiCursorViewModel(e));
            // The graph group registers the parts a graph or chart is built from (tools, grid
            // lines, axes, legends, plots and renderers) alongside the graph models themselves.
            // Each part gets its own factory.
            AddSupportedModel<GraphToolsModel>(e => new GraphToolsViewModel(e));
            AddSupportedModel<GridLinesModel>(e => new GridLinesViewModel(e));
            AddSupportedModel<HmiChartAxisModel>(e => new HmiChartAxisViewModel(e));
            // Both legend models have "HmiChart" in their names, but their view models do not.
            AddSupportedModel<HmiChartCursorLegendModel>(e => new CursorLegendViewModel(e));
            AddSupportedModel<HmiChartScaleLegendModel>(e => new ScaleLegendViewModel(e));
            AddSupportedModel<PlotRendererModel>(e => new PlotRendererViewModel(e));
            AddSupportedModel<RangeLabeledDivisionsModel>(e => new RangeLabeledDivisionsViewModel(e));
            AddSupportedModel<CompositeGraphToolsModel>(e => new CompositeGraphToolsViewModel(e));
            AddSupportedModel<CompositeXYGraphToolsModel>(e => new CompositeXYGraphToolsViewModel(e));
            // Each graph kind has its own model and view model pair, and the axis models
            // registered below are paired the same way.
            AddSupportedModel<HmiChartModel>(e => new HmiChartViewModel(e));
            AddSupportedModel<StreamingGraphModel>(e => new StreamingGraphViewModel(e));
            AddSupportedModel<DecimatedGraphModel>(e => new DecimatedGraphViewModel(e));
            AddSupportedModel<LongHistoryGraphModel>(e => new LongHistoryGraphViewModel(e));
            AddSupportedModel<XYGraphModel>(e => new XYGraphViewModel(e));
            AddSupportedModel<FFTGraphModel>(e => new FFTGraphViewModel(e));
            // The axis registrations follow the graph kinds above: general, decimated, long
            // history, XY and FFT.
            AddSupportedModel<HmiGraphAxisModel>(e => new HmiGraphAxisViewModel(e));
            AddSupportedModel<DecimatedGraphAxisModel>(e => new DecimatedGraphAxisViewModel(e));
            // The model name contains "Length" but the view model name does not.
            AddSupportedModel<LongHistoryLengthGraphAxisModel>(e => new LongHistoryGraphAxisViewModel(e));
            AddSupportedModel<XYGraphAxisModel>(e => new XYGraphAxisViewModel(e));
            AddSupportedModel<FFTGraphAxisModel>(e => new FFTGraphAxisViewModel(e));
            AddSupportedModel<HmiGraphPlotModel>(e => new HmiGraphPlotViewModel(e));
            AddSupportedModel<HmiChartPlotModel>(e => new HmiChartPlotViewModel(e));
            AddSupportedModel<HmiGraphPlotLegendModel>(e => new HmiGraphPlotLegendViewModel(e));
            AddSupportedModel<XYGraphPlotLegendModel>(e => new XYGraphPlotLegendViewModel(e));

            //Containers and Viewer
            AddSupportedModel<ChannelArrayViewerModel>(e => new ChannelArrayViewerViewModel(e));
            // The array viewer and its numeric text box element are registered as separate types.
            AddSupportedModel<ChannelArrayNumericTextBoxModel>(e => new ChannelArrayNumericTextBoxViewModel(e));
            AddSupportedModel<CanvasModel>(e => new CanvasViewModel(e));
            // The LV-prefixed tab control model maps to an Hmi-prefixed view model. The tab item
            // keeps the LV prefix on both sides.
            AddSupportedModel<LVTabControlModel>(e => new HmiTabControlViewModel(e));
            AddSupportedModel<LVTabItemModel>(e => new LVTabItemViewModel(e));
            AddSupportedModel<ScreenSurfaceCanvasModel>(e => new ScreenSurfaceCanvasViewModel(e));
            // Both types are qualified with Screen, so they are found through that name rather
            // than through the namespaces imported at the top of the file.
            AddSupportedModel<Screen.ScreenSurfaceModel>(e => new Screen.BaseScreenSurfaceViewModel(e));

            //Scales
            AddSupportedModel<ChannelFuelGaugeModel>(e => new ChannelFuelGaugeViewModel(e));
            // The vehicle-style controls are registered under the "Scales" heading in the same way
            // as the gauges.
            AddSupportedModel<ChannelOdometerModel>(e => new ChannelOdometerViewModel(e));
            AddSupportedModel<ChannelSpeedometerModel>(e => new ChannelSpeedometerViewModel(e));
            AddSupportedModel<ChannelTachometerModel>(e => new ChannelTachometerViewModel(e));

            // Graphics
            AddSupportedModel<EllipseModel>(e => new EllipseViewModel(e));
            // Each graphics model pairs with the view model that shares its name.
            AddSupportedModel<ImageModel>(e => new ImageViewModel(e));
            AddSupportedModel<LineModel>(e => new LineViewModel(e));
            AddSupportedModel<LVArcModel>(e => new LVArcViewModel(e));
            AddSupportedModel<PathModel>(e => new PathViewModel(e));
            // This is the last registration. A new control becomes supported only once a line like
            // these is added to this method.
            AddSupportedModel<RoundedRectModel>(e => new RoundedRectViewModel(e));
        }       
    }
}
