#region Using Directives

using NationalInstruments.Controls;
using NationalInstruments.Controls.Primitives;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using System;
using System.Xml.Linq;

#endregion

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Describes an axis for a decimated graph
    /// </summary>
    public class DecimatedGraphAxisModel : HmiGraphAxisModel
    {
        #region Private Data Members

        /// <summary>
        /// The xml element name for persistence
        /// </summary>
        public const string DecimatedGraphAxisName = "DecimatedGraphAxis";

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the XML element name for persistence
        /// </summary>
        public override XName XmlElementName
        {
            get { return XName.Get(DecimatedGraphAxisName, CoreConstants.ConfigurationBasedSoftwareNamespace); }
        }

        #endregion

        #region Public API

        /// <summary>
        /// Factory method that creates a DecimatedGraphAxisModel and initializes it using IElementInitializeInfo
        /// </summary>
        /// <param name="info">IElementCreateInfo that will be used to initialize the model</param>
        /// <returns>DecimatedGraphAxisModel</returns>
        [XmlParserFactoryMethod(DecimatedGraphAxisName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public new static DecimatedGraphAxisModel Create(IElementCreateInfo info)
        {
            var decimatedGraphAxisModel = new DecimatedGraphAxisModel();
            decimatedGraphAxisModel.Initialize(info);
            return decimatedGraphAxisModel;
        }
        #endregion // Public API

        #region Initialization API
        /// <summary>
        /// Initializes the model
        /// </summary>
        /// <param name="info">IElementCreateInfo that will be used to initialize the model</param>
        protected override void Initialize(IElementCreateInfo info)
        {
            base.Initialize(info);
            // The clamp applies only when loading a file, not on other parse reasons such as paste
            // or merge.
            if (info.ForParse && info.ParseReason == ParseReason.LoadFile)
            {
                info.FixupRegistrar.RegisterPostParseFixup(this, PostMergeParseFixup);
            }
        }
        #endregion Initialization API

        #region Private Methods

        /// <summary>
        /// Post Parse Fixup to make sure the range through the from xml is smaller
        /// than MaximumTimeAxisRange.
        /// </summary>
        /// <param name="element">element model</param>
        /// <param name="services">services</param>
        void PostMergeParseFixup(Element element, IElementServices services)
        {
            DecimatedGraphAxisModel decimatedAxis = (DecimatedGraphAxisModel)element;
            // Example: a saved maximum of 25 becomes 10, while a saved maximum of 4 stays 4.
            var newMaximum = Math.Min((double)decimatedAxis.Range.GetMaximum(), MaximumTimeAxisRange);
            // The minimum is always reset to 0, so any saved lower bound is dropped on load.
            decimatedAxis.Range = new Range<Double>(0, newMaximum);
        }

        #endregion // Private Methods

        #region Public Properties

        /// <summary>
        /// Gets the maximum time axis range
        /// </summary>
        public virtual double MaximumTimeAxisRange
        {
            // Subclasses can override this limit; the load fixup and the range checks on the graph
            // both read it.
            get { return 10; }
        }

        #endregion // Public Properties    
    }
}
