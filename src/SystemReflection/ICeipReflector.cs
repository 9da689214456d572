namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// Tells what kind of measurement a channel carries, for the usage events of the graphs.
    /// </summary>
    public interface ICeipReflector
    {
        /// <summary>
        /// Gets the measurement type of the channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns>The measurement type, or null or blank when this reflector does not know the channel.</returns>
        string GetMeasurementType(string channel);
    }
}
