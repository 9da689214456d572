namespace NationalInstruments.Hmi.Core.Controls
{
    using System;
    using System.Linq;
    using NationalInstruments.Core.IO;

    /// <summary>
    /// Provides utilities for working with exported actions.
    /// </summary>
    public static class ActionUtilities
    {
        /// <summary>
        /// Gets only the filename portion of the specified action.
        /// </summary>
        /// <param name="action">The action to convert</param>
        /// <returns>The filename of the action</returns>
        public static string ConvertActionToLabel(string action)
        {
            // A path containing invalid characters would make GetFileName throw, so such an action
            // is kept whole and only split on forward slashes below.
            var fileName = action.IndexOfAny(LongPath.GetInvalidPathChars()) == -1 ? LongPath.GetFileName(action) : action;
            // Split on '/' also strips any forward-slash prefix GetFileName leaves. For
            // "folder/sub/run.vi" the label is "run.vi"; a string with no slash is returned
            // unchanged.
            return fileName.Split('/').Last();
        }
    }
}
