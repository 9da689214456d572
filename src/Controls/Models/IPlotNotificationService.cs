namespace NationalInstruments.Hmi.Core.Controls.Models
{
    using System;

    /// <summary>
    /// Provides methods for services that notify a plot when the plot's data is updated.
    /// </summary>
    public interface IPlotNotificationService
    {
        /// <summary>
        /// A method that is called when a plot's channel is changed.
        /// </summary>
        void PlotChannelChanged();

        /// <summary>
        /// Method to that handles disconnecting a plot from the service.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Gets the units for this plot. 
        /// </summary>
        string Units
        {
            get;
        }

        /// <summary>
        /// Gets the expected lower bound of the values being graphed.
        /// </summary>
        double ExpectedMinimum
        {
            // Expected bounds, not observed ones, so graphed values can still fall outside this
            // range.
            get;
        }

        /// <summary>
        /// Gets the expected upper bound of the values being graphed.
        /// </summary>
        double ExpectedMaximum
        {
            get;
        }

        /// <summary>
        /// Gets the sample rate of the plot using this service.
        /// </summary>
        double SampleRate
        {
            get;
        }

        /// <summary>
        /// Gets the plot using this service.
        /// </summary>
        HmiGraphPlotModel PlotModel
        {
            // The plot this service notifies when its data is updated. PlotPropertiesChanged
            // reports changes to this plot's properties.
            get;
        }

        /// <summary>
        /// Raised when one of the plots properties changes.
        /// </summary>
        event EventHandler<DetailedPropertyChangeEventArgs> PlotPropertiesChanged;
    }
}
