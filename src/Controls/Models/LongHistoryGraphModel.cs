/*
 * Decimated graph model saved as the LongHistoryGraph element. Create initializes it and gives its
 * panel control the localized long-history display name. CreateAxis makes each axis a
 * LongHistoryLengthGraphAxisModel, so the axes take the long-term history length as their
 * time-range limit.
 */
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using NationalInstruments.PanelCommon.SourceModel;


namespace NationalInstruments.Hmi.Core.Controls.Models
{
    [ExposeAttachedProperties(typeof(LongHistoryGraphModel), "http://www.ni.com/ConfigurationBasedSoftware.Core")]
    public class LongHistoryGraphModel : DecimatedGraphModel
    {
        const string LongHistoryGraphName = "LongHistoryGraph";

        /// <summary>
        /// Protected, so outside code obtains instances through Create.
        /// </summary>
        protected LongHistoryGraphModel() { }

        public override XName XmlElementName
        {
            get
            {
                return XName.Get(LongHistoryGraphName, "http://www.ni.com/ConfigurationBasedSoftware.Core");
            }
        }

        [XmlParserFactoryMethod("LongHistoryGraph", "http://www.ni.com/ConfigurationBasedSoftware.Core")]
        public static LongHistoryGraphModel Create(IElementCreateInfo info)
        {
            LongHistoryGraphModel graph = new LongHistoryGraphModel();
            graph.Initialize(info);
            // The base name is set after Initialize so the create info cannot override it.
            graph.ToPanelControl().BaseName = LocalizedStrings.LongHistoryGraphDisplayName;
            return graph;
        }

        public override CartesianAxisModel CreateAxis(IElementCreateInfo info)
        {
            // Ties the axis type, and so the long-term history limit, to this graph type.
            return LongHistoryLengthGraphAxisModel.Create(info);
        }
    }
}
