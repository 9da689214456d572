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

namespace NationalInstruments.Controls.Primitives
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.MocCommon.Services
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Common
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Controls.Design
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Core.Diagnostics
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.PropertyGridModel
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.SourceModel.Extensions
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Validation.SourceModel
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Services
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.MocCommon.MS.DataflowEngineAccess
{
    internal static class NamespaceMarker
    {
    }
}
