using System.Windows;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// Defines custom data template, header template, and item container generator that are used with filtered tree view control
    /// </summary>
    public partial class AliasBrowserChannelResourceDictionary : ResourceDictionary
    {
    }
}
