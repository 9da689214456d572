// Stand-in for host platform namespaces that the plug-in imports and takes nothing from yet.
namespace NationalInstruments.DataTypes.StringBuilder
{
    /// <summary>
    /// C# only knows a namespace through some type declared in it, so this empty internal class,
    /// like each marker below, only lets a using directive for the namespace compile; it offers
    /// none of the host's types, and because it is internal, nothing outside this assembly sees it.
    /// </summary>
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

namespace NationalInstruments.Controls.Numerics.Design
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.PointByPoint.Graphs.Design
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.SourceModel.SourcePersistence
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Variable.UI.Binding
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Variable.UI.Editing
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Variable.UI.Dialogs
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Controls.Rdt
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.PlatformFramework.Communication
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Communication.ApplicationFramework
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Controls.Commands
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Utility
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Linking
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Differencing
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.SCT
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Controls.Industry.Design
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Controls.Industry.SourceModel
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Connectivity
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.UI
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Controls.Internal
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Core.InternalOptions
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Desktop.Services
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.PanelCommon.Commands
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Device
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Technical.NIUserModes
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.DataEngine.Exceptions
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.DataEngine.ChannelManagement
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.DataEngine.Plugins
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.DataEngine.Utilities
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Controls.Graphs.Designer
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.ConfigurationUI.OperateTool
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Design.Commands
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Controls.Numerics.Designer
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.CBSCommon.Modeling
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.ConfigurationModel.Services.Design
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Commands
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Design.ConfigurationPaneContent
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.Design.Resizing
{
    internal static class NamespaceMarker
    {
    }
}

namespace NationalInstruments.VI.SourceModel
{
    internal static class NamespaceMarker
    {
    }
}
