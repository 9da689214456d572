using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Handles location changes on controls that reside on a container.
    /// Will move the children of the container as needed.
    /// Amd adjusting container sizing as needed as well.
    /// </summary>
    public class ControlContainerMinimumSizeRule : BatchRule
    {
        /// <summary>
        /// Register for all property changes
        /// </summary> 
        public override ModelBatchRuleExecuteLevels InitializeForTransaction(IRuleInitializeContext context)
        {
            // The following statement evaluates the root element.
            // If the root element is null then the the rule will execute because
            // the root element is undefined.
            // If the root element is not undefined, then the root element
            // must be the panel model class otherwise, the rule will not execute because the rule is meant
            // to run only for the panel model
            return RootEditElementTagHelpers.IsRootElementUnsetOrMatches<PanelCommon.SourceModel.IRootPanel>(context) ?
                ModelBatchRuleExecuteLevels.Intermediate | ModelBatchRuleExecuteLevels.Final :
                ModelBatchRuleExecuteLevels.None;
        }

        /// <summary>
        /// Final rules grow containers to fit moved or resized children; intermediate rules react
        /// to the containers' own bounds changes. Both can run in one pass.
        /// </summary>
        protected override void ExecuteCore(TransactionItemCollection transactions, IRuleExecuteContext context)
        {
            var propertyItems = UIModel.CollapsedPropertyExpressionItems(transactions);

            if (context.ShouldRunFinalRules)
            {
                HandleChildElementSizeAndPositionChanges(propertyItems);
            }

            if (context.ShouldRunIntermediateRules)
            {
                // Items raised by this rule's own child moves are skipped so that shifting
                // children does not feed back into another container resize.
                var remaining = propertyItems.Where(t => t.InitiatingRule != this);

                HandleContainerSizeChanges(remaining, context);
            }
        }

        /// <summary>
        /// Perform position adjustments of the children of changed containers from the transactions
        /// </summary>
        /// <param name="propertyItems"></param>
        private void HandleChildElementSizeAndPositionChanges(IEnumerable<CollapsedPropertyExpressionTransactionItem> propertyItems)
        {
            // Maps each container, or the tab control that owns a tab canvas, to the union of its
            // current bounds and every changed child, so several children in one transaction grow
            // a container only once.
            var containersNeedingChecks = new Dictionary<IViewElementParent, SMRect>();
            foreach (CollapsedPropertyExpressionTransactionItem propertyItem in GetContainersRequiringChanges(propertyItems))
            {
                var model = propertyItem.TargetModel as VisualModel;
                var container = model.Owner as IViewElementParent as CanvasModel;
                // A canvas inside a tab item is owned by the item, and the item by the tab
                // control, so two Owner steps reach the tab control; it is null for ordinary
                // canvases.
                var parentTab = (container.Owner.Owner as LVTabControlModel);

                //If it is a tab, need to union tab with parent tabcontrol
                if(parentTab != null)
                {

                    // The tab canvas bounds are used as the start because the tab control's own
                    // bounds include the tab strip and do not line up with the canvas.
                    SMRect unionRect = container.Bounds;
                    if (containersNeedingChecks.ContainsKey(parentTab))
                        unionRect = containersNeedingChecks[parentTab];

                    SMRect childRect = model.Bounds;
                    // Child bounds are relative to their canvas, so they are shifted into the
                    // container's coordinates before the union.
                    SMRect absoluteChildRect = childRect.OffsetBy(container.Bounds.TopLeft());
                    unionRect.Union(absoluteChildRect);

                    //I've we have a larger bounding rectangle, then save it off
                    if (container.Bounds != unionRect)
                        containersNeedingChecks[parentTab] = unionRect;
                }
                //If it is not a tab, then it is a container and treat it as such
                else
                {
                    SMRect unionRect = container.Bounds;
                    if (containersNeedingChecks.ContainsKey(container))
                        unionRect = containersNeedingChecks[container];

                    SMRect childRect = model.Bounds;
                    SMRect absoluteChildRect = childRect.OffsetBy(container.Bounds.TopLeft());

                    unionRect.Union(absoluteChildRect);

                    //I've we have a larger bounding rectangle, then save it off
                    if (container.Bounds != unionRect)
                        containersNeedingChecks[container] = unionRect;
                }
            }

            // Make sure we check containers, parent container or parent tab control, before their children to avoid double dipping.
            foreach (KeyValuePair<IViewElementParent, SMRect> container in OrderContainersByDepth(containersNeedingChecks))
            {
                var parent = container.Key;
                var parentElement = parent as IViewElement;
                var region =  parentElement.Bounds;
                var tabControl = parent as LVTabControlModel;

                if (tabControl != null)
                {
                    //Use the tab canvas for bounds comparison since the tabcontrol bounds are different from the canvas bounds
                    var tab = tabControl.Tabs.First();
                    // The first tab's canvas stands in for all tabs; the stored union was built
                    // from canvas bounds, so the comparison must use a canvas too.
                    var canvas = tab.Components.OfType<CanvasModel>().First();
                    region = canvas.Bounds;
                }

                if (region == container.Value)
                {
                    continue; // nothing has changed so we can ignore this container
                }


                // A child at negative X makes the union start left of the region, so delX is
                // positive; the container moves left by delX and children move right by delX to
                // stay put on screen. Example: region X 100, union X 90 gives delX 10, container
                // Left minus 10, each child Left plus 10.
                float delX = region.X - container.Value.X;
                float delY = region.Y - container.Value.Y;
                // delW is negative when the union is wider, so subtracting it grows the container.
                float delW = region.Width - container.Value.Width;
                float delH = region.Height - container.Value.Height;

                parentElement.Bounds = new SMRect(parentElement.Left - delX,
                                                  parentElement.Top - delY,
                                                  parentElement.Width - delW,
                                                  parentElement.Height - delH);
                
                // Children only need shifting when the origin moved; pure growth to the right or
                // bottom leaves their relative positions valid. Tab canvases are resized on any change.
                if (delX != 0 || delY != 0 || tabControl != null)
                {
                    //Special treatment for tabs, adjust the size/position of the tabs themselves, 
                    //and the children controls in all the tabs
                    if(tabControl != null)
                    {
                        // Every tab canvas is resized and shifted, not only the tab holding the
                        // changed child, so all tabs keep the same size.
                        var canvases = tabControl.Tabs.Select(tab => tab.Components.OfType<CanvasModel>().First());
                        foreach (var canvas in canvases)
                        {
                            canvas.Width -= delW;
                            canvas.Height -= delH;

                            foreach (var child in canvas.Children)
                                child.Bounds = new SMRect(child.Left + delX,
                                                          child.Top + delY,
                                                          child.Width,
                                                          child.Height);
                        }
                    }
                    else
                    {
                        foreach (var child in container.Key.Children)
                            child.Bounds = new SMRect(child.Left + delX,
                                                      child.Top + delY,
                                                      child.Width,
                                                      child.Height);
                    }
                }
            }
        }

        // Helper function that finds us the list of containers we need to check changes for
        protected virtual IEnumerable<CollapsedPropertyExpressionTransactionItem> GetContainersRequiringChanges(IEnumerable<CollapsedPropertyExpressionTransactionItem> propertyItems)
        {
            return propertyItems.Where(item =>
            {
                string name = item.PropertyName;

                // We only care about changes on things that actually have visual containers (visuals that have owners that are canvases)
                var model = item.TargetModel as VisualModel;
                // Hidden or non-visual children are ignored so they never force a container to
                // grow.
                if (model != null && model.IsVisualChild && model.Visible)
                {
                    // We only care about changes to elements that are have owners that are canvases that reside the the 
                    // TabItems of TabControls
                    var owner = model.Owner as CanvasModel;
                    // Only children of a tab canvas or of the screen surface canvas qualify; &&
                    // binds tighter than ||, so the first pair is tested together.
                    if (owner != null && owner.Owner is LVTabItemModel || model.Owner is ScreenSurfaceCanvasModel)
                    {
                        // Visible is included so that showing a control outside the bounds also
                        // grows its container.
                        return name == "Left" || name == "Top" || name == "Width" || name == "Height" || name == "Visible";
                    }
                }

                return false;
            });
        }


        /// <summary>
        /// Returns containers deepest first, so inner containers grow before their parents and the
        /// parent sees the final inner size without adjusting twice.
        /// </summary>
        private IEnumerable<KeyValuePair<IViewElementParent, SMRect>> OrderContainersByDepth(Dictionary<IViewElementParent, SMRect> containersNeedingChecks)
        {
            IDictionary<IViewElementParent, int> depths = new Dictionary<IViewElementParent, int>(containersNeedingChecks.Count);
            Stack<IViewElementParent> containerStack = new Stack<IViewElementParent>();
            foreach (var container in containersNeedingChecks)
            {
                if (depths.ContainsKey(container.Key))
                {
                    continue;
                }

                int depth = 1;
                
                var currentViewElementParent = container.Key;
                var parentViewElementParent = container.Key;
                // Walks upward from each container through ancestors that also need checks,
                // stacking them; a tab canvas parent is replaced by its tab control so depth
                // matches the dictionary keys.
                do
                {
                    containerStack.Push(currentViewElementParent);                    

                    currentViewElementParent = parentViewElementParent;
                    parentViewElementParent = (currentViewElementParent as IViewElement).GetParent() as IViewElementParent;
                    var parentEditCanvas = parentViewElementParent as CanvasModel;
                    if (parentEditCanvas != null)
                    {                        
                        // If we've found an LVTab canvas then we pretend that the LVTab control is the container we're actually resizing for.
                        parentViewElementParent = parentEditCanvas.GetFirstAncestorOfType<LVTabControlModel>();
                    }
                   
                    // If the parent viewElement is an LVTabCOntrol or canvas wrapped in an LVTabModel, then we need to know its origianl dpeth value
                    if(parentViewElementParent != null)
                    {
                        if (depths.TryGetValue(parentViewElementParent, out int parentDepth))
                        {                            
                            // An ancestor already has a depth, so this chain continues below it
                            // and the loop stops.
                            depth = parentDepth + 1;
                            break;
                        }
                    }
                }
                while (parentViewElementParent != null && containersNeedingChecks.ContainsKey(parentViewElementParent));

                // Pops from the topmost stacked ancestor downward, giving each level one more than
                // the one above.
                while (containerStack.Count > 0)
                {
                    IViewElementParent viewElementParent = containerStack.Pop();
                    depths[viewElementParent] = depth;
                    ++depth;
                }
            }

            return containersNeedingChecks.OrderByDescending(container => depths[container.Key]);
        }

        /// <summary>
        /// Perform changes for the change of the container bounds
        /// </summary>
        /// <param name="propertyItems"></param>
        private void HandleContainerSizeChanges(IEnumerable<CollapsedPropertyExpressionTransactionItem> propertyItems,
                                                IRuleExecuteContext context)
        {
            IEnumerable<BoundsChange<IViewElementParent>> boundsChanges = CollapseContainerBoundsChanges(propertyItems);

            // Only a user resize moves children by the origin change, so dragging the top or left
            // edge keeps children fixed on screen rather than sliding with the container.
            if (context.HasTag(typeof(UserResizeTransactionTag)))
            {
                foreach (BoundsChange<IViewElementParent> boundsChange in boundsChanges)
                {
                    if (boundsChange.IsResize)
                    {
                        float dx = boundsChange.Difference.X;
                        float dy = boundsChange.Difference.Y;

                        if (boundsChange.TargetElement is LVTabControlModel tabControl)
                        {
                            //Reposition all the children in all the tabs
                            var canvases = tabControl.Tabs.Select(tab => tab.Components.First() as CanvasModel);
                            foreach (var canvas in canvases)
                            {
                                foreach (var child in canvas.Children)
                                {
                                    SMRect bounds = child.Bounds;
                                    bounds.X += dx;
                                    bounds.Y += dy;
                                    child.Bounds = bounds;
                                }
                            }
                        }                        
                        else
                        {


                            foreach (IViewElement child in boundsChange.TargetElement.Children)
                            {
                                SMRect bounds = child.Bounds;
                                bounds.X += dx;
                                bounds.Y += dy;
                                child.Bounds = bounds;
                            }
                        }
                    }                    
                }
            }

            foreach (BoundsChange<IViewElementParent> boundsChange in boundsChanges)
            {
                float newWidth = boundsChange.NewBounds.Width;
                float oldWidth = boundsChange.OldBounds.Width;
                float newHeight = boundsChange.NewBounds.Height;
                float oldHeight = boundsChange.OldBounds.Height;
                // Only shrinking can leave children outside, so growth skips the too-small check.
                if (newWidth < oldWidth || newHeight < oldHeight)
                {
                    var canvas = boundsChange.TargetElement as CanvasModel;
                    if (canvas != null)
                    {
                        foreach(var child in canvas.Children)
                        {
                            var visual = child as VisualModel;
                            if (visual.IsVisualChild && visual.Visible)
                                CheckForResizeTooSmall(context, canvas.Bounds, Math.Abs(boundsChange.Difference.Width) > double.Epsilon,
                                                             Math.Abs(boundsChange.Difference.Height) > double.Epsilon, child);
                        }
                    }
                }
            }            
        }
        /// <summary>
        /// Takes the tranactions items and collapses all the changes to the container bounds for each container and returns
        /// Them as bounds change struct so they are easy to consume
        /// </summary>
        /// <param name="transactions"></param>
        /// <returns></returns>
        private IEnumerable<BoundsChange<IViewElementParent>> CollapseContainerBoundsChanges(IEnumerable<CollapsedPropertyExpressionTransactionItem> transactions)
        {
            // Only tab controls and canvases count as containers here; all bound property changes
            // for one container are folded into one BoundsChange.
            var containerChanges = transactions.Where(t =>
                                                      (t.TargetElement is LVTabControlModel || t.TargetElement is CanvasModel) &&
                                                      (t.PropertyName == "Left" || t.PropertyName == "Top" || t.PropertyName == "Height" || t.PropertyName == "Width"));
            var boundsChanges = new Dictionary<IViewElementParent, BoundsChange<IViewElementParent>>();
            foreach (CollapsedPropertyExpressionTransactionItem item in containerChanges)
            {
                var container = item.TargetElement as IViewElementParent;
                BoundsChange<IViewElementParent> boundsChange;
                if (boundsChanges.ContainsKey(container))
                    boundsChange = boundsChanges[container];
                else
                    boundsChange = new BoundsChange<IViewElementParent>(container, container.AsIViewElement().Bounds,
                                                                      container.AsIViewElement().Bounds);

                switch (item.PropertyName)
                {
                    case "Left":
                        SMRect oldLeftBounds = boundsChange.OldBounds;
                        // Each case rebuilds the old bounds from the earliest recorded old value
                        // and takes the new bounds from the current state; a null old value keeps
                        // what was already known.
                        oldLeftBounds.X = (float?)item.OldValue ?? oldLeftBounds.X;
                        boundsChange = new BoundsChange<IViewElementParent>(container, oldLeftBounds,
                                                                          container.AsIViewElement().Bounds);
                        boundsChanges[container] = boundsChange;
                        break;
                    case "Top":
                        SMRect oldTopBounds = boundsChange.OldBounds;
                        oldTopBounds.Y = (float?)item.OldValue ?? oldTopBounds.Y;
                        boundsChange = new BoundsChange<IViewElementParent>(container, oldTopBounds,
                                                                          container.AsIViewElement().Bounds);
                        boundsChanges[container] = boundsChange;
                        break;
                    case "Width":
                        SMRect oldWidthBounds = boundsChange.OldBounds;
                        if (item.OldValue != null)
                            oldWidthBounds = new SMRect(oldWidthBounds.X, oldWidthBounds.Y, (float)item.OldValue,
                                                        oldWidthBounds.Height);
                        boundsChange = new BoundsChange<IViewElementParent>(container, oldWidthBounds,
                                                                          container.AsIViewElement().Bounds);
                        boundsChanges[container] = boundsChange;
                        break;
                    case "Height":
                        SMRect oldWHeightBounds = boundsChange.OldBounds;
                        if (item.OldValue != null)
                            oldWHeightBounds = new SMRect(oldWHeightBounds.X, oldWHeightBounds.Y,
                                                          oldWHeightBounds.Width, (float)item.OldValue);
                        boundsChange = new BoundsChange<IViewElementParent>(container, oldWHeightBounds,
                                                                          container.AsIViewElement().Bounds);
                        boundsChanges[container] = boundsChange;
                        break;
                }
            }

            return boundsChanges.Values;
        }
    }    
}
