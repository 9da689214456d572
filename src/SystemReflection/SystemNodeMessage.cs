/*
 * Holds one system node message as plain mutable data, filling every property from the constructor
 * arguments, with the source left null when the caller omits it.
 */
using NationalInstruments.CommonModel;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <inheritdoc />
    public class SystemNodeMessage : ISystemNodeMessage
    {
        /// <summary>
        /// Constructor with all required information
        /// </summary>
        public SystemNodeMessage(object reporter, MessageSeverity severity, string category, string formattedText, int code, string commandIdentifier, object source = null)
        {
            // Arguments are stored as given, with no null or range checks, and every property
            // keeps a public setter, so callers can still change any value after construction.
            Reporter = reporter;
            Severity = severity;
            Category = category;
            FormattedText = formattedText;
            Code = code;
            CommandIdentifier = commandIdentifier;
            // Null unless a source was passed in.
            Source = source;
        }

        /// <inheritdoc />
        public object Reporter { get; set; }

        /// <inheritdoc />
        public object Source { get; set; }

        /// <inheritdoc />
        public MessageSeverity Severity { get; set; }

        /// <inheritdoc />
        public string Category { get; set; }

        /// <inheritdoc />
        public string FormattedText { get; set; }

        /// <inheritdoc />
        public int Code { get; set; }

        /// <inheritdoc />
        public string CommandIdentifier { get; set; }
    }
}
