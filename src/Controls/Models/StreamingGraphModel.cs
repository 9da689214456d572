using System.Xml.Linq;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>Represents a StreamingGraph on screen. This model is not intended to be directly instantiated or subclassed. It must be resubtyped.</summary>
    public class StreamingGraphModel : HmiGraphModel
    {
        /// <summary>
        /// This single name is shared by the XML element name and the parser factory, so both must
        /// stay the same.
        /// </summary>
        private const string StreamingGraphName = "StreamingGraph";
        /// <summary>Initializes a new instance of the <see cref="StreamingGraphModel"/> class.</summary>
        protected StreamingGraphModel()
        {
        }

        #region SourceModel

        /// <summary>Gets the XML element name.</summary>
        public override XName XmlElementName => XName.Get(StreamingGraphName, "http://www.ni.com/ConfigurationBasedSoftware.Core");
        #endregion
        #region Helper Properties

        /// <summary>Used to indicate that the x scale min and max are required to be reset on axes.</summary>
        public bool ResettingGraph { get; set; }
        #endregion

        /// <summary>Creates a new instance of the <see cref="StreamingGraphModel"/> class.</summary>
        [XmlParserFactoryMethod(StreamingGraphName, "http://www.ni.com/ConfigurationBasedSoftware.Core")]
        public static StreamingGraphModel Create(IElementCreateInfo info)
        {
            // Create is the factory for this XML element; it reaches the protected constructor,
            // which outside code cannot call.
            var newTypedElement = new StreamingGraphModel();
            newTypedElement.Initialize(info);
            return newTypedElement;
        }
    }
}
