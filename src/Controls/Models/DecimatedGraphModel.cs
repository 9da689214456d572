#region Using Directives

using System;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Controls;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using NationalInstruments.Hmi.Core.Services;
#endregion

namespace NationalInstruments.Hmi.Core.Controls.Models
{ 
    /// <summary>
    /// Represents an HMI Definition model for an ND graph control of Graph type DecimatedGraphModel.
    /// Composition file will use "DecimatedGraph".
    /// </summary>
    public class DecimatedGraphModel : StreamingGraphModel
    {
        #region Private Members
        private const string DecimatedGraphName = "DecimatedGraph";
        /// <summary>
        /// Downsampled graphs use this fixed name instead of a localized one.
        /// </summary>
        private const string DecimatedGraphDisplayName = "Chart"; //Chart will be used for all downsample graphs.
        /// <summary>
        /// The property name for the width of the plot area used for downsampling.
        /// </summary>
        public const string PlotAreaWidthName = "PlotAreaWidth";

        /// <summary>
        /// Symbol for the <see cref="PlotAreaWidth"/> property.
        /// </summary>
        public static readonly PropertySymbol PlotAreaWidthSymbol = UIModel.ExposeNonPersistedPropertySymbol<DecimatedGraphModel>(PlotAreaWidthName, 800.0);
        #endregion // Private Members

        #region Protected API
        /// <summary>
        /// Constructor required for building the model from the XML file
        /// </summary>
        protected DecimatedGraphModel()
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// XNameized XML Element name
        /// </summary>
        public override XName XmlElementName
        {
            get { return XName.Get(DecimatedGraphName, CoreConstants.ConfigurationBasedSoftwareNamespace); }
        }

        #endregion // Public Properties

        #region Public API
        /// <summary>
        /// Factory method that creates a DecimatedGraphModel and initializes it using the IElementCreateInfo
        /// </summary>
        /// <param name="info">The IElementCreateInfo used to initialize the model.</param>
        /// <returns>DecimatedGraphModel.</returns>
        [XmlParserFactoryMethod(DecimatedGraphName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public new static DecimatedGraphModel Create(IElementCreateInfo info)
        {
            DecimatedGraphModel decimatedGraphModel = new DecimatedGraphModel();
            decimatedGraphModel.Initialize(info);
            decimatedGraphModel.ToPanelControl().BaseName = DecimatedGraphDisplayName;
            return decimatedGraphModel;
        }
        #endregion

        #region Protected API
        /// <summary>
        /// Internal override that gets called when the model gets initialized
        /// </summary>
        /// <param name="info">The IElementCreateInfo used to initialize the model.</param>
        protected override void Initialize(IElementCreateInfo info)
        {
            base.Initialize(info);
            if (info.ForParse)
            {
                // The width is computed after parsing, because Width and PlotAreaMargin may not be
                // read yet at this point.
                info.FixupRegistrar.RegisterPostParseFixup(this, PostParseFixup);
            }
            else
            {
                UpdatePlotAreaWidth();
            }
        }
        /// <summary>
        /// Creates a cartesian axis for a decimated graph.
        /// </summary>
        /// <param name="info">The initialization info.</param>
        /// <returns>A new cartesian axis.</returns>
        public override CartesianAxisModel CreateAxis(IElementCreateInfo info)
        {
            return DecimatedGraphAxisModel.Create(info);
        }

        #endregion

        #region Private Methods
        private void PostParseFixup(Element element, IElementServices services)
        {
            ((DecimatedGraphModel) element).UpdatePlotAreaWidth();
        }

        /// <summary>
        /// Called when a model's property is transacted; updates the plot area width
        /// </summary>
        /// <param name="item">The TransactionItem that gets raised</param>
        protected override void OnPropertyTransacted(TransactionItem item)
        {
            // The base method is not called here, so transactions of other properties on this
            // model get no handling from the base class.
            if (item.PropertyName == "PlotAreaMargin" || item.PropertyName == WidthSymbol.Name)
            {
                UpdatePlotAreaWidth();
            }
        }

        private void UpdatePlotAreaWidth()
        {
            // Example: a width of 800 with margins of 40 and 20 gives 740. The result can be zero
            // or negative; the data strategy raises it to at least 1.
            PlotAreaWidth = Width - (PlotAreaMargin.Left + PlotAreaMargin.Right);
        }

        #endregion // Private Methods

        #region Properties

        /// <summary>
        /// Hmi graph plot area width property.
        /// Not Round tripped and not available on the UI.
        /// </summary>
        public double PlotAreaWidth
        {
            get { return this.ImmediateValueOrDefault<double>(PlotAreaWidthSymbol); }
            set { this.SetOrReplaceImmediateValue(PlotAreaWidthSymbol, value); }
        }
        #endregion

        /// <summary>
        /// Creates batch rule to check at validation for out of range error.
        /// </summary>
        public virtual void CheckForOutOfRangeError()
        {
            foreach (var axis in this.Components.OfType<DecimatedGraphAxisModel>())
            {
                if (axis.Orientation == SMOrientation.Horizontal)
                {
                    double maxTimeAxisRange;
                    double range;
                    // The range and the limit are read together under one lock so they stay
                    // consistent, and the rule is checked after the lock is released.
                    using (axis.AcquireModelReadLock())
                    {
                        maxTimeAxisRange = axis.MaximumTimeAxisRange;
                        range = (double)axis.Range.GetMaximum();
                    }
                    CheckVisibilityLengthOutOfRangeBatchRule.CheckForOutOfRangeError(this, maxTimeAxisRange, range);
                }
            }
        }

        /// <summary>
        /// Checked whether or not the model is rooted and the history axis has a valid range.
        /// </summary>
        /// <returns>If the model is not rooted or the history axis range has an invalid range. </returns>
        public virtual bool IsHistoryRangeValid()
        {
            // First throws if the graph has no horizontal axis; a horizontal axis of another type
            // gives null and passes.
            var axis = Axes
                .First(a => a.Orientation == SMOrientation.Horizontal)
                as DecimatedGraphAxisModel;

            //The rule should not be enforced if the graph is not rooted or the horizontal axis is not a decimated axis
            if (axis == null || !this.Rooted) return true;

            // The maximum is compared by itself, so a nonzero minimum does not count against the
            // limit.
            return (double)axis.Range.GetMaximum() <= axis.MaximumTimeAxisRange;
        }
    }
}
