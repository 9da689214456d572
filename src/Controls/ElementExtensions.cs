using System;
using System.Linq;
using NationalInstruments.SourceModel;
using NationalInstruments.CommonModel;
using NationalInstruments.Core;


namespace NationalInstruments.Hmi.Core.Controls
{
    /// <summary>
    /// Extension methods for life cycle of Controls element
    /// </summary>
    public static class ElementExtensions
    {
        /// <summary>
        /// Covert error to message.
        /// </summary>
        /// <param name="error">The error to convert.</param>
        /// <returns>Formatted error message.</returns>
        public static string CovertErrorToMessage(Exception error)
        {
            var aggregateException = error as AggregateException;
            if (aggregateException != null)
            {
                // Flatten unwraps nested aggregates, so a single wrapped failure reports its own
                // text and not the aggregate's generic message. With several inner errors the
                // aggregate's message is kept.
                aggregateException = aggregateException.Flatten();
                if (aggregateException.InnerExceptions.Count == 1)
                {
                    error = aggregateException.InnerExceptions[0];
                }
            }

            string errorMessage = error.Message;

            // A CodedException supplies its resolved text in place of Message.
            if (error is CodedException)
            {
                errorMessage = ((CodedException)error).ResolvedErrorMessage;
            }

            return errorMessage;
        }

        /// <summary>
        /// Promote error on an element.
        /// </summary>
        /// <param name="element">Element to report the message on.</param>
        /// <param name="category">Message category</param>
        /// <param name="originatingSource">Originating source</param>
        /// <param name="descriptor">Descriptor</param>
        /// <param name="error">Error associated with a specific message.</param>
        /// <returns>The promoted error message.</returns>
        public static Message ReportError(this Element element, string category, Element originatingSource,
            MessageDescriptor descriptor, Exception error)
        {
            // An element without an owner gets no message and null is returned. Callers must
            // handle a null result.
            if (element.Owner != null)
            {
                var message = CovertErrorToMessage(error);
                return element.ReportError(category, originatingSource, descriptor, message);
            }
            return null;
        }

        /// <summary>
        /// Promote warning on an element.
        /// </summary>
        /// <param name="element">Element to report the message on.</param>
        /// <param name="category">Message category</param>
        /// <param name="originatingSource">Originating source</param>
        /// <param name="descriptor">Descriptor</param>
        /// <param name="error">Error associated with a specific message.</param>
        /// <returns>The promoted warning message.</returns>
        public static Message ReportWarning(this Element element, string category, Element originatingSource,
            MessageDescriptor descriptor, Exception error)
        {
            // Same ownership rule as ReportError: an unowned element yields null.
            if (element.Owner != null)
            {
                var message = CovertErrorToMessage(error);
                return element.ReportWarning(category, originatingSource, descriptor, message);
            }
            return null;
        }

        /// <summary>
        /// Indicates if this element has one or more error messages.
        /// </summary>
        /// <param name="element">The element to check.</param>
        /// <returns>Whether the element has one or more error messages.</returns>
        public static bool HasError(this Element element)
        {
            // Only Error severity counts; warnings do not make this true.
            return element.GetMessages().Any(e => e.Severity == MessageSeverity.Error);
        }
    }
}
