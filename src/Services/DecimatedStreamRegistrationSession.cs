using System.Collections.Generic;
using NationalInstruments.DataValues;
using NationalInstruments.Hmi.Core.Controls.Models;

namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// A decimated stream's registration session.
    /// </summary>
    public class DecimatedStreamRegistrationSession
    {
        /// <summary>
        /// Creates a new registration session.
        /// </summary>
        /// <param name="sessionId">The session ID.</param>
        /// <param name="configuration">Configuration for the session.</param>
        public DecimatedStreamRegistrationSession(int sessionId, DecimatedStreamConfiguration configuration)
        {
            // StreamItems and RegistrationNames stay null until UpdateRegistration is called.
            SessionId = sessionId;
            Configuration = configuration;
        }

        /// <summary>
        /// The session's ID.
        /// </summary>
        public int SessionId { get; }

        /// <summary>
        /// Gets the decimated data store for the session.
        /// </summary>
        public IDecimatedDataSource DataStore => Configuration.DataStore;

        /// <summary>
        /// The configuration of the registration session
        /// </summary>
        public DecimatedStreamConfiguration Configuration { get; private set; }

        /// <summary>
        /// Updates the registration for this session.
        /// </summary>
        /// <param name="streamItems">The session's new stream items.</param>
        /// <param name="registrationNames">The session's new registration names.</param>
        /// <param name="configuration">New configuration for the registration session.</param>
        public void UpdateRegistration(IList<IStreamItemSpecification> streamItems, List<string> registrationNames, DecimatedStreamConfiguration configuration)
        {
            // The configuration is replaced before the items, so every forwarding property already
            // reflects the new settings when the lists change.
            Configuration = configuration;
            UpdateRegistration(streamItems, registrationNames);
        }

        /// <summary>
        /// Updates the registration for this session.
        /// </summary>
        /// <param name="streamItems">The session's new stream items.</param>
        /// <param name="registrationNames">The session's new registration names.</param>
        public void UpdateRegistration(IList<IStreamItemSpecification> streamItems, List<string> registrationNames)
        {
            // The lists are stored as given, not copied, so later changes made by the caller are
            // visible through the session. The configuration's own StreamItems is left unchanged.
            StreamItems = streamItems;
            RegistrationNames = registrationNames;
        }

        /// <summary>
        /// Gets whether data should be returned raw or decimated (resampled)
        /// </summary>
        public bool Raw => Configuration.Raw;

        /// <summary>
        /// Gets whether to fetch the trending (long-term) data instead of the history (short-term) data.
        /// </summary>
        public bool IsLongTerm => Configuration.IsLongTerm;

        /// <summary>
        /// Gets whether to use polled resampling or push from the server.
        /// </summary>
        public bool Polled => Configuration.Polled;

        /// <summary>
        /// Gets or sets whether processing of decimated data has been suspended
        /// within a registration session.
        /// </summary>
        public bool Paused { get; set; }

        /// <summary>
        /// Gets a list of stream items that's used for registration.
        /// </summary>
        public IList<IStreamItemSpecification> StreamItems { get; private set; }

        /// <summary>
        /// Gets the registration names for the session.
        /// </summary>
        public List<string> RegistrationNames { get; private set; }

        /// <summary>
        /// Gets a callback that's used to buffer decimated data.
        /// </summary>
        public System.Action<IStreamPacket> Callback => Configuration.Callback;

        /// <summary>
        /// Gets the start time.
        /// </summary>
        public double StartTime => Configuration.StartTime;

        /// <summary>
        /// Gets the length of the history to get from the history buffer.
        /// </summary>
        public double HistoryLength => Configuration.HistoryLength;

        /// <summary>
        /// Gets the interval at which to resample tag streams if the server supports resampling.
        /// </summary>
        public double MinMaxInterval => Configuration.MinMaxInterval;
    }
}
