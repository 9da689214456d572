/*
 * Decimated graph model saved as the HighSpeedGraph element. Create initializes it and gives its
 * panel control the localized high-speed display name. CreateAxis makes each axis a
 * HighSpeedGraphAxisModel, so the axes take the full-resolution buffer length as their time-range
 * limit.
 */
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using NationalInstruments.PanelCommon.SourceModel;


namespace NationalInstruments.Hmi.Core.Controls.Models
{
    [ExposeAttachedProperties(typeof(HighSpeedGraphModel), "http://www.ni.com/ConfigurationBasedSoftware.Core")]
    public class HighSpeedGraphModel : DecimatedGraphModel
    {
        const string HighSpeedGraphName = "HighSpeedGraph";

        /// <summary>
        /// Protected, so outside code obtains instances through Create.
        /// </summary>
        protected HighSpeedGraphModel() { }

        public override XName XmlElementName
        {
            get
            {
                return XName.Get(HighSpeedGraphName, "http://www.ni.com/ConfigurationBasedSoftware.Core");
            }
        }

        [XmlParserFactoryMethod("HighSpeedGraph", "http://www.ni.com/ConfigurationBasedSoftware.Core")]
        public static HighSpeedGraphModel Create(IElementCreateInfo info)
        {
            HighSpeedGraphModel graph = new HighSpeedGraphModel();
            graph.Initialize(info);
            // The base name is set after Initialize so the create info cannot override it.
            graph.ToPanelControl().BaseName = LocalizedStrings.HighSpeedGraphDisplayName;
            return graph;
        }

        public override CartesianAxisModel CreateAxis(IElementCreateInfo info)
        {
            // Ties the axis type, and so the full-resolution buffer limit, to this graph type.
            return HighSpeedGraphAxisModel.Create(info);
        }
    }
}
