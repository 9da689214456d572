using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.DynamicProperties;
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// This class was renamed. It still exists as a placeholder
    /// in case someone is relying on the name in their application.
    /// </summary>
    public class HmiGraphPlotLegendModel : PlotLegendModel, ICommonConfigurationPaneControl
    {
        /// <summary>
        /// The name of the XML element for the HmiGraphPlotLegend type
        /// </summary>
        public const string HmiGraphPlotLegendModelName = "HmiChartPlotLegend";
        /// <summary>
        /// Gets the XmlName for this element.
        /// </summary>
        public override XName XmlElementName
        {
            // The XML name stays "HmiChartPlotLegend", so existing saved documents keep loading
            // through this type.
            get { return System.Xml.Linq.XName.Get(HmiGraphPlotLegendModelName, CoreConstants.ConfigurationBasedSoftwareNamespace); }
        }
        /// <summary>
        /// Gets the list of compatible namespace/version URIs this type accepts.
        /// </summary>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
        {
            // Accepts the base namespaces plus the HMI namespace at version zero.
            get { return base.ParsableNamespaceVersionCompatibility.Concat(EnumerableHelper.ToEnumerable(new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero))); }
        }

        /// <summary>
        /// Name of the legend height follows graph property. Used for Binding.
        /// </summary>
        public static readonly string LegendHeightFollowsGraphName = "LegendHeightFollowsGraph";

        /// <summary>
        /// A value that is used to determine if the height of the legend should follow height of the graph or not. 
        /// </summary>
        public static readonly PropertySymbol LegendHeightFollowsGraphSymbol =
            UIModel.ExposePropertySymbol<HmiGraphPlotLegendModel>(LegendHeightFollowsGraphName, true);

        /// <summary>
        /// Controls whether the legend height is updated when the graph offset is.
        /// </summary>
        public bool LegendHeightFollowsGraph
        {
            get
            {
                return ImmediateValueOrDefault<bool>(LegendHeightFollowsGraphSymbol);
            }
            set
            {
                SetOrReplaceImmediateValue(LegendHeightFollowsGraphSymbol, value);
            }
        }

        /// <summary>
        /// This disables auto plot additions overriding the default of PlotLegendModel
        /// </summary>
        protected override bool AllowAutoPlotAdditions
        {
            // Plots are not added to this legend automatically; they must be added explicitly.
            get { return false; }
        }
       
        /// <summary>
        /// Overrides the set method for the height property.
        /// </summary>
        public override float Height
        {
            get { return base.Height; }
            set
            {
                // The item height is taken before the base setter runs, since the correction below
                // relies on the value before the change.
                int originalHeight = this.ItemHeight;
                // Following the graph is only applied when a graph exists to follow.
                bool followsGraph = LegendHeightFollowsGraph && this.Graph?.Height != null;
                // Clamps the requested height to the graph height when following it; otherwise the
                // value is used as given.
                var newValue = followsGraph
                    ? Math.Min(value, this.Graph.Height)
                    : value;
                base.Height = newValue;
                // Make sure the height is still within the graph height. Sometimes it isn't because it is in 
                // a grid layout panel and the resize observable for the control body happens before the grid changes the
                // graphs size.
                if (followsGraph && this.Height > this.Graph.Height && originalHeight <= this.Graph.Height)
                {
                    // The correction only applies when one item still fits inside the graph; the
                    // legend is shrunk to leave room for that item.
                    base.Height = this.Graph.Height - originalHeight;
                }
            }
        }

        /// <summary>
        /// Xml parser factory method for this <see cref="UIComponentModel"/>.
        /// </summary>
        /// <param name="info">IElementCreateInfo.</param>
        /// <returns>A new instance of this <see cref="UIComponentModel"/>.</returns>
        [XmlParserFactoryMethod(HmiGraphPlotLegendModelName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static new HmiGraphPlotLegendModel Create(IElementCreateInfo info)
        {
            // Construct then Initialize, the same pattern as the other parser factories.
            var hmiChartPlotLegend = new HmiGraphPlotLegendModel();
            hmiChartPlotLegend.Initialize(info);
            return hmiChartPlotLegend;
        }

        /// <inheritdoc />
        public bool HasTextContent => true;
        
    }
}
