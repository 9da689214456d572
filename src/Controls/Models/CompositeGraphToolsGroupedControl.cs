/*
 * Wraps a CompositeGraphToolsModelBase in the IGroupedControl contract. Initialize must run first
 * to bind the model. After that, the owner, lock state and offsets all read and write straight
 * through to it. Reparent moves the model from one graph's FollowerControls list to another's. It
 * records both list changes with the graphs' transaction recruiters so that undo can restore them.
 */
using System;

using NationalInstruments.Controls.SourceModel;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    [ExportGroupedControl(typeof(CompositeGraphToolsModelBase))]
    public class CompositeGraphToolsGroupedControl : IGroupedControl
    {
        private CompositeGraphToolsModelBase _hmiToolsModel;

        public IViewElement GroupedControlOwner
        {
            // Returns the model's Leader. The as cast yields null when the Leader is not an
            // IViewElement.
            get { return _hmiToolsModel.Leader as IViewElement; }
        }

        public bool IsLocked
        {
            get { return _hmiToolsModel.IsLocked; }
            set { _hmiToolsModel.IsLocked = value; }
        }

        public float OffsetX
        {
            get { return _hmiToolsModel.OffsetX; }
            set { _hmiToolsModel.OffsetX = value; }
        }

        public float OffsetY
        {
            get { return _hmiToolsModel.OffsetY; }
            set { _hmiToolsModel.OffsetY = value; }
        }

        public void Initialize(IViewElement element)
        {
            _hmiToolsModel = element as CompositeGraphToolsModelBase;
            // A null element or any other type fails here, because every other member dereferences
            // _hmiToolsModel.
            if (_hmiToolsModel == null)
            {
                throw new ArgumentException("LabelGroupedControl must be initialized with a LabelModel.");
            }
        }

        public void Reparent(IViewElement oldOwner, IViewElement newOwner)
        {
            // Does nothing unless both the old and the new owner are GraphBaseModel instances.
            if (oldOwner is GraphBaseModel oldHmiGraph && newOwner is GraphBaseModel newHmiGraph)
            {
                // this GroupedControl can only be hosted in a GraphBaseModel, not necessarily the same graph object
                oldHmiGraph.FollowerControls.Remove(_hmiToolsModel);
                _hmiToolsModel.Graph = newHmiGraph;
                // The follower controls are stored in Graph.FollowerControls, so we need to enlist these changes for undo support
                oldHmiGraph.TransactionRecruiter.EnlistListItem(oldHmiGraph, "FollowerControls", c => ((GraphBaseModel)c).FollowerControls, ListChangeType.Remove, _hmiToolsModel, null, oldHmiGraph.FollowerControls.Count, TransactionHints.Semantic);
                // The Add entry's index is the last position of the new graph's list, taken after
                // Graph has been set.
                newHmiGraph.TransactionRecruiter.EnlistListItem(newHmiGraph, "FollowerControls", c => ((GraphBaseModel)c).FollowerControls, ListChangeType.Add, null, _hmiToolsModel, newHmiGraph.FollowerControls.Count - 1, TransactionHints.Semantic);
            }
        }
    }
}
