/*
 * Decimated axis model saved as the HighSpeedGraphAxis element. The XML parser creates it through
 * Create, and its maximum time axis range is the full-resolution buffer length setting for the
 * axis's host.
 */
using System.Xml.Linq;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using NationalInstruments.Hmi.Core.ApplicationSettings;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    public class HighSpeedGraphAxisModel : DecimatedGraphAxisModel
    {
        public const string HighSpeedGraphAxisName = "HighSpeedGraphAxis";

        public override XName XmlElementName
        {
            get { return XName.Get(HighSpeedGraphAxisName, "http://www.ni.com/ConfigurationBasedSoftware.Core"); }
        }

        /// <summary>
        /// The parser name and namespace match XmlElementName, so elements written under that name
        /// are parsed back through Create.
        /// </summary>
        [XmlParserFactoryMethod("HighSpeedGraphAxis", "http://www.ni.com/ConfigurationBasedSoftware.Core")]
        public static HighSpeedGraphAxisModel Create(IElementCreateInfo info)
        {
            var highSpeedGraphAxisModel = new HighSpeedGraphAxisModel();
            highSpeedGraphAxisModel.Initialize(info);
            return highSpeedGraphAxisModel;
        }

        public override double MaximumTimeAxisRange
        {
            // Read on every access from the application setting, not cached.
            get { return EngineHistoryApplicationSettings.GetFullResolutionBufferLength(this.Host); }
        }
    }
}
