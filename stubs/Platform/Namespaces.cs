// Stand-in for host platform namespaces that the plug-in imports and takes nothing from yet.
namespace NationalInstruments.DataTypes.StringBuilder
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Controls.Numerics.Editors
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.PlatformFramework
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Persistence
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Controls.SourceModel.Forms
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.ComponentModel
{
    internal static class NamespaceMarker
    {
    }
}
