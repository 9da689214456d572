/*
 * Decimated axis model saved as the LongHistoryLengthGraphAxis element. The XML parser creates it
 * through Create, and its maximum time axis range is the long-term history length setting for the
 * axis's host.
 */
using System.Xml.Linq;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using NationalInstruments.Hmi.Core.ApplicationSettings;


namespace NationalInstruments.Hmi.Core.Controls.Models
{
    public class LongHistoryLengthGraphAxisModel : DecimatedGraphAxisModel
    {
        public const string LongHistoryLengthGraphAxisName = "LongHistoryLengthGraphAxis";

        public override XName XmlElementName
        {
            get { return XName.Get(LongHistoryLengthGraphAxisName, "http://www.ni.com/ConfigurationBasedSoftware.Core"); }
        }

        /// <summary>
        /// The parser name and namespace match XmlElementName, so elements written under that name
        /// are parsed back through Create.
        /// </summary>
        [XmlParserFactoryMethod("LongHistoryLengthGraphAxis", "http://www.ni.com/ConfigurationBasedSoftware.Core")]
        public static LongHistoryLengthGraphAxisModel Create(IElementCreateInfo info)
        {
            var longHistoryLengthGraphAxisModel = new LongHistoryLengthGraphAxisModel();
            longHistoryLengthGraphAxisModel.Initialize(info);
            return longHistoryLengthGraphAxisModel;
        }


        public override double MaximumTimeAxisRange
        {
            // Read on every access from the host's application setting, not cached.
            get { return EngineHistoryApplicationSettings.GetLongTermHistoryLength(this.Host); }
        }
    }
}
