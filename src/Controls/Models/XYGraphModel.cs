using System;
using System.Collections.Generic;
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.ApplicationSettings;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.PanelCommon;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Graph model that stores the XY history length and resample rate as immediate properties and
    /// caps the history length at the full-resolution buffer length of the host.
    /// </summary>
    public class XYGraphModel : DecimatedGraphModel
    {
        private const string XYGraphName = "XYGraph";
        private const string XYGraphNamespace = CoreConstants.ConfigurationBasedSoftwareNamespace;
        
        /// <summary>
        /// Default history length is 10.0 and default resample rate is 100.0, so a new graph starts
        /// at 1000 points per plot.
        /// </summary>
        public static readonly PropertySymbol XYHistoryLengthSymbol = UIModel.ExposePropertySymbol<XYGraphModel>("XYHistoryLength", 10.0);
        public static readonly PropertySymbol ResampleRateSymbol = UIModel.ExposePropertySymbol<XYGraphModel>("ResampleRate", 100.0);

        private readonly IReadOnlyList<IGraphPlotNotificationStrategy> _notificationStrategies;
        private readonly GraphAxisUpdateStrategy _graphAxisUpdateStrategy;
        private readonly XYPlotLegendUpdateStrategy _plotLegendUpdateStrategy;
        /// <summary>
        /// These names must match the strings passed to ExposePropertySymbol above, because
        /// GetPropertyType switches on the symbol name.
        /// </summary>
        public const string XYHistoryLengthName = "XYHistoryLength";
        public const string ResampleRateName = "ResampleRate";

        protected XYGraphModel()
        {
            // Both strategies are built before the list below so that the list holds the same
            // instances returned by AxisUpdateStrategy and used in OnFirstAttach.
            _graphAxisUpdateStrategy = new XYGraphAxisUpdateStrategy(this);
            _plotLegendUpdateStrategy = new XYPlotLegendUpdateStrategy(this);

            // NOTE: The order of the notification strategies matters because of the order of updates happening in the PlotManager
            _notificationStrategies = new IGraphPlotNotificationStrategy[]
            {
                _graphAxisUpdateStrategy,  
                _plotLegendUpdateStrategy
            };
        }

        public double XYHistoryLength
        {
            get { return ImmediateValueOrDefault<double>(XYHistoryLengthSymbol); }
            set { SetOrReplaceImmediateValue(XYHistoryLengthSymbol, value); }
        }

        public double ResampleRate
        {
            get { return ImmediateValueOrDefault<double>(ResampleRateSymbol); }
            set { SetOrReplaceImmediateValue(ResampleRateSymbol, value); }
        }

        /// <summary>
        /// Highlighting is limited to less than 100k visible points
        /// Based on the observed times, XY limit helps us to draw the 
        /// entire graph including axes under user acceptable time 
        /// regardless of the number of histories.
        /// </summary>
        public override bool PlotAreaHighlightingEnabled
        {
            get
            {
                // Visible points are plots times history length times resample rate; with no plots
                // the count is taken as 1. Example: 3 plots at 10 s and 100 per second gives 3000
                // points, so highlighting stays on, while 20 plots at 60 s and 100 gives 120000
                // and turns it off.
                return base.PlotAreaHighlightingEnabled
                       && (Math.Max(1, HmiPlots.Count) * XYHistoryLength * ResampleRate < 100000);
            }
        }

        /// <summary>
        /// Returns the type of the property data
        /// </summary>
        /// <param name="identifier">The symbol id to return type for</param>
        /// <returns>The type the property value should be</returns>
        public override Type GetPropertyType(PropertySymbol identifier)
        {
            switch (identifier.Name)
            {
                // Parameters are doubles
                case XYHistoryLengthName:
                case ResampleRateName:
                    return typeof(double);

                default:
                    return base.GetPropertyType(identifier);
            }
        }

        [XmlParserFactoryMethod(XYGraphName, XYGraphNamespace)]
        public static XYGraphModel Create(IElementCreateInfo info)
        {
            var graphModel = new XYGraphModel();
            graphModel.Initialize(info);

            // The base name is set on the panel control view of the model, not on the model
            // itself.
            var panelControl = graphModel.ToPanelControl();
            panelControl.BaseName = LocalizedStrings.XYGraphDisplayName;
            return graphModel;
        }

        protected override void Initialize(IElementCreateInfo info)
        {
            base.Initialize(info);

            // Only a merge-and-load parse registers the clamp; a plain load keeps an oversized
            // value and relies on the out-of-range check instead.
            if (info.ForParse && info.ParseReason == ParseReason.MergeAndLoad)
            {
                // post merge process for value clamping as outside of edit session
                info.FixupRegistrar.RegisterPostParseFixup(this, PostMergeParseFixup);
            }
        }

        private void PostMergeParseFixup(Element element, IElementServices services)
        {
            var model = (XYGraphModel) element;
            // Lowers the history length to the allowed maximum and never raises it; values already
            // within range are written back unchanged.
            model.XYHistoryLength = Math.Min(model.XYHistoryLength, MaximumAllowedXYHistoryLength);
        }

        protected override void OnFirstAttach()
        {
            base.OnFirstAttach();
            _plotLegendUpdateStrategy.InitializePlotList();

            // source files are loaded when the Definition is rooted,
            // at which point we can check the range of the xy history length
            if (!Rooted)
            {
                Definition.AddSourceFileBackgroundLoadCompleteCallback(CheckForOutOfRangeError);
            }
            else
            {
                CheckForOutOfRangeError();
            }
        }

        /// <summary>
        /// Called when an XML file is loaded to check for a value that is too large
        /// </summary>
        public override void CheckForOutOfRangeError()
        {
            CheckVisibilityLengthOutOfRangeBatchRule.CheckForOutOfRangeError(
                this, MaximumAllowedXYHistoryLength, XYHistoryLength);
        }

        /// <summary>
        /// Xy graph has history data length range, specify xy-graph specific axis model
        /// </summary>
        public override CartesianAxisModel CreateAxis(IElementCreateInfo info)
        {
            return XYGraphAxisModel.Create(info);
        }

        public override XName XmlElementName => XName.Get(XYGraphName, XYGraphNamespace);

        public override string ToString()
        {
            return this.ToPanelControl().Label?.Text ?? base.ToString();
        }

        protected override GraphAxisUpdateStrategy AxisUpdateStrategy => _graphAxisUpdateStrategy;

        public override IReadOnlyList<IGraphPlotNotificationStrategy> NotificationStrategies => _notificationStrategies;

        protected override void InitializePlotRenderer(HmiGraphPlotModel plot)
        {
            base.InitializePlotRenderer(plot);
            var renderer = plot.Renderer;
            
            // Points are filled with the same brush as the line so markers match the plot colour.
            renderer.PointFill = renderer.LineStroke;
        }

        public override bool IsHistoryRangeValid()
        {
            // A value equal to the maximum counts as valid.
            return XYHistoryLength <= MaximumAllowedXYHistoryLength;
        }

        /// <summary>
        /// Read from the host's application settings on every access, so it can change when those
        /// settings change.
        /// </summary>
        public double MaximumAllowedXYHistoryLength => EngineHistoryApplicationSettings.GetFullResolutionBufferLength(Host);
    }
}
