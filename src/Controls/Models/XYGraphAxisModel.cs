using System.Xml.Linq;
using NationalInstruments.Controls;
using NationalInstruments.Controls.Converters;
using NationalInstruments.Core;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// This is the source model class for a XYGraphAxis.
    /// This is a custom axis control that supports features specific to typical
    /// two dimensional data visualization (e.g. "x" axis // "y" axis).
    /// </summary>
    public class XYGraphAxisModel : HmiGraphAxisModel
    {
        #region Constants

        /// <summary>
        /// The XML name of this element.
        /// </summary>
        public const string XYGraphAxisName = "XYGraphAxis";

        /// <summary>
        /// Label formatter used by the axis.
        /// </summary>
        public static readonly SMValueFormatter AxisFormat = new SMValueFormatter(ValueFormatterConverter.LVRelativeSecondsFormatterPrefix, ValueFormatterConverter.DefaultLVFormatterSuffix);
        #endregion

        /// <summary>
        /// Gets the Xml element name that this model serializes to.
        /// </summary>
        public override XName XmlElementName => XName.Get(XYGraphAxisName, "http://www.ni.com/ConfigurationBasedSoftware.Core");

        #region XML Construction

        /// <summary>
        /// Creates a XYGraphAxisModel.
        /// </summary>
        /// <param name="info">The create info for the new element.</param>
        /// <returns>A new XYGraphAxisModel.</returns>
        [XmlParserFactoryMethod(XYGraphAxisName, "http://www.ni.com/ConfigurationBasedSoftware.Core")]
        public static new XYGraphAxisModel Create(IElementCreateInfo info)
        {
            XYGraphAxisModel element = new XYGraphAxisModel();
            element.Initialize(info);
            return element;
        }
        #endregion

        /// <summary>
        /// Sets the major divisions label presenter. To be overridden by sub-classes if the formmatter is different.
        /// </summary>
        protected override void SetMajorDivisionsLabelPresenter()
        {
            // Both this override and InitializeDefaults set the same relative-seconds formatter so
            // the major division labels match on either path.
            MajorDivisions.LabelPresenter = AxisFormat;
        }

        /// <summary>
        /// Ensures the majordivisions is not null and initializes the defaults.
        /// </summary>
        protected internal override void InitializeDefaults()
        {
            EnsureMajorDivisions().LabelPresenter = AxisFormat;
            // GrowLoosely only ever widens the range as data arrives, to rounded bounds.
            Adjuster = RangeAdjuster.GrowLoosely;
        }
    }
}
