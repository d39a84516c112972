using System.Globalization;
using System.Resources;

namespace Docu_Generator.Localization
{
    /// <summary>
    /// Reads the program's texts from its resources (Localization/Strings.resx).
    /// </summary>
    public static class ResxTranslationProvider
    {
        private static readonly ResourceManager Resources =
            new ResourceManager("Docu_Generator.Localization.Strings", typeof(ResxTranslationProvider).Assembly);

        /// <summary>
        /// Returns the text of the key in the current UI culture, or null when no text has the key.
        /// </summary>
        public static string TranslateFromResource(string key)
        {
            return Resources.GetString(key, CultureInfo.CurrentUICulture);
        }
    }
}
