using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NationalInstruments.Hmi.Core.Screen
{
    /// <summary>
    /// Provides the name of a control including the tree hierarchy the control exists within.
    /// </summary>
    public static class ScreenSurfaceExtensions
    {
        /// <summary>
        /// Gets the base name of the control, falling back to the local name of its XML element.
        /// </summary>
        /// <param name="control">
        /// The control whose base name is requested.
        /// </param>
        /// <returns>The base name of the control.</returns>
        public static string ControlBaseName(this UIModel control)
        {
            // Falls back to the XML element's local name when the control is not a panel control,
            // or when its base name is null or empty.
            IPanelControlModel panelControlModel = control.ToPanelControl();
            if (string.IsNullOrEmpty(panelControlModel?.BaseName))
            {
                return control.XmlElementName.LocalName;
            }
            else
            {
                return panelControlModel.BaseName;
            }
        }

        /// <summary>
        /// Creates the display string for the application model that represents
        /// how deep in the embedding the control is.
        /// </summary>
        /// <param name="control">The control to indent.</param>     
        /// <returns>A string representing the name including the correct indent.</returns>
        public static string IndentedControlName(this UIModel control)
        {
            // The surface itself is never indented, and it always shows the fixed name
            // "ScreenSurface".
            if (control is ScreenSurfaceModel)
            {
                return "ScreenSurface";
            }

            string controlName = string.Empty;
            if (control != null)
            {
                VisualModel visualModel = control as VisualModel;
                StringBuilder newName = new StringBuilder();

                // we need to skip past the ScreenSurfaceModel because unnecessary indentation is not desired
                while (!(visualModel is ScreenSurfaceModel) && visualModel != null)
                {
                    // Four spaces are added for each visual ancestor below the surface. For
                    // example, a control inside a group that sits on the surface gets 8 spaces. A
                    // control with no surface ancestor is indented by its full depth.
                    newName.Append("    ");
                    visualModel = visualModel.VisualParent;
                }

                // Throws when the control is not a panel control, because ToPanelControl then
                // gives no Name.
                newName.Append(control.ToPanelControl().Name);
                controlName = newName.ToString();
            }
            return controlName;
        }

        /// <summary>
        /// Get a list of all the controls in the given control's ownership hierarchy.
        /// </summary>
        /// <param name="model">The control at the top of the hierarchy</param>
        /// <param name="includeOwnedItems">
        /// True to include owned items (ex. labels) in the list. False to exclude them.
        /// </param>
        /// <param name="sortNames">
        /// True to sort the names of siblings in the hierarchy. False to return the ownership
        /// hierarchy in its original order.
        /// </param>
        /// <returns>
        /// An IEnumerable list of controls from the model control's hierarchy.
        /// </returns>
        public static IEnumerable<UIModel> GetHierarchicalControlList(this UIModel model, bool includeOwnedItems, bool sortNames)
        {
            // Walks the tree depth first in pre-order: a parent always comes before its
            // descendants. A label that is left out still has its children visited.
            List<UIModel> controlList = new List<UIModel>();
            if (IsUserVisible(model, includeOwnedItems))
            {
                controlList.Add(model);
            }

            IEnumerable<UIModel> children = model.Components.OfType<UIModel>();

            // When we recurse down the heirarchy pull out children in alphabetical order.
            if (sortNames)
            {
                // Only siblings are sorted, and the full depth-first order is kept. ToList ensures
                // the sort runs once, not on every enumeration.
                children = children.OrderBy(proxy => proxy.ToPanelControl().Name).ToList();
            }

            foreach (UIModel child in children)
            {
                controlList.AddRange(child.GetHierarchicalControlList(includeOwnedItems, sortNames));
            }

            return controlList;
        }

        // A control is user visible if it is not a label or the includeOwnedItems flag is true.
        private static bool IsUserVisible(UIModel model, bool includeOwnedItems)
        {
            // Uses a non-short-circuit OR; both operands are plain bools, so the result is the
            // same as with ||.
            return !(model is LabelModel) | includeOwnedItems;
        }
    }
}
