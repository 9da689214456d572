// Stand-in for the host platform's common model types.
namespace NationalInstruments.CommonModel
{
    public enum MessageSeverity
    {
        Information,
        Warning,
        Error
    }
}
