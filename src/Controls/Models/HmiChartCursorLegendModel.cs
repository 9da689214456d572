/*
 * Adds a cursor legend model that persists under its own XML element name and namespace. The
 * parser finds it through a factory method registered for that same name and namespace. The model
 * also adds version-zero parse compatibility for that namespace, and it reports that it has text
 * content.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.PropertyGridModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Defines the source model of the cursor legend of an hmi chart.
    /// </summary>
    public class HmiChartCursorLegendModel :
        CursorLegendModel,  ICommonConfigurationPaneControl
    {
        /// <summary>
        /// Name used to describe this element in the XML.
        /// </summary>
        public const string HmiChartCursorLegendName = "HmiChartCursorLegend";

        /// <inheritdoc />
        public override XName XmlElementName
        {
            // The constant name and this namespace must match the attribute on Create, or saved
            // elements will not reach that factory.
            get { return XName.Get(HmiChartCursorLegendName, CoreConstants.ConfigurationBasedSoftwareNamespace); }
        }

        /// <inheritdoc />
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
        {
            get
            {
                // The new entry is appended to the base entries rather than replacing them, so
                // namespaces the base class accepts still parse.
                return base.ParsableNamespaceVersionCompatibility.Concat(
                    new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace,
                        NamespaceSchema.VersionZero).ToEnumerable());
            }
        }

        [XmlParserFactoryMethod(HmiChartCursorLegendModel.HmiChartCursorLegendName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        #pragma warning disable 109
        new public static HmiChartCursorLegendModel Create(IElementCreateInfo info )
        {
            HmiChartCursorLegendModel ret = new HmiChartCursorLegendModel();
            // The instance is initialized from the create info before it is returned to the
            // parser.
            ret.Initialize(info );
            return ret;
        }

        /// <inheritdoc />
        public bool HasTextContent => true;
    }
}
