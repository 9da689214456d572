using NationalInstruments.Controls.SourceModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Controls;
using NationalInstruments.Core;
using NationalInstruments.DynamicProperties;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Represents an axis in a HMI chart view
    /// </summary>
    public class HmiChartAxisModel : HmiGraphAxisModel
    {
        /// <summary>
        /// The name of the axis element in the xml tag
        /// </summary>
        public new const string HmiChartAxisName = "HmiChartAxis";
        /// <summary>
        /// The XName used for serializing this model
        /// </summary>
        public override System.Xml.Linq.XName XmlElementName => System.Xml.Linq.XName.Get(HmiChartAxisName, CoreConstants.ConfigurationBasedSoftwareNamespace);

        /// <summary>
        /// The namespace this model falls under in the panel xml
        /// </summary>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
        {
            // Keeps every namespace the base graph axis accepts and appends the HMI one, so older
            // axis elements still load as chart axes.
            get
            {
                return base.ParsableNamespaceVersionCompatibility.Concat(
                    EnumerableHelper.ToEnumerable(
                        new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero)));
            }
        }

        /// <summary>
        /// Xml parser factory method for this <see cref="UIComponentModel"/>.
        /// </summary>
        /// <param name="info">IElementCreateInfo.</param>
        /// <returns>A new instance of this <see cref="UIComponentModel"/>.</returns>
        [XmlParserFactoryMethod(HmiChartAxisName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public new static HmiChartAxisModel Create(IElementCreateInfo info)
        {
            // The factory attribute and XmlElementName must share HmiChartAxisName, or a saved
            // chart axis comes back as a different type.
            var hmiChartAxis = new HmiChartAxisModel();
            hmiChartAxis.Initialize(info);
            return hmiChartAxis;
        }

        /// <inheritdoc />
        protected internal override void InitializeDefaults()
        {
            // Base defaults run first so Orientation is already set before it is tested below.
            base.InitializeDefaults();
            if (Orientation == SMOrientation.Horizontal)
            {
                // Only the horizontal axis scrolls continuously as new chart data arrives;
                // vertical axes keep the adjuster the base chose.
                Adjuster = RangeAdjuster.ContinuousChart;
            }
        }
    }
}
