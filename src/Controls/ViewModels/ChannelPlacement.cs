using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Shell;
using NationalInstruments.SourceModel;
using NationalInstruments.Hmi.Core.SystemReflection;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// Contains shared implementation for checking if ChannelControls are allowed to be placed over a given receiving element.
    /// </summary>
    public static class ChannelPlacement
    {
        /// <summary>
        /// This method checks if the ChannelBoundModel in the List of ReparentingInformation objects is allowed to be placed over a given Element.
        /// </summary>
        /// <param name="infos">List of ReparentingInformation objects that might contain a ChannelBoundModel.</param>
        /// <param name="nodeDirectionality">The directionality of the element's node reference.</param>
        /// <param name="placementTarget">Element model that the ChannelBoundModel wants to be placed (moved or added) over.</param>
        /// <returns>True if placing element/channel is allowed. Otherwise false.</returns>
        public static bool IsValidChannelPlacement(IEnumerable<ReparentingInformation> infos, NodeDirectionality nodeDirectionality, Element placementTarget)
        {
            // Only the first reparenting entry is examined. An empty sequence gives a null
            // firstInfo, which leads to false.
            var firstInfo = infos.FirstOrDefault();
            var firstChannel = firstInfo?.Element.GetBoundChannels().FirstOrDefault();
            // All three conditions are required: a new designer parent, a set channel, and an
            // interactive placement that is not a copy-paste. Anything else falls through to
            // false.
            if (firstInfo?.NewDesignerParent != null && firstChannel.IsSet() && IsPlacingChannel(firstInfo.Element))
            {
                if (!IsArrayScalarMatch(firstInfo.Element, placementTarget))
                {
                    return false;
                }

                if (nodeDirectionality == NodeDirectionality.Write)
                {
                    var systemReflector = firstInfo.Element.Host.ActiveSystemReflector();
                    // Writability is enforced only when a reflector exists and reports a system
                    // configuration. Then at least one bound channel, not all of them, must be
                    // writable.
                    if (systemReflector?.SystemConfigurationExists == true &&
                        !firstInfo.Element.GetBoundChannels().Any(channel => systemReflector.IsWritable(channel)))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        private static bool IsArrayScalarMatch(Element placingElement, Element placementTarget)
        {
            // Both must be array viewers, or neither may be. Array-to-array and scalar-to-scalar
            // pass, while mixed pairs are rejected.
            return (placingElement is ChannelArrayViewerModel) == (placementTarget is ChannelArrayViewerModel);
        }

        /// <summary>
        /// Simple check to determine if placing of an element is not part of copy and paste operation.
        /// </summary>
        /// <param name="element">Element to check if it is being pasted.</param>
        /// <returns>True if the controls is currently being pasted, otherwise false.</returns>
        public static bool IsPlacingChannel(Element element)
        {
            // This is false when there is no interactive transaction owner, when the owner is not
            // a PlacementViewModel, or when it is a copy-paste.
            return element.TransactionManager.InteractiveTransactionOwner is PlacementViewModel viewModel && !viewModel.IsCopyPaste;
        }
    }
}
