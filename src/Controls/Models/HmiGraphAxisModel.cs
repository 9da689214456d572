#region Using Directives

using NationalInstruments.Controls;
using NationalInstruments.Controls.Converters;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using System.Xml.Linq;
using NationalInstruments.DynamicProperties;

#endregion

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Describes a generic graph axis
    /// </summary>
    public class HmiGraphAxisModel : CartesianAxisModel
    {
        #region Formatters        
        /// <summary>
        /// Gets the horizontal time format for axes.
        /// </summary>
        public static readonly SMValueFormatter HorizontalTimeFormat = new SMTimeValueFormatter(
            LocalizedStrings.HorizontalTimeFormat,
            3,
            true);

        /// <summary>
        /// Gets the horizontal time with date format for axes.
        /// </summary>
        public static readonly SMValueFormatter HorizontalTimeFormatWithDate = new SMTimeValueFormatter(
            LocalizedStrings.HorizontalTimeFormatWithDate,
            3,
            true);

        /// <summary>
        /// Gets the vertical time format for axes.
        /// </summary>
        public static readonly SMValueFormatter VerticalTimeFormat = new SMValueFormatter(
            ValueFormatterConverter.LVRelativeSecondsFormatterPrefix,
            "G6");
        #endregion // Formatters

        #region Public members
        /// <summary>
        /// HmiGraphAxis Xml Element Name
        /// </summary>
        public const string HmiGraphAxisName = "HmiGraphAxis";

        /// <summary>
        /// The property name for <see cref="UserChangedRange"/>.
        /// </summary>
        public const string UserChangedRangeName = "UserChangedRange";

        /// <summary>
        /// Symbol for UserChangedRange property.
        /// </summary>
        public static readonly PropertySymbol UserChangedRangeSymbol = UIModel.ExposePropertySymbol<HmiGraphAxisModel>(UserChangedRangeName, false);

        #endregion // Public members

        #region Public Properties

        /// <summary>
        /// Returns the XML Element name
        /// </summary>
        public override XName XmlElementName
        {
            get { return XName.Get(HmiGraphAxisName, CoreConstants.ConfigurationBasedSoftwareNamespace); }
        }
        #endregion // Public Properties

        #region Public API

        /// <summary>
        /// Factory method that creates a <see cref="HmiGraphAxisModel"/> and initializes it using IElementInitializeInfo
        /// </summary>
        /// <param name="info">IElementCreateInfo that will be used to initialize the model</param>
        /// <returns>HmiGraphAxisModel</returns>
        [XmlParserFactoryMethod(HmiGraphAxisName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public new static HmiGraphAxisModel Create(IElementCreateInfo info)
        {
            var axisModel = new HmiGraphAxisModel();
            axisModel.Initialize(info);
            return axisModel;
        }

        /// <summary>
        /// Gets or sets whether a user changed the range 
        /// </summary>
        public bool UserChangedRange
        {
            get { return this.ImmediateValueOrDefault<bool>(UserChangedRangeSymbol); }
            set { this.SetOrReplaceImmediateValue(UserChangedRangeSymbol, value); }
        }

        /// <summary>
        /// Raise property changed events
        /// </summary>
        /// <param name="item"><see cref="TransactionItem"/> for this property value that was updated</param>
        protected override void OnPropertyTransacted(TransactionItem item)
        {
            base.OnPropertyTransacted(item);
            // Range changes made by automatic updates carry this tag and are not treated as user
            // edits.
            if (item.PropertyName == "Range" && !item.ParentTransaction.HasTag("AutoUpdateGraphTag"))
            {
                // This cast assumes the axis is owned by an HmiGraphModel.
                var graph = (HmiGraphModel)Owner;
                // Range changes while the graph is holding data are not counted as user changes.
                if (!graph.HoldingData)
                    UserChangedRange = true;
            }
        }
        #endregion // Public API

        #region Initialization API
        /// <summary>
        /// Initializes the model
        /// </summary>
        /// <param name="info">IElementCreateInfo that will be used to initialize the model</param>
        protected override void Initialize(IElementCreateInfo info)
        {
            // When parsing, the base initialization is skipped and only the limits are checked,
            // because the parsed values supply the state.
            if (info.ForParse)
            {
                // Limits are checked only when the owner is already known to be a cartesian graph.
                if (Owner is CartesianGraphModel)
                {
                    EnsureLimits(info);
                }
                // Major divisions and their label presenter are set up only after parsing is
                // complete, once Orientation has been read from the file.
                info.FixupRegistrar.RegisterParseCompleteFixup(this, ParseCompleteFixup);
            }
            else
            {
                base.Initialize(info);
            }
        }

        private void ParseCompleteFixup(Element element, IElementServices elementServices)
        {
            EnsureMajorDivisions(null);
            SetMajorDivisionsLabelPresenter();
        }

        /// <summary>
        /// Set the valueformatter to the MajorDivisions when the MajorDivisions object is created.                
        /// </summary>
        protected override void SetMajorDivisionsLabelPresenter()
        {
            // Horizontal axes show time of day; all other axes show relative seconds.
            MajorDivisions.LabelPresenter = Orientation == SMOrientation.Horizontal ? HorizontalTimeFormat : VerticalTimeFormat;
        }

        /// <summary>
        /// Initializes the axis default visual properties.
        /// Used to initialize the XAxes or YAxes distinctly
        /// </summary>
        protected internal virtual void InitializeDefaults()
        {
            if (MajorDivisions == null)
            {
                EnsureMajorDivisions(null);
            }

            SetMajorDivisionsLabelPresenter();
            // Horizontal axes scroll with incoming data, while other axes only grow to fit the
            // values.
            Adjuster = Orientation == SMOrientation.Horizontal ? RangeAdjuster.ContinuousChart : RangeAdjuster.GrowLoosely;            
        }
        #endregion Initialization API
    }

}
