namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// List of HMI Capabilities.
    /// </summary>
    public static class HmiCapabilities
    {
        /// <summary>
        /// Group of HMI Graph capabilities.
        /// </summary>
        public static ICapability Graph { get; } = new GraphCapability();

        /// <summary>
        /// Group of HMI Control capabilities.
        /// </summary>
        public static ICapability Control { get; } = new ControlCapability();

        /// <summary>
        /// Group of HMI Indicator capabilities.
        /// </summary>
        public static ICapability Indicator { get; } = new IndicatorCapability();

        /// <summary>
        /// Empty marker classes; each capability is identified by its single shared instance.
        /// </summary>
        private class GraphCapability : ICapability { }

        private class ControlCapability : ICapability { }

        private class IndicatorCapability : ICapability { }
    }
}
