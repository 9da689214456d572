namespace NationalInstruments.Hmi.Core.Controls
{
    using System.Windows;

    /// <summary>
    /// Defines keys to resources provided by Hmi.Core library.
    /// </summary>
    public static class HmiCoreResourceKeys
    {
        /// <summary>
        /// The keys are created lazily and cached, so each access returns the same instance. There
        /// is no locking; a race can only build an equal key twice.
        /// </summary>
        private static ComponentResourceKey _mappingStyleKey;
        private static ComponentResourceKey _filteredTreeViewDataTemplateKey;

        /// <summary>
        /// Gets the key for the style used to render the MappingTextBlock.
        /// </summary>
        /// <value>
        /// The style key.
        /// </value>
        public static ComponentResourceKey MappingTextBlockStyleKey => _mappingStyleKey ?? (_mappingStyleKey = new ComponentResourceKey(typeof(HmiCoreResourceKeys), "MappingTextBlockStyle"));

        /// <summary>
        /// Gets the filtered tree view data template key.
        /// </summary>
        /// <value>
        /// The filtered tree view data template key.
        /// </value>
        public static ComponentResourceKey FilteredTreeViewDataTemplateKey
            =>
                _filteredTreeViewDataTemplateKey
                ?? (_filteredTreeViewDataTemplateKey =
                    new ComponentResourceKey(typeof(HmiCoreResourceKeys), "FilteredTreeViewHierarchicalDataTemplate"));
    }
}
