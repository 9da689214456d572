using System.Collections.Generic;
using System.Linq;
using NationalInstruments.DynamicProperties;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Hmi.Core.Screen;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// SourceModel class for the HmiChartScaleLegend UIComponent
    /// </summary>
    public class HmiChartScaleLegendModel : ScaleLegendModel, ICommonConfigurationPaneControl
    {
        /// <summary>
        /// The name of the XML element for the HmiChartScaleLegend type
        /// </summary>
        public const string HmiChartScaleLegendName = "HmiChartScaleLegend";
        /// <summary>
        /// Gets the XmlName for this element.
        /// </summary>
        public override XName XmlElementName
        {
            // The element is written under the HMI namespace, so the parser factory attribute on
            // Create must use the same name and namespace or saved legends will not load back.
            get { return System.Xml.Linq.XName.Get(HmiChartScaleLegendName, CoreConstants.ConfigurationBasedSoftwareNamespace); }
        }
        /// <summary>
        /// Gets the list of compatible namespace/version URIs this type accepts.
        /// </summary>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
        {
            // Adds the HMI namespace at schema version zero to whatever the base type already
            // accepts, so files written by either can be parsed.
            get { return base.ParsableNamespaceVersionCompatibility.Concat(EnumerableHelper.ToEnumerable(new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero))); }
        }
        /// <summary>
        /// Xml parser factory method for this <see cref="UIComponentModel"/>.
        /// </summary>
        /// <param name="info">IElementCreateInfo.</param>
        /// <returns>A new instance of this <see cref="UIComponentModel"/>.</returns>
        [XmlParserFactoryMethod(HmiChartScaleLegendName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static HmiChartScaleLegendModel Create(IElementCreateInfo info)
        {
            // Construction alone is not enough; Initialize applies the create info, and the model
            // is only usable after it.
            var chartScaleLegend = new HmiChartScaleLegendModel();
            chartScaleLegend.Initialize(info);
            return chartScaleLegend;
        }
        
        /// <inheritdoc />
        public bool HasTextContent => true;
        
    }
}
