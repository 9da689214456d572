namespace NationalInstruments.Hmi.Core.Controls
{
    using NationalInstruments.Design;
    using NationalInstruments.SourceModel;

    /// <summary>
    /// Factory creator for create view models.
    /// </summary>
    /// <exclude />
    /// <retentionpolicy target="package" overwrite="false" />
    public interface ICreateChildViewModels
    {
        /// <summary>
        /// Finds or create child view model for element.
        /// </summary>
        IElementViewModel FindOrCreateChildViewModelForElement(Element modelElement);
    }
}
