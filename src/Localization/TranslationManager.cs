namespace Docu_Generator.Localization
{
    /// <summary>
    /// Gives the program's texts by key.
    /// </summary>
    public class TranslationManager
    {
        private TranslationManager()
        {
        }

        public static TranslationManager Instance { get; } = new TranslationManager();

        public string this[string key] => this.Translate(key) as string;

        /// <summary>
        /// Returns the text of the key, or null when no text has the key.
        /// </summary>
        public object Translate(string key)
        {
            return ResxTranslationProvider.TranslateFromResource(key);
        }
    }
}
