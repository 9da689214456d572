using NationalInstruments.Design;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// A view model of a control that is bound to a channel. A channel dropped on the control becomes
    /// its channel, so the view model is a designer parent that takes the dropped element's channel,
    /// and it draws its own soft-selection rectangle around the mapping button.
    /// </summary>
    public interface IChannelControlViewModel : IDesignerParent, IDesignerParentAdornerProvider, ICustomizeSoftSelectionRect
    {
    }
}
