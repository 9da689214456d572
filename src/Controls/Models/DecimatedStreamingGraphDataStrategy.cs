#region Using Directives

using System.ComponentModel;
using System.Windows;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Services;
using System;


#endregion

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// A graph data strategy that supports streaming data to a decimated graph.
    /// </summary>
    public class DecimatedStreamingGraphDataStrategy : StreamingGraphDataStrategy
    {
        private IDecimatedGraphDataSink _graph;

        /// <summary>
        /// Initializes this strategy for the passed-in graph.
        /// </summary>
        /// <param name="graph">The graph that this strategy should manage.</param>
        public override void Initialize(IGraphDataSink graph)
        {
            // The cast is stored before base.Initialize, because the base may call back into
            // members that read _graph.
            _graph = (IDecimatedGraphDataSink)graph;
            base.Initialize(graph);
        }

        /// <summary>
        /// Gets the decimation resolution in elements per real-world (ie. unstretched) plot area unit.
        /// </summary>
        protected override double DecimationResolution
        {
            get
            {
                // The visible span of the time axis divided by the width of the plot area in real space.
                return ((double) _graph.TimeAxis.Range.GetMaximum() - (double) _graph.TimeAxis.Range.GetMinimum()) / GraphPlotAreaWidth;
            }
        }

        /// <summary>
        /// Gets the graph plot area width in real units (for ex. in pixels if the display is a computer screen).
        /// </summary>
        private double GraphPlotAreaWidth
        {
            get
            {
                double width = _graph.PlotAreaWidth;

                // Nothing downstream should tolerate a width of 0.
                if (width < 1)
                {
                    // Clamping to 1 keeps the division from giving infinity or a negative
                    // resolution when the margins fill or exceed the width.
                    width = 1;
                }
                return width;
            }
        }

        /// <summary>
        /// Handles property changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments describing the event.</param>
        protected override void ViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewPropertyChanged(sender, e);

            if (e.PropertyName == "PlotAreaWidth")
            {
                // A width change alters the resolution, so the stream registration is refreshed
                // without blocking the property change handler.
                AsyncHelpers.IgnoreAwait(UpdateStreamRegistrationAsync(), "ViewPropertyChanged");
            }
        }
    }
}
