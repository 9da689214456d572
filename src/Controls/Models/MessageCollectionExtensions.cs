using NationalInstruments.CommonModel;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Extensions of messages
    /// </summary>
    public static class MessageCollectionExtensions
    {
        /// <summary>
        /// Clears messages in by category and reporting element.
        /// </summary>
        public static void ClearMessageByCategoryAndReportingElement(this IMessageCollection messages, string category, Element reportingElement)
        {
            // Matches the reporting element by reference, not by equality, so only messages raised
            // by this exact element instance are cleared.
            messages.ClearBy(message => message.Category == category && ReferenceEquals(message.ReportingElement, reportingElement));
        }

        /// <summary>
        /// Clears messages in by a message descriptor and reporting element
        /// </summary>
        public static void ClearMessageByMessageDescriptorAndReportingElement(this IMessageCollection messages, MessageDescriptor descriptor, Element reportingElement)
        {
            // Descriptor uses ==, while the element is matched by reference so that messages from
            // other elements sharing the descriptor stay.
            messages.ClearBy(message => message.Descriptor == descriptor && ReferenceEquals(message.ReportingElement, reportingElement));
        }
    }
}
