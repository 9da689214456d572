namespace NationalInstruments.Hmi.Core.Controls.Models
{
    using System;
    using System.Collections.Generic;
    using NationalInstruments.Shell;
    using NationalInstruments.SourceModel;
    using NationalInstruments.DataTypes;

    /// <exclude />
    /// <retentionpolicy target="package" overwrite="false" />
    public interface IChartDataSink : ISourceModelDataSink
    {
        /// <summary>
        /// Clears the chart state of the UI chart; call this when a chart declares a down event.
        /// </summary>
        void ClearChannelConfigurationMessages();

        /// <summary>
        /// Check if the stream contains Overwritten or Not-a-Number values.
        /// </summary>
        /// <remarks>Subclasses should implement the logic of checking for invalid data.</remarks>
        void CheckForInvalidStreams();

        /// <summary>
        /// Gets the number of samples of history collected with this plot.
        /// </summary>
        uint HistoryLength
        {
            // A count of samples, not seconds, unlike the project-wide history lengths, which are
            // in seconds.
            get;
        }

        /// <summary>
        /// Gets the <see cref="HmiGraphAxisModel"/> used for calculations and refreshing.
        /// </summary>
        HmiGraphAxisModel HorizontalAxis
        {
            // The axis that plots of this chart use for their calculations.
            get;
        }

        /// <summary>
        /// Gets HmiGraphPlots contained within this graph model
        /// </summary>
        IReadOnlyList<HmiGraphPlotModel> GetHmiPlots();

        /// <summary>
        /// Gets the first HmiGraphPlot that meets the supplied predicate.
        /// </summary>
        /// <param name="predicate">Predicate to select plots that should be returned.</param>
        HmiGraphPlotModel GetFirstHmiPlot(Func<HmiGraphPlotModel, bool> predicate);
    }
}
