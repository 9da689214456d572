/*
 * A hyperlink control model that adds no behavior of its own beyond how it is saved and loaded.
 * Create builds the model and initializes it from the parse info. The element name and the
 * namespace compatibility list tie saved XML in the HMI namespace to that factory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.DynamicProperties;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// This is the hyperlink control model. It allows for opening internal and external hyperlinks.
    /// </summary>
    public class HmiHyperlinkControlModel : HyperlinkControlModel
    {
        /// <summary>
        /// The factory attribute, XmlElementName and the compatibility entry all share this
        /// namespace constant.
        /// </summary>
        private const string HmiNamespace = "http://www.ni.com/ConfigurationBasedSoftware.Core";
        private const string HmiHyperlinkControlName = "HmiHyperlinkControl";

        /// <summary>
        /// Factory method for parsing a <see cref="HmiHyperlinkControlModel"/>.
        /// </summary>
        [XmlParserFactoryMethod(HmiHyperlinkControlName, HmiNamespace)]
        public static HmiHyperlinkControlModel Create(IElementCreateInfo info)
        {
            // The constructor is protected, so code outside the class hierarchy creates instances
            // through this factory.
            var newElement = new HmiHyperlinkControlModel();
            newElement.Initialize(info);
            return newElement;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        protected HmiHyperlinkControlModel()
        {
        }

        /// <inheritdoc/>
        public override XName XmlElementName => XName.Get(HmiHyperlinkControlName, HmiNamespace);

        /// <inheritdoc/>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility => base.ParsableNamespaceVersionCompatibility
           .Concat(new ParsableNamespaceVersionCompatibility(HmiNamespace, NamespaceSchema.VersionZero)
           .ToEnumerable());
    }
}
