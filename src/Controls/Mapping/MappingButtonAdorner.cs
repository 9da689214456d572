using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.Design;

namespace NationalInstruments.Hmi.Core.Controls.Mapping
{
    /// <summary>
    /// This adorner allows connecting data source controls to the mapping button
    /// </summary>
    public class MappingButtonAdorner : ControlAdorner, ISoftSelectionAdorner
    {
        private readonly MappingButton _mappingButton;

        /// <inheritdoc />
        public MappingButtonAdorner(PlatformVisual adornedElement, MappingButton mappingButton,
            Placement placement)
            : base(adornedElement, mappingButton, placement)
        {
            _mappingButton = mappingButton;

            // The connection points for the ResizeAdorner connect to the actual visual borders. The mapping
            // terminal should connect to the middle left position of the visual, so this offset is applied.
            var resizeAdorner = AdornerManager.GetAdornerManager(adornedElement)
                .GetElementAdorner<ResizeAdorner>(
                    SelectionToolViewModel.GetSelectionTool(adornedElement), adornedElement);
            // Without a ResizeAdorner, and for placements other than the two below, the base
            // placement is used unchanged.
            if (resizeAdorner != null)
            {
                switch (placement)
                {
                    case Placement.MiddleLeft:
                        // Cancels the resize margin and then shifts right by 7. For example, a
                        // Right margin of 10 and a Top margin of 5 give an offset of (-3, -5).
                        PlacementOffset = new SMPoint(resizeAdorner.ResizeControlMargin.Right * -1.0f +
                                                      7.0f, resizeAdorner.ResizeControlMargin.Top * -1.0f);
                        ForceOffset = true;
                        break;
                    case Placement.MiddleRight:
                        PlacementOffset = new SMPoint(0, 0);
                        break;
                }
            }
        }

        /// <inheritdoc />
        public void UpdateToHardSelection()
        {
           _mappingButton.HardSelected = true;
        }

        /// <inheritdoc />
        public static SMRect ExpandSoftSelectionRectangle(SMRect initialSoftSelectionRectangle,
            Collection<Adorner> adorners)
        {
            // Only the first MappingButtonAdorner counts, and only the width grows. For example, a
            // 100-wide rectangle with a 26-wide button becomes 126.
            var mappingButtonAdorner = adorners.FirstOrDefault(x => x is MappingButtonAdorner);
            if (mappingButtonAdorner != null)
            {
                // Measure the mapping button since we want it to be included in the soft selection rectangle
                // so that it is highlighted.
                mappingButtonAdorner.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                initialSoftSelectionRectangle.Width += (float)mappingButtonAdorner.DesiredSize.Width;
            }

            return initialSoftSelectionRectangle;
        }

        /// <summary>
        /// Opens the mapping control from scripting as if the user had clicked the mapping button.
        /// </summary>
        public void OpenMappingControl()
        {
            var host = AdornedElement.GetHost();
            // Without a host nothing is scheduled and no error is raised.
            if (host == null)
            {
                return;
            }

            // We do not want to use regular async/await here because there may be a race condition where we go back
            // to the script after we click the button, which will indirectly launch the mapping control. With
            // fire-and-forget we can be sure that we don't block on the script before calling TabToNextResult since
            // we have no guarantees on when the mapping control is open and interactable due to creation requirements.
            AsyncHelpers.IgnoreAwait(host.GetSharedExportedValue<ScheduledActivityManager>().RunUIActivityAsync(
                AsyncTaskPriorityToken.WorkerNormal,
                "launch mapping dialog",
                () =>
                {
                    // Execute(null) is enough because ButtonPressed ignores its parameter.
                    _mappingButton.ButtonPressedCommand.Execute(null);
                }));
        }
    }
}
