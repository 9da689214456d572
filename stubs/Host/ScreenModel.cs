// Stand-in for the editor program: the concrete screen model that the editor supplies for the plug-in's abstract one.
using NationalInstruments.Hmi.Core;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.SourceModel;

namespace Host
{
    /// <summary>The screen document's model: the plug-in's screen with nothing added.</summary>
    public class ScreenModel : BaseScreenModel
    {
        private const string ElementName = "Screen";

        [XmlParserFactoryMethod(ElementName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static ScreenModel Create(IElementCreateInfo info)
        {
            var screen = new ScreenModel();
            screen.Initialize(info);
            return screen;
        }
    }
}
