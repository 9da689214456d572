using System.Xml.Linq;
using NationalInstruments.ConfigurationUI.Resources;
using NationalInstruments.Core;
using NationalInstruments.Persistence;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// This model functions as the toolbar for a graph
    /// </summary>
    public class CompositeGraphToolsModel : CompositeGraphToolsModelBase
    {
        private const string GraphToolsName = "CompositeGraphTools";

        /// <summary>
        /// Mapping button Model
        /// </summary>
        public ComposableBooleanButtonModel MappingButtonModel { get; protected set; }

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
        [XmlParserFactoryMethod(CompositeGraphToolsModel.GraphToolsName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static CompositeGraphToolsModel Create(IElementCreateInfo info)
        {
            CompositeGraphToolsModel model = new CompositeGraphToolsModel();
            model.Initialize(info);

            return model;
        }

        /// <inheritdoc/>
        protected override void SetupMappingButton(IComposableControlModel composableControlModel)
        {
            // Only the single mapping part is recognised; any other unknown part name is left as
            // it is.
            switch (composableControlModel.PartName)
            {
                case "PART_MappingButton":
                    MappingButtonModel = (ComposableBooleanButtonModel)composableControlModel;
                    // The enabled state follows edit mode, unlike the other buttons, which wait
                    // for ResetButtons.
                    InitializeButton(MappingButtonModel, LocalizedStrings.MapButton, MappingButtonEnabled);
                    return;
            }
        }
    }
}
