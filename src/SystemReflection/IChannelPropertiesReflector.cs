using NationalInstruments.Controls;

namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// Serves the expected range of the channels that a screen uses.
    /// </summary>
    public interface IChannelPropertiesReflector
    {
        Range<double> GetChannelRange(string channel);
    }
}
