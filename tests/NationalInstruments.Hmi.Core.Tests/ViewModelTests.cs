/*
 * Checks that the designer's view model providers cover every listed model type, either directly
 * or through one of its base types.
 */
using System;
using System.Linq;
using Host;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Screen;
using Xunit;

namespace NationalInstruments.Hmi.Core.Tests
{
    /// <summary>The provider that the host asks for the view model of each model.</summary>
    public class ViewModelTests
    {
        [Fact]
        public void ProviderHasAViewModelForEachModelKind()
        {
            var host = HostCatalog.Compose();
            var designer = new DesignerEditControlViewModel { Host = host };
            var supported = designer.ViewModelProviders.SelectMany(p => p.SupportedModelTypes).ToList();
            // Walks up the base-type chain until a supported type is found. Reaching null past
            // object means the type is not served.
            bool Served(Type model) => model != null && (supported.Contains(model) || Served(model.BaseType));

            var kinds = new[]
            {
                typeof(ChannelGaugeModel), typeof(ChannelBooleanLedModel), typeof(ChannelBooleanImageButtonModel), typeof(ChannelRingSelectorModel),
                typeof(ChannelArrayViewerModel), typeof(ChannelTimestampTextBoxModel), typeof(ScreenSurfaceModel),
                typeof(HmiChartModel), typeof(HighSpeedGraphModel), typeof(LongHistoryGraphModel), typeof(XYGraphModel), typeof(FFTGraphModel),
                typeof(HmiGraphAxisModel), typeof(HighSpeedGraphAxisModel), typeof(FFTGraphAxisModel), typeof(XYGraphAxisModel),
                typeof(HmiGraphPlotModel), typeof(HmiChartPlotModel), typeof(HmiGraphPlotLegendModel), typeof(XYGraphPlotLegendModel)
            };
            Assert.Empty(kinds.Where(k => !Served(k)));
            // The general Element base type must not be served, so the check above cannot pass
            // simply because every model derives from it.
            Assert.False(Served(typeof(NationalInstruments.SourceModel.Element)));
        }
    }
}
