using System.Collections.Generic;
using NationalInstruments.Core;

namespace NationalInstruments.Hmi.Core.Screen
{
    /// <summary>
    /// A view model that adds its own commands to the context menu of the screen editor, and removes
    /// commands that the editor put there.
    /// </summary>
    public interface IControlContextMenuHelper
    {
        /// <summary>
        /// Creates the commands the element adds to its context menu.
        /// </summary>
        /// <returns>The commands to add.</returns>
        IEnumerable<ShellCommandInstance> CreateContextMenuCommands();

        /// <summary>
        /// Gets the unique ids of the commands to remove from the context menu.
        /// </summary>
        /// <returns>The unique ids of the commands to remove.</returns>
        IEnumerable<string> FilterContextMenuCommands();
    }
}
