using NationalInstruments.CommonModel;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// A message that a system node reports, such as an error of its channel.
    /// </summary>
    public interface ISystemNodeMessage
    {
        object Reporter { get; }

        object Source { get; }

        MessageSeverity Severity { get; }

        string Category { get; }

        string FormattedText { get; }

        int Code { get; set; }

        string CommandIdentifier { get; set; }
    }
}
