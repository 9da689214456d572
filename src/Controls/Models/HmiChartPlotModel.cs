using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.DynamicProperties;
using System.Xml.Linq;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// HMI Source model for the HmiChartPlot UIComponent
    /// </summary>
    public class HmiChartPlotModel : HmiGraphPlotModel
    {
        /// <summary>
        /// The name of the HistoryLength property
        /// </summary>
        public const string HistoryLengthName = "HistoryLength";
        
        /// <summary>
        /// The name of the historyLengthName
        /// </summary>
        public const string HistoryLengthMatchesChartName = "HistoryLengthMatchesChart";
                
        /// <summary>
        /// The property symbol of the HistoryLength property
        /// </summary>
        /// [[HIDDEN]]
        public static readonly PropertySymbol HistoryLengthSymbol =
            ExposePropertySymbol<CartesianPlotModel>(HistoryLengthName, HmiChartModel.DefaultHistoryLength);
        
        /// <summary>
        /// The property symbol of the HistoryLengthMatchesChart
        /// </summary>
        /// [[HIDDEN]]
        public static readonly PropertySymbol HistoryLengthMatchesChartSymbol =
            ExposePropertySymbol<CartesianPlotModel>(HistoryLengthMatchesChartName, true);

        /// <summary>
        /// The name of the XML element for the plot type
        /// </summary>
        public const string HmiChartPlotName = "HmiChartPlot";        
        /// <summary>
        /// Gets the XmlName for this element.
        /// </summary>
        public override XName XmlElementName => XName.Get(HmiChartPlotName, CoreConstants.ConfigurationBasedSoftwareNamespace);

        /// <summary>
        /// Gets the list of compatible namespace/version URIs this type accepts.
        /// </summary>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
        {
            // Plots written under the HMI namespace at version zero are accepted in addition to
            // the base namespaces.
            get { return base.ParsableNamespaceVersionCompatibility.Concat(EnumerableHelper.ToEnumerable(new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero))); }
        }
        
        /// <summary>
        /// Xml parser factory method for this <see cref="UIComponentModel"/>.
        /// </summary>
        /// <param name="info">IElementCreateInfo.</param>
        /// <returns>A new instance of this <see cref="UIComponentModel"/>.</returns>
        [XmlParserFactoryMethod(HmiChartPlotName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static new HmiChartPlotModel Create(IElementCreateInfo info)
        {
            // The factory attribute and XmlElementName both use HmiChartPlotName, so saved plots
            // load back as this type.
            var hmiChartPlot = new HmiChartPlotModel();
            hmiChartPlot.Initialize(info);
            return hmiChartPlot;
        }

        /// <summary>
        /// Gets and sets the history length property
        /// </summary>
        public uint HistoryLength
        {
            // Unset plots report 1000, the value registered on the symbol and returned by
            // DefaultValue.
            get { return ImmediateValueOrDefault<uint>(HistoryLengthSymbol); }
            set { SetOrReplaceImmediateValue(HistoryLengthSymbol, value); }
        }

        /// <summary>
        /// Gets and sets the HistoryLengthMatchesChart
        /// </summary>
        public bool HistoryLengthMatchesChart
        {
            // Defaults to true, the same value DefaultValue returns.
            get { return ImmediateValueOrDefault<bool>(HistoryLengthMatchesChartSymbol); }
            set { SetOrReplaceImmediateValue(HistoryLengthMatchesChartSymbol, value); }
        }

        /// <inheritdoc />
        public override Type GetPropertyType(PropertySymbol identifier)
        {
            switch (identifier.Name)
            {
                case HistoryLengthName:
                    // Reported as uint, matching the stored value and getter.
                    return typeof(uint);
                case HistoryLengthMatchesChartName:
                    return typeof(bool);
                default:
                    return base.GetPropertyType(identifier);
            }
        }

        /// <summary>
        /// Returns the default value for the given identifier.
        /// </summary>
        /// <param name="identifier">The identifier for the given property value.</param>
        /// <returns>The default value to be used.</returns>
        public override object DefaultValue(PropertySymbol identifier)
        {
            switch (identifier.Name)
            {
                case HistoryLengthName:
                    // Must stay equal to the default registered on HistoryLengthSymbol, or reset
                    // and load can disagree.
                    return HmiChartModel.DefaultHistoryLength;
                case HistoryLengthMatchesChartName:
                    // Must stay equal to the default registered on
                    // HistoryLengthMatchesChartSymbol.
                    return true;
                default:
                    return base.DefaultValue(identifier);
            }
        }
        
        /// <summary>
        /// This function returns an instance of <see cref="XamlGenerationHelper"/>.
        /// Derived classes that require support for special forms of Xaml generation can
        /// override this method to return instances of type derived from <see cref="XamlGenerationHelper"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="XamlGenerationHelper"/> object that can be used by the calling method to generate Xaml for
        /// this model.
        /// </returns>
        public override XamlGenerationHelper XamlGenerationHelper
        {
            get { return new HmiChartPlotXamlHelper(); }
        }

        /// <summary>
        /// XamlGenerationHelper for HmiChartPlot
        /// </summary>
        protected class HmiChartPlotXamlHelper : CartesianPlotModel.CartesianPlotXamlHelper
        {
            /// <summary>
            /// Returns the Attribute name to be used in Xaml for a property.
            /// </summary>
            /// <returns>
            /// The attribute name to be generated in Xaml.
            /// </returns>
            public override NameWithNamespace AttributeName(UIModel model, PropertySymbol propertyName)
            {
                switch (propertyName.Name)
                {
                    // These four properties all use the plain attribute name instead of the base
                    // plot helper's mapping.
                    case HistoryLengthName:
                    case HistoryLengthMatchesChartName:
                    case "Label":
                    case "IsDefaultPlot":
                        return DefaultAttributeName(propertyName);
                    default:
                        return base.AttributeName(model, propertyName);
                }
            }
        }
    }
}
