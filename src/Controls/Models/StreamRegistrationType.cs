namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// What a queued <see cref="StreamRegistrationAction"/> does with a graph's streams once it runs.
    /// </summary>
    public enum StreamRegistrationType
    {
        /// <summary>
        /// Nothing: a registration and an unregistration of the same streams cancelled out.
        /// </summary>
        NoAction,

        /// <summary>
        /// Registers the streams.
        /// </summary>
        RegisterStreams,

        /// <summary>
        /// Unregisters the streams.
        /// </summary>
        UnregisterStreams,

        /// <summary>
        /// Unregisters some streams and registers others.
        /// </summary>
        Rebind
    }
}
