#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.Controls.SourceModel;

#endregion

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Represents an HMI Definition model for an ND graph control of Graph type FFTGraphModel
    /// </summary>
    public class FFTGraphModel : DecimatedGraphModel
    {
        /// <summary>
        /// The XML Element name
        /// </summary>
        private const string FFTGraphName = "FFTGraph";

        /// <summary>
        /// The property name for <see cref="WindowType"/>.
        /// </summary>
        public const string WindowTypeName = "WindowType";

        /// <summary>
        /// The property name for <see cref="AveragingMode"/>.
        /// </summary>
        public const string AveragingModeName = "AveragingMode";

        /// <summary>
        /// The property name for <see cref="AverageNumber"/>.
        /// </summary>
        public const string AverageNumberName = "AverageNumber";

        /// <summary>
        /// The property name for <see cref="Weighting"/>.
        /// </summary>
        public const string WeightingName = "Weighting";

        /// <summary>
        /// The property name for <see cref="DbOn"/>.
        /// </summary>
        public const string DbOnName = "dBOn";

        /// <summary>
        /// The property name for <see cref="FrequencyResolution"/>.
        /// </summary>
        public const string FrequencyResolutionName = "FrequencyResolution";

        /// <summary>
        /// Symbol for the <see cref="WindowType"/> property.
        /// </summary>
        public static readonly PropertySymbol WindowTypeSymbol = UIModel.ExposePropertySymbol<FFTGraphModel>(WindowTypeName, WindowType.Hanning);

        /// <summary>
        /// Symbol for the <see cref="AveragingMode"/> property.
        /// </summary>
        public static readonly PropertySymbol AveragingModeSymbol = UIModel.ExposePropertySymbol<FFTGraphModel>(AveragingModeName, AveragingMode.None);

        /// <summary>
        /// Symbol for the <see cref="AverageNumber"/> property.
        /// </summary>
        public static readonly PropertySymbol AverageNumberSymbol = UIModel.ExposePropertySymbol<FFTGraphModel>(AverageNumberName, 11U);

        /// <summary>
        /// Symbol for the <see cref="Weighting"/> property.
        /// </summary>
        public static readonly PropertySymbol WeightingSymbol = UIModel.ExposePropertySymbol<FFTGraphModel>(WeightingName, WeightingType.Exponential);

        /// <summary>
        /// Symbol for the <see cref="DbOn"/> property.
        /// </summary>
        public static readonly PropertySymbol DbOnSymbol = UIModel.ExposePropertySymbol<FFTGraphModel>(DbOnName, true);

        /// <summary>
        /// Symbol for the <see cref="FrequencyResolution"/> property.
        /// </summary>
        public static readonly PropertySymbol FrequencyResolutionSymbol = UIModel.ExposePropertySymbol<FFTGraphModel>(FrequencyResolutionName, 10.0);

        /// <summary>
        /// Internal member variable to hold the strategy used to coordinate axis updates
        /// related to incoming data.
        /// </summary>
        private readonly IReadOnlyList<IGraphPlotNotificationStrategy> _notificationStrategies;

        /// <summary>
        /// Internal member variable to hold the strategy used to update axes when the FFT graph's
        /// settings change.
        /// </summary>
        private readonly GraphAxisUpdateStrategy _axisUpdateStrategy;

        /// <summary>
        /// Constructor required for building the model from the XML file
        /// </summary>
        protected FFTGraphModel()
        {
            // The same strategy object serves both as the axis update strategy and as the only
            // data notification strategy, so settings changes and incoming data drive one set of
            // axis state.
            _axisUpdateStrategy = new FFTGraphAxisUpdateStrategy(this);
            // The array is created once and never changed, so every caller of
            // NotificationStrategies sees the same single-element list.
            _notificationStrategies = new GraphAxisUpdateStrategy[] { _axisUpdateStrategy };
        }

        /// <summary>
        /// Factory method that creates a FFTGraphModel and initializes it using the IElementCreateInfo
        /// </summary>
        /// <param name="info">IElementCreateInfo that will be used to initialize the model</param>
        /// <returns>FFTGraphModel</returns>
        [XmlParserFactoryMethod(FFTGraphName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static new FFTGraphModel Create(IElementCreateInfo info)
        {
            FFTGraphModel fftGraphModel = new FFTGraphModel();
            fftGraphModel.Initialize(info);
            // The base name is set after Initialize so that it is not overwritten during
            // initialization and new instances carry the FFT display name.
            fftGraphModel.ToPanelControl().BaseName = LocalizedStrings.FFTGraphDisplayName;
            return fftGraphModel;
        }

        /// <summary>
        /// Creates a cartesian axis for an FFT graph.
        /// </summary>
        /// <param name="info">IElementInitializeInfo that will be used to initialize the model.</param>
        /// <returns>A cartesian axis.</returns>
        public override CartesianAxisModel CreateAxis(IElementCreateInfo info)
        {
            // FFT graphs use their own axis type instead of the decimated axis the base class
            // creates.
            return FFTGraphAxisModel.Create(info);
        }

        /// <summary>
        /// Internal override that gets called when the model gets initialized
        /// </summary>
        /// <param name="info">IElementCreateInfo that will be used to initialize the model</param>
        protected override void Initialize(IElementCreateInfo info)
        {
            base.Initialize(info);

            // Parsed models are disabled after the whole hierarchy is parsed, because a loaded
            // file may hold a highlighting value that would otherwise override this one.
            if(info.ForParse)
            {
                info.FixupRegistrar.RegisterPostParseFixup(this, PostParseFixup);
            }
            else
            {
                // FFTs are streaming graphs, so plot highlighting is turned off before the model
                // is done initializing, since the designer will check this when an FFT is
                // dragged and dropped from the palette.
                EnsurePlotHighlightingIsDisabled();
            }
        }

        /// <summary>
        /// Handle any fixups needed after parsing has been completed on the model hierarchy.
        /// </summary>
        /// <param name="element">The element being fixed up.</param>
        /// <param name="services">Services available to the element.</param>
        private static void PostParseFixup(Element element, IElementServices services)
        {
            ((FFTGraphModel) element).EnsurePlotHighlightingIsDisabled();
        }

        /// <summary>
        /// Disable plot highlighting since streaming updates from FFTs cannot be individually
        /// targeted making highlighting individual elements of the graph not possible.
        /// </summary>
        private void EnsurePlotHighlightingIsDisabled()
        {
            // This runs both for new controls and after every load, so a saved file can never
            // bring highlighting back.
            PlotHighlightingEnabled = false;
        }

        /// <summary>
        /// XNameized XML Element name
        /// </summary>
        public override XName XmlElementName
        {
            get { return XName.Get(FFTGraphName, CoreConstants.ConfigurationBasedSoftwareNamespace); }
        }

        /// <summary>
        /// Overridden to return the value of the label's Text property if the label exists
        /// </summary>
        /// <returns>Returns the value of the Text property or base.ToString</returns>
        public override string ToString()
        {
            var label = this.ToPanelControl().Label;
            // The label is optional; without one the base text is returned instead of throwing.
            return (label != null) ? label.Text : base.ToString();
        }

        /// <summary>
        /// Gets the strategy for coordinating axis updates related to FFT graphs.
        /// </summary>
        protected override GraphAxisUpdateStrategy AxisUpdateStrategy
        {
            get { return _axisUpdateStrategy; }
        }

        /// <summary>
        /// Gets the data notification strategies registered with this graph.
        /// </summary>
        public override IReadOnlyList<IGraphPlotNotificationStrategy> NotificationStrategies
        {
            get { return _notificationStrategies; }
        }

        /// <summary>
        /// Minimum frequency resolution of the FFT graph in Hz.
        /// </summary>
        public double FrequencyResolutionMin { get { return 0.01; } }
        
        /// <summary>
        /// Window type.
        ///</summary>
        public WindowType WindowType
        {
            get { return this.ImmediateValueOrDefault<WindowType>(WindowTypeSymbol); }
            set { this.SetOrReplaceImmediateValue(WindowTypeSymbol, value); }
        }

        /// <summary>
        /// Filter onto points based on certain frequency averaging algorithms.
        ///</summary>
        public AveragingMode AveragingMode
        {
            get { return this.ImmediateValueOrDefault<AveragingMode>(AveragingModeSymbol); }
            set { this.SetOrReplaceImmediateValue(AveragingModeSymbol, value); }
        }

        /// <summary>
        /// Total number of averages. This setting is only used when Averaging Mode is set to "Refine Estimate" or "Refine Estimate Linear."
        ///</summary>
        public UInt32 AverageNumber
        {
            get { return this.ImmediateValueOrDefault<UInt32>(AverageNumberSymbol); }
            set { this.SetOrReplaceImmediateValue(AverageNumberSymbol, value); }
        }

        /// <summary>
        /// Weighting used when averaging.
        ///</summary>
        public WeightingType Weighting
        {
            get { return this.ImmediateValueOrDefault<WeightingType>(WeightingSymbol); }
            set { this.SetOrReplaceImmediateValue(WeightingSymbol, value); }
        }

        /// <summary>
        /// Specifies the scale to use for the y-axis. If DBOn is set to true on graphs, Y-values will be displayed versus the decibel scale. If DBOn is set to false on graphs, Y-values will be displayed by amplitude versus linear scale.
        ///</summary>
        public bool DbOn
        {
            get { return this.ImmediateValueOrDefault<bool>(DbOnSymbol); }
            set { this.SetOrReplaceImmediateValue(DbOnSymbol, value); }
        }

        /// <summary>
        /// A scaling factor in Hz. The Graph FFT Method divides resolution into sampling rate to yield the FFT length.
        ///</summary>
        public double FrequencyResolution
        {
            get { return this.ImmediateValueOrDefault<double>(FrequencyResolutionSymbol); }
            set { this.SetOrReplaceImmediateValue(FrequencyResolutionSymbol, value); }
        }

        /// <summary>
        /// Gets the type of the property with the given symbol.
        /// </summary>
        /// <param name="identifier">The symbol to get the property for.</param>
        /// <returns>The type of the property identified by the passed-in <paramref name="identifier"/>.</returns>
        public override Type GetPropertyType(PropertySymbol identifier)
        {
            // Names are compared instead of symbol instances, so any symbol with a matching name
            // resolves to these types.
            if (identifier.Name == WindowTypeName)
            {
                return typeof(WindowType);
            }
            if (identifier.Name == AveragingModeName)
            {
                return typeof(AveragingMode);
            }
            if (identifier.Name == AverageNumberName)
            {
                return typeof(UInt32);
            }
            if (identifier.Name == WeightingName)
            {
                return typeof(WeightingType);
            }
            if (identifier.Name == DbOnName)
            {
                return typeof(bool);
            }
            if (identifier.Name == FrequencyResolutionName)
            {
                return typeof(double);
            }
            // Names not handled here fall through to the base class, which keeps inherited
            // properties typed correctly.
            return base.GetPropertyType(identifier);
        }

        /// <summary>
        /// Copies channel if both old and new graphs are FFT graphs.
        /// </summary>
        /// <param name="oldGraph">Other graph pre-deid.</param>
        /// <param name="newGraph">Other graph post-deid.</param>
        public override void OnReplacement(HmiGraphModel oldGraph, HmiGraphModel newGraph)
        {
            // This strategy copies the channel the user has configured from the source graph to
            // the destination graph.

            var plot = oldGraph.Plots.FirstOrDefault() as HmiGraphPlotModel;
            // This check skips an old graph that has no plots or whose first plot is null or
            // is not an HmiGraphPlotModel.
            if (plot != null)
            {
                // Only the first plot's channel is carried over; any other plots on the old graph
                // are dropped.
                newGraph.AddPlot(plot.Channel);
            }
        }
    }
}
