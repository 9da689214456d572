using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Restricted;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Utility methods for bound channels.
    /// </summary>
    public static class ChannelUtilities
    {
        /// <summary>
        /// Value of unset channel.
        /// </summary>
        public const string UnsetChannel = "\"Unset\"";

        /// <summary>
        /// Returns whether the given channel is "set" (non-null and non-<see cref="UnsetChannel"/>).
        /// </summary>
        /// <param name="channel">The channel string.</param>
        /// <returns>Whether the given channel is "set" (non-null and non-<see cref="UnsetChannel"/>.</returns>
        public static bool IsSet(this string channel)
        {
            // Null, empty and the quoted Unset marker all count as unset; the compare is ordinal,
            // so case must match.
            return !string.IsNullOrEmpty(channel) && !channel.OrdinalEqual(UnsetChannel);
        }

        /// <summary>
        /// Converts the given channel to a label suitable for use by a control.
        /// </summary>
        /// <param name="channel">The channel string.</param>
        /// <returns>The label.</returns>
        public static string ConvertChannelToLabel(this string channel)
        {
            // an escaped "//" is kept as a temporary character while the last "/" segment is taken, then restored as "/"
            var label = channel.Replace("//", "\0").Split('/').Last().Replace('\0', '/');
            // For example "Dev//A/Chan1" gives "Chan1", and "Dev/A//B" gives "A/B".
            return label;
        }

        /// <summary>
        /// Returns the bound channels on the given element, or empty if none are found.
        /// Returns an <see cref="IMultipleChannelBoundModel"/>'s channels or the the <see cref="IChannelBoundModel"/> channel.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>the bound channels on the given element, or empty if none are found.</returns>
        public static IEnumerable<string> GetBoundChannels(this Element element)
        {
            // A multi-channel service wins and its list is returned as is, so unset entries in it
            // are not filtered.
            var multipleBoundChannels = element.QueryService<IMultipleChannelBoundModel>().FirstOrDefault();
            if (multipleBoundChannels != null)
            {
                return multipleBoundChannels.Channels;
            }

            var boundChannels = GetChannelBoundModel(element);
            // The null-conditional lets an element with no channel-bound service fall through to
            // the empty result.
            if (IsSet(boundChannels?.Channel))
            {
                // A single set channel becomes a one-item sequence, so callers handle both cases
                // the same way.
                return new[] { boundChannels.Channel };
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Gets self and all descendants that have the given service.
        /// </summary>
        /// <typeparam name="T">The type of the service.</typeparam>
        /// <param name="element">The element to search from.</param>
        /// <returns>The self and all descendants having the given service.</returns>
        public static IEnumerable<T> GetSelfAndDescendantsWithService<T>(this Element element)
            where T : class
        {
            // The search is breadth first and includes the element itself; only the first service
            // found on each element is kept, and Definition instances are dropped.
            return element.GetSelfAndDescendantsBreadthFirst()
                .Select(e => e.QueryService<T>().FirstOrDefault())
                .Where(c => c != null && !(c is Definition));
        }

        /// <summary>
        /// Gets all descendants that have the given service.
        /// </summary>
        /// <typeparam name="T">The type of the service.</typeparam>
        /// <param name="element">The element to search from.</param>
        /// <returns>All descendants having the given service.</returns>
        public static IEnumerable<T> GetDescendantsWithService<T>(this Element element)
            where T : class
        {
            // Same as the method above, but the starting element is left out.
            return element.GetDescendantsBreadthFirst()
                .Select(e => e.QueryService<T>().FirstOrDefault())
                .Where(c => c != null && !(c is Definition));
        }

        /// <summary>
        /// Gets the immediately connected <see cref="IChannelBoundModel"/> for the given element, or null if not found.
        /// </summary>
        /// <param name="element">The Element to source.</param>
        /// <returns>The <see cref="IChannelBoundModel"/>, or null if not found.</returns>
        public static IChannelBoundModel GetChannelBoundModel(this Element element) => element.QueryService<IChannelBoundModel>().FirstOrDefault();

        /// <summary>
        /// Gets the immediately connected <see cref="IChannelControlModel"/> for the given element, or null if not found.
        /// </summary>
        /// <param name="element">The Element to source.</param>
        /// <returns>The <see cref="IChannelControlModel"/>, or null if not found.</returns>
        public static IChannelControlModel GetChannelControlModel(this Element element) =>
            element.QueryService<IChannelControlModel>().FirstOrDefault();

        /// <summary>
        /// Returns all non-null <see cref="IChannelControlModel"/>s from the sequence of <see cref="Element"/>s.
        /// </summary>
        /// <param name="elements">The Elements to source.</param>
        /// <returns>All non-null <see cref="IChannelControlModel"/>.</returns>
        public static IEnumerable<IChannelControlModel> GetChannelControlModels(this IEnumerable<Element> elements)
        {
            // Elements with no channel control model are skipped rather than giving nulls.
            return elements.Select(c => c.GetChannelControlModel()).Where(c => c != null);
        }

        /// <summary>
        /// Gets the immediately connected <see cref="INumericChannelControlModel"/> for the given element, or null if not found.
        /// </summary>
        /// <param name="element">The Element to source.</param>
        /// <returns>The <see cref="INumericChannelControlModel"/>, or null if not found.</returns>
        public static INumericChannelControlModel GetNumericChannelControlModel(this Element element) =>
            element.QueryService<INumericChannelControlModel>().FirstOrDefault();
    }
}
