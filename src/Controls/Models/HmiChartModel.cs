using System;
using System.Collections.Generic;
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.DynamicProperties;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// SourceModel class for the HmiChart UIComponent
    /// </summary>
    public class HmiChartModel : HmiGraphModel
    {
        /// <summary>
        /// The name of the chart element in the xml tag
        /// </summary>
        private const string ChartName = "HmiChart";
        /// <summary>
        /// Display base name given to new charts in Create, separate from the XML element name.
        /// </summary>
        private const string ChartDisplayName = "Chart";

        /// <summary>
        /// The name of the HistoryLength property
        /// </summary>
        public const string HistoryLengthName = "HistoryLength";
        /// <summary>
        /// The default value of the <see cref="HistoryLengthSymbol"/> property
        /// </summary>
        public const uint DefaultHistoryLength = 1000;
        /// <summary>
        /// The property symbol of the HistoryLength property
        /// </summary>
        /// [[HIDDEN]]
        public static readonly PropertySymbol HistoryLengthSymbol =
        ExposePropertySymbol<HmiGraphModel>(HistoryLengthName, DefaultHistoryLength);

        /// <summary>
        /// The Name used to reference to <see cref="RecordTimeSymbol"/>.
        /// </summary>
        public const string RecordTimeName = "RecordTime";
        /// <summary>
        /// The default sample rate to use for the chart.
        /// </summary>
        public const uint DefaultSampleRate = 100;
        /// <summary>
        /// A value used to record the record time for the model
        /// </summary>
        /// [[HIDDEN]]
        /// Keep track of the value on the model and not the DS Engine (as was initial design) due to record time being revisited.
        /// Save the computed history length so the chart can be performant on start up.
        public static readonly PropertySymbol RecordTimeSymbol =
            ExposePropertySymbol<HmiGraphModel>(RecordTimeName, 0u);


        /// <summary>
        /// Initialize the ChartModel class.
        /// </summary>
        protected HmiChartModel()
        {
            // The history length follows the plots' sample rate beside the axis updates.
            _notificationStrategies = new IGraphPlotNotificationStrategy[] { AxisUpdateStrategy, new GraphHistoryLengthUpdateStrategy(this) };
        }

        private readonly IReadOnlyList<IGraphPlotNotificationStrategy> _notificationStrategies;

        /// <inheritdoc />
        public override IReadOnlyList<IGraphPlotNotificationStrategy> NotificationStrategies => _notificationStrategies;

        /// <summary>
        /// Gets and sets the history length property
        /// </summary>
        public uint HistoryLength
        {
            // Falls back to the registered default when no immediate value is stored, so an unset
            // chart reports 1000 points.
            get { return ImmediateValueOrDefault<uint>(HistoryLengthSymbol); }
            set { SetOrReplaceImmediateValue(HistoryLengthSymbol, value); }
        }

        /// <summary>
        /// Gets and sets the record time property.
        /// </summary>
        public uint RecordTime
        {
            get { return ImmediateValueOrDefault<uint>(RecordTimeSymbol); }
            set { SetOrReplaceImmediateValue(RecordTimeSymbol, value); }
        }

        /// <summary>
        /// The XName used for serializing this model
        /// </summary>
        public override XName XmlElementName => XName.Get(ChartName, CoreConstants.ConfigurationBasedSoftwareNamespace);

        /// <summary>
        /// Sets record time when it has not been set yet. 
        /// </summary>
        /// <param name="history">The length of history, in points</param>
        public void SetRecordTime(uint history)
        {
            // Zero means "not yet set", so an existing or loaded record time is never overwritten
            // here.
            if (RecordTime == 0)
            {
                // Integer division: 1000 points at the default 100 samples per second gives 10;
                // fewer than 100 points gives 0, which leaves it unset for the next call.
                RecordTime = history / DefaultSampleRate;
            }
        }

        /// <summary>
        /// Sets the history length based on the sample data
        /// </summary>
        /// <param name="sampleRate">The sample rate to be updated</param>
        public virtual void SetHistoryLength(double sampleRate)
        {
            // The sample rate is cast to uint before multiplying, so fractions are dropped (2.9
            // becomes 2) and the product can wrap for very large values.
            var newHistoryLength = (uint) sampleRate * RecordTime;
            // History only ever grows here; a lower rate or record time never shrinks an existing
            // buffer.
            if (newHistoryLength > HistoryLength)
            {
                HistoryLength = newHistoryLength;
            }
        }

        /// <summary>
        /// Called the first time a model is attached to a document.
        /// </summary>
        /// <remarks>
        /// This virtual method is called when the first time a SourceModel element Id is attached to a document.
        /// Derived classes may override this method to perform their own first attachment processing.
        /// </remarks>
        protected override void OnFirstAttach()
        {
            base.OnFirstAttach();
            // Runs after the base attach so the record time is derived from the history length the
            // model already holds.
            SetRecordTime(HistoryLength); 
        }

        /// <summary>
        /// Called when a SourceModel element is added to this collection.
        /// </summary>
        /// <param name="plot">The element that was added.</param>
        public override void AddPlot(HmiGraphPlotModel plot)
        {
            base.AddPlot(plot);            
            // Adding a plot is another chance to fill in a still-zero record time from the current
            // history length.
            SetRecordTime(HistoryLength);
        }

        /// <summary>
        /// Xml parser factory method for this <see cref="UIComponentModel"/>.
        /// </summary>
        /// <param name="info">IElementCreateInfo.</param>
        /// <returns>A new instance of this <see cref="UIComponentModel"/>.</returns>
        [XmlParserFactoryMethod(ChartName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static new HmiChartModel Create(IElementCreateInfo info)
        {
            var hmiChart = new HmiChartModel();
            hmiChart.Initialize(info);
            // The display base name is set after Initialize so it applies to the panel control the
            // model now has.
            hmiChart.ToPanelControl().BaseName = ChartDisplayName;
            return hmiChart;
        }

        /// <summary>
        /// This implementation will provide the string for the label if exists.
        /// Otherwise it will return the UIModel.AutomationName
        /// </summary>
        public override string ToString()
        {
            // A chart without a label falls back to the base string.
            IPanelLabel label = this.ToPanelControl().Label;
            if (label != null)
            {
                return label.Text;
            }
            return base.ToString();
        }
        
        /// <summary>
        /// Creates a new instance of a CartesianAxisModel.
        /// </summary>
        /// <param name="info">A <see cref="IElementCreateInfo"/>, which contains all the information needed to
        /// create the UIComponentModel.</param>
        /// <returns>A new <see cref="CartesianAxisModel"/>.</returns>
        public override CartesianAxisModel CreateAxis(IElementCreateInfo info)
        {
            return HmiChartAxisModel.Create(info);
        }

        /// <summary>
        /// Creates a new instance of <see cref="HmiChartPlotModel"/>.
        /// </summary>
        public override RenderablePlotModel CreatePlot(IElementCreateInfo info)
        {
            var plot = HmiChartPlotModel.Create(info);
            // Marked as the default plot and labelled "Plot" so both are written out by the XAML
            // helper below.
            plot.IsDefaultPlot = true;
            ((UIComponentModel)plot).Label = "Plot";
            return plot;
        }
        
        /// <summary>
        /// Gets the <see cref="Type" /> of the specified property.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <returns>Type of the property.</returns>
        public override Type GetPropertyType(PropertySymbol identifier)
        {
            // Both chart-only properties are stored as uint and must be reported as such to match
            // their getters.
            switch (identifier.Name)
            {
                case HistoryLengthName:
                    return typeof(uint);
                case RecordTimeName:
                    return typeof(uint);
                default:
                    return base.GetPropertyType(identifier);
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
            get { return new HmiChartXamlHelper(); }
        }

        /// <summary>
        /// XamlGenerationHelper for Hmi chart
        /// </summary>
        protected class HmiChartXamlHelper : CartesianGraphModel.GraphXamlHelper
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
                    // Chart-only properties get the plain attribute name instead of whatever
                    // mapping the base graph helper applies.
                    case HistoryLengthName:
                        return DefaultAttributeName(propertyName);
                    case RecordTimeName:
                        return DefaultAttributeName(propertyName);
                    default:
                        return base.AttributeName(model, propertyName);
                }
            }
        }
    }
}
