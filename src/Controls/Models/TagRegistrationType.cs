namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// What a queued <see cref="TagRegistrationAction"/> does with a control's channel once it runs.
    /// </summary>
    public enum TagRegistrationType
    {
        /// <summary>
        /// Nothing: a registration and an unregistration of the same channel cancelled out.
        /// </summary>
        NoAction,

        /// <summary>
        /// Registers the channel, so its values reach the control.
        /// </summary>
        RegisterTag,

        /// <summary>
        /// Unregisters the channel.
        /// </summary>
        UnregisterTag,

        /// <summary>
        /// Unregisters one channel and registers another.
        /// </summary>
        Rebind
    }
}
