using System.Xml.Linq;
using NationalInstruments.ConfigurationUI.Resources;
using NationalInstruments.Core;
using NationalInstruments.Persistence;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// This model functions as the toolbar for an XY graph
    /// </summary>
    public class CompositeXYGraphToolsModel : CompositeGraphToolsModelBase
    {
        private const string GraphToolsName = "CompositeXYGraphTools";

        /// <summary>
        /// X Mapping button Model
        /// </summary>
        public ComposableBooleanButtonModel XMappingButtonModel { get; protected set; }

        /// <summary>
        /// Y Mapping button Model
        /// </summary>
        public ComposableBooleanButtonModel YMappingButtonModel { get; protected set; }

        /// <inheritdoc/>
        public override XName XmlElementName
        {
            get
            {
                return XName.Get(GraphToolsName, CoreConstants.ConfigurationBasedSoftwareNamespace);
            }
        }

        /// <summary>
        /// Deserialization factory method.  An IElementCreateInfo is passed containing the settings to use to create the 
        /// new element
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [XmlParserFactoryMethod(CompositeXYGraphToolsModel.GraphToolsName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static CompositeXYGraphToolsModel Create(IElementCreateInfo info)
        {
            CompositeXYGraphToolsModel model = new CompositeXYGraphToolsModel();
            model.Initialize(info);

            return model;
        }

        /// <inheritdoc/>
        protected override void SetupMappingButton(IComposableControlModel composableControlModel)
        {
            // The XY toolbar has separate X and Y mapping parts. Both use the same tooltip, and
            // both are enabled only in edit mode.
            switch (composableControlModel.PartName)
            {
                case "PART_XMappingButton":
                    XMappingButtonModel = (ComposableBooleanButtonModel)composableControlModel;
                    InitializeButton(XMappingButtonModel, LocalizedStrings.MapButton, MappingButtonEnabled);
                    return;
                // If a part is missing from the file, its property stays null.
                case "PART_YMappingButton":
                    YMappingButtonModel = (ComposableBooleanButtonModel)composableControlModel;
                    InitializeButton(YMappingButtonModel, LocalizedStrings.MapButton, MappingButtonEnabled);
                    return;

            }
        }
    }
}
