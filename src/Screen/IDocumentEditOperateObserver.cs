using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core.Screen
{
    /// <summary>
    /// A document that is told when the screens switch between edit and operate mode.
    /// </summary>
    public interface IDocumentEditOperateObserver
    {
        /// <summary>
        /// Called when the screens have switched to operate mode.
        /// </summary>
        /// <param name="site">The edit site of the document.</param>
        void OnOperateMode(DocumentEditSite site);

        /// <summary>
        /// Called when the screens have switched to edit mode.
        /// </summary>
        /// <param name="site">The edit site of the document.</param>
        void OnEditMode(DocumentEditSite site);
    }
}
