// Stand-in for the host platform's common model types: message severities and descriptors, search and replace.
using System;

namespace NationalInstruments.CommonModel
{
    public enum MessageSeverity
    {
        Information,
        Warning,
        Error,
        Critical
    }

    /// <summary>A model with a name.</summary>
    public interface INameable
    {
        string GetName();

        void SetName(string name);
    }

    public sealed class MessageDescriptor
    {
        public static readonly MessageDescriptor Empty = new MessageDescriptor();
    }

    /// <summary>A text of a model that search and replace cover.</summary>
    public class SearchableProperty
    {
        public SearchableProperty(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    public class ReplaceInfo
    {
        public string OldText { get; }

        public string NewText { get; }
    }

    public static class SearchableHelper
    {
        public static string ReplaceTextInField(string field, string oldText, string newText) =>
            string.IsNullOrEmpty(oldText) ? field : field.Replace(oldText, newText);
    }

    /// <summary>An exception whose message is meant for the user.</summary>
    public class CodedException : Exception
    {
        public string ResolvedErrorMessage => Message;
    }
}
