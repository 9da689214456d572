using NationalInstruments.CommonModel;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <inheritdoc cref="ISystemNodeMessage" />
    /// <summary>
    /// Use to wrap <see cref="IMessage" /> objects for the <see cref="ISystemNode" />
    /// </summary>
    /// <remarks>The wrapper accepts the message in its constructor. Values read from the message.
    /// In cases where there is no corresponding <see cref="IMessage" /> property, the value defaults to zero or null.
    /// Also, the <see cref="Code" /> and <see cref="CommandIdentifier" /> can be overwritten.</remarks>
    public class SystemNodeMessageWrapper : ISystemNodeMessage
    {
        /// <summary>
        ///  Constructor for the <see cref="SystemNodeMessageWrapper" /> accepting an <see cref="IMessage" />
        /// </summary>
        public SystemNodeMessageWrapper(IMessage message) :
            base()
        {
            // Every read-only property forwards to the wrapped message, so a null message fails on
            // first read rather than here.
            OriginalMessage = message;
        }

        /// <summary>
        /// This is the original <see cref="IMessage"/> object that this wraps
        /// </summary>
        public IMessage OriginalMessage { get; }

        /// <inheritdoc />
        public object Reporter => OriginalMessage.ReportingElement;

        /// <inheritdoc />
        public object Source => OriginalMessage.OriginatingSource;

        /// <inheritdoc />
        public MessageSeverity Severity => OriginalMessage.Severity;

        /// <inheritdoc />
        public string Category => OriginalMessage.Category;

        /// <inheritdoc />
        public string FormattedText => OriginalMessage.FormattedText;

        /// <inheritdoc />
        public int Code { get; set; }

        /// <inheritdoc />
        public string CommandIdentifier { get; set; }
    }
}
