namespace NationalInstruments.Hmi.Core.Resources
{
    /// <summary>
    /// Helpers for the localized texts of values.
    /// </summary>
    public static class LocalizationHelpers
    {
        /// <summary>
        /// Gets the localized text of an enum member. The text is looked up in <see cref="LocalizedStrings"/> under the
        /// enum's full type name with '.' replaced by '_', then '_' and the member name, e.g.
        /// "NationalInstruments_Hmi_Core_Controls_WindowType_Hanning"; a member without a text shows its name.
        /// </summary>
        /// <param name="enumValue">The enum member.</param>
        /// <returns>The localized text of the member.</returns>
        public static string GetLocalizedEnumString(object enumValue)
        {
            string key = enumValue.GetType().FullName.Replace('.', '_') + "_" + enumValue;
            return LocalizedStrings.ResourceManager.GetString(key, LocalizedStrings.Culture) ?? enumValue.ToString();
        }
    }
}
