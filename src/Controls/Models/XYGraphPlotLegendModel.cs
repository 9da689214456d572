using System;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Controls.ViewModels;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// This is the source model class for a XYGraphPlotLegend.
    /// This is a custom plot legend control that supports plots in XYGraph.
    /// </summary>
    public class XYGraphPlotLegendModel : HmiGraphPlotLegendModel
    {
        #region Constants

        /// <summary>
        /// The XML name of this element.
        /// </summary>
        public const string XYGraphPlotLegendModelName = "XYGraphPlotLegend";

        #endregion

        /// <summary>
        /// Gets the plot count.
        /// </summary>
        public override int PlotCount => Math.Max(1, base.PlotCount - 1);

        /// <summary>
        /// Gets the Xml element name that this model serializes to.
        /// </summary>
        public override XName XmlElementName => XName.Get(XYGraphPlotLegendModelName, "http://www.ni.com/ConfigurationBasedSoftware.Core");

        #region XML Construction

        /// <summary>
        /// Creates a XYGraphPlotLegendModel.
        /// </summary>
        /// <param name="info">The create info for the new element.</param>
        /// <returns>A new XYGraphPlotLegendModel.</returns>
        [XmlParserFactoryMethod(XYGraphPlotLegendModelName, "http://www.ni.com/ConfigurationBasedSoftware.Core")]
        public static new XYGraphPlotLegendModel Create(IElementCreateInfo info)
        {
            XYGraphPlotLegendModel element = new XYGraphPlotLegendModel();
            element.Initialize(info);
            return element;
        }

        #endregion
    }
}
