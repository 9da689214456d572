namespace NationalInstruments.Hmi.Core
{
    /// <summary>
    /// Constants shared by the models of this assembly.
    /// </summary>
    public static class CoreConstants
    {
        /// <summary>
        /// The XML namespace of the models and attached properties of this assembly.
        /// </summary>
        public const string ConfigurationBasedSoftwareNamespace = "http://www.ni.com/ConfigurationBasedSoftware.Core";
    }
}
