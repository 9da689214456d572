using NationalInstruments.Controls;
using NationalInstruments.Controls.Converters;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using System.Linq;
using System.Xml.Linq;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Model object for the FFT Graph X/Y Axes
    /// 
    /// This Model object is created instead of the generic HmiGraphAxisModel to fix up persisted frequency models
    /// that have LabelPresenter set to LabelPresenter_Name_0. That value is not correct for a frequency axis and thus should be upgraded to LabelPresenter_Generic_0
    /// </summary>
    public class FFTGraphAxisModel : HmiGraphAxisModel
    {
        /// <summary>
        /// Name of the publicly visible type
        /// This value is required in order to take advantage of cloning (if the model)
        /// </summary>
        public const string FFTGraphAxisName = "FFTGraphAxis";

        /// <summary>
        /// Tag to indicate the axis is being updated programmatically
        /// </summary>
        public const string ProgrammaticAxisUpdateTag = "ProgrammaticAxisUpdateTag";

        /// <summary>
        /// Axis format
        /// </summary>
        public static readonly SMValueFormatter AxisFormat = new SMValueFormatter(ValueFormatterConverter.LVFormatterPrefix, ValueFormatterConverter.DefaultLVFormatterSuffix);

        /// <summary>
        /// XName for a FFTGraphAxisModel
        /// </summary>
        public override System.Xml.Linq.XName XmlElementName
        {
            get
            {
                // Must match the namespace and name in the factory attribute below, or saved axes
                // will not load back as this type.
                return XName.Get(FFTGraphAxisName, "http://www.ni.com/ConfigurationBasedSoftware.Core");
            }
        }

        /// <summary>
        /// Used for serialization
        /// </summary>
        /// <param name="info">The IElementCreateInfo for the element being initialized.</param>
        /// <returns>A new FFTGraphAxisModel object</returns>
        [XmlParserFactoryMethodAttribute(FFTGraphAxisName, "http://www.ni.com/ConfigurationBasedSoftware.Core")]
        public static FFTGraphAxisModel Create(IElementCreateInfo info)
        {
            FFTGraphAxisModel model = new FFTGraphAxisModel();
            model.Initialize(info);
            return model;
        }

        /// <summary>
        /// Allow derived types to select a LabelPresenter on the time axis
        /// </summary>
        protected override void SetMajorDivisionsLabelPresenter()
        {
            MajorDivisions.LabelPresenter = AxisFormat;
        }

        /// <summary>
        /// Initialize the default values for the model.
        /// </summary>
        protected internal override void InitializeDefaults()
        {
            if (MajorDivisions == null)
            {
                EnsureMajorDivisions(null);
            }

            MajorDivisions.LabelPresenter = AxisFormat;
            // A horizontal frequency axis fits the data exactly; a vertical one only grows
            // loosely.
            Adjuster = Orientation == SMOrientation.Horizontal ? RangeAdjuster.FitExactly : RangeAdjuster.GrowLoosely;
        }

        /// <inheritdoc/>
        protected override void OnPropertyTransacted(NationalInstruments.SourceModel.TransactionItem item)
        {
            // Only range edits on the horizontal axis turn off automatic fitting.
            if (Orientation == SMOrientation.Horizontal && item.PropertyName == "Range")
            {
                //The goal is to set the adjuster to None when a user sets the range property of the x-axis.
                //We do not want to set this property if computedRange = true is passed to the VI.
                if (item.ParentTransaction.Tags.All(tag => tag.TagName != FFTGraphAxisModel.ProgrammaticAxisUpdateTag))
                {
                    Adjuster = RangeAdjuster.None;
                }
            }
        }
    }
}
