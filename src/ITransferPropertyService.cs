using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core
{
    /// <summary>
    /// Carries properties over when a control is replaced by another.
    /// </summary>
    public interface ITransferPropertyService
    {
        void TransferProperties(UIModel toReplace, UIModel replacement);
    }
}
