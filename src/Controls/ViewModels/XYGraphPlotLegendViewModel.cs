/*
 * Supplies the plot legend for an XY graph. All legend behaviour is inherited from
 * DecimatedGraphPlotLegendViewModel except the choice of legend control, which here is always an
 * XYGraphLegend.
 */
using NationalInstruments.Design;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Controls.Models;
using System.Windows;
using NationalInstruments.Hmi.Core.SystemReflection;
using NationalInstruments.SourceModel;
using NationalInstruments.Controls.Graphs.Designer;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.DataEngine.Exceptions;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Hmi.Core.Controls.Mapping;
using NationalInstruments.Hmi.Core.Commands;
using NationalInstruments.DataEngine.ChannelManagement;
using NationalInstruments.DataEngine;
using NationalInstruments.DataEngine.Plugins;
using NationalInstruments.DataTypes;
using NationalInstruments.ContextualHelp;
using NationalInstruments.CommonModel;
using NationalInstruments.Controls;
using System.Windows.Controls;
using NationalInstruments.Controls.Primitives;
using NationalInstruments.CBSCommon.MeasurementValueFormatter;
using System.Linq.Expressions;
using NationalInstruments.DataEngine.Utilities;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.MocCommon.SourceModel;
using NationalInstruments.ConfigurationUI.OperateTool;

namespace NationalInstruments.Hmi.Core.Controls.ViewModels
{
    /// <summary>
    /// ViewModel for the XYGraphPlotLegend
    /// </summary>
    public class XYGraphPlotLegendViewModel : DecimatedGraphPlotLegendViewModel
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the XYGraphPlotLegendViewModel class.
        /// </summary>
        /// <param name="model">The model element on which this XYGraphPlotLegendViewModel is based.</param>
        public XYGraphPlotLegendViewModel(Element model)
            : base(model)
        {
        }
        #endregion

        /// <inheritdoc />
        protected override object CreateLegendView()
        {
            // A fresh XYGraphLegend is created on each call, and nothing is cached in this class,
            // so any reuse of the legend view depends on when the base class calls this method.
            return new XYGraphLegend();
        }
    }
}
