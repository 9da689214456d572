// Stand-in for the editor program: the concrete screen editor that the editor supplies for the plug-in's (a WPF control: it does not load under Mono).
using NationalInstruments.Hmi.Core.Screen;

namespace Host
{
    /// <summary>The editor of a screen document: the plug-in's screen editor with nothing added.</summary>
    public class ScreenEditControl : BaseScreenEditControl
    {
    }
}
