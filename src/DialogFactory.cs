/*
 * Builds the open and save file dialogs the program shows, returning a new, unshown dialog from
 * each call. Each title is looked up through TranslationManager, and each filter is a fixed string
 * of label|pattern pairs joined by "|". The open dialogs require an existing file, and the save
 * dialogs differ only in which output formats they list and in their DefaultExt. Titles fetched
 * with Translate(...) as string become null when the translation is not a string.
 */
using Docu_Generator.Localization;
using Microsoft.Win32;

namespace Docu_Generator
{
    /// <summary>
    /// Represents factory to create dialogs.
    /// </summary>
    public static class DialogFactory
    {
        /// <summary>
        /// Two filter entries, Word files and All files. The existence checks make the dialog
        /// reject typed names that do not exist.
        /// </summary>
        public static OpenFileDialog GetOpenWordTemplate()
        {
            return new OpenFileDialog
            {
                Title = TranslationManager.Instance.Translate("OpenDialog.TitleWordTemplate") as string,
                Filter = "Word Files(*.dotx; *.dotm; *.dot; *.doc; *.docm; *.docx)|*.dotx;*.dotm;*.dot;*.doc;*.docm;*.docx" +
                         "|All files(*.*)|*.*",
                CheckFileExists = true,
                CheckPathExists = true
            };
        }

        /// <summary>
        /// A single HTML entry, where one pattern list matches both .html and .htm, with the same
        /// existence checks as the Word template dialog.
        /// </summary>
        public static OpenFileDialog GetOpenHtmlTemplate()
        {
            return new OpenFileDialog
            {
                Title = TranslationManager.Instance.Translate("OpenDialog.TitleHtmlTemplate") as string,
                Filter = "Web page (*.html;*.htm)|*.html;*.htm",
                CheckFileExists = true,
                CheckPathExists = true
            };
        }

        /// <summary>
        /// Lists all four output formats. The first filter entry is the one preselected, so Word
        /// comes up first, matching DefaultExt "doc".
        /// </summary>
        public static SaveFileDialog GetSaveToAll()
        {
            return new SaveFileDialog
            {
                Title = TranslationManager.Instance["SaveDialog.TitleAll"],
                Filter = "Word Document (*.doc)|*.doc" +
                         "|Web Archive, single file (*.mht)|*.mht" +
                         "|Web page (*.html;*.htm)|*.html;*.htm" +
                         "|Docu-Generator Scenario (*.dscn)|*.dscn",
                DefaultExt = "doc"
            };
        }
        /// <summary>
        /// Drops the Word entry and puts the scenario format first. DefaultExt "mht" is added when
        /// a typed name has no extension.
        /// </summary>
        public static SaveFileDialog GetSaveToAllExceptWord()
        {
            return new SaveFileDialog
            {
                Title = TranslationManager.Instance["SaveDialog.TitleAll"],
                Filter = "Docu-Generator Scenario (*.dscn)|*.dscn" +
                         "|Web Archive, single file (*.mht)|*.mht" +
                         "|Web page (*.html;*.htm)|*.html;*.htm",
                DefaultExt = "mht"
            };
        }
        

        /// <summary>
        /// The same list as GetSaveToAll without the scenario entry.
        /// </summary>
        public static SaveFileDialog GetSaveToAllExceptDscn()
        {
            return new SaveFileDialog
            {
                Title = TranslationManager.Instance["SaveDialog.TitleAll"],
                Filter = "Word Document (*.doc)|*.doc" +
                         "|Web Archive, single file (*.mht)|*.mht" +
                         "|Web page (*.html;*.htm)|*.html;*.htm",
                DefaultExt = "doc"
            };
        }

        /// <summary>
        /// Only the two web formats remain, with DefaultExt matching the first entry.
        /// </summary>
        public static SaveFileDialog GetSaveToAllExceptDscnAndWord()
        {
            return new SaveFileDialog
            {
                Title = TranslationManager.Instance["SaveDialog.TitleAll"],
                Filter = "Web Archive, single file (*.mht)|*.mht" +
                         "|Web page (*.html;*.htm)|*.html;*.htm",
                DefaultExt = "mht"
            };
        }

        /// <summary>
        /// Gets save dialog to dscn file.
        /// </summary>
        /// <returns></returns>
        public static SaveFileDialog GetSaveDscn()
        {
            // One scenario entry. Its title is fetched with Translate, unlike the indexer the
            // dialogs above use.
            return new SaveFileDialog
            {
                Title = TranslationManager.Instance.Translate("SaveDialog.TitleDscn") as string,
                Filter = "Docu-Generator Scenario (*.dscn)|*.dscn", DefaultExt = "dscn"
            };
        }

        /// <summary>
        /// Gets save dialog with word file types.
        /// </summary>
        /// <returns></returns>
        public static SaveFileDialog GetSaveWord()
        {
            // Offers only the .doc format, so DefaultExt "doc" always matches it.
            return new SaveFileDialog
            {
                Title = TranslationManager.Instance.Translate("SaveOptionsView.TitleWord") as string,
                Filter = "Word 97-2003 Document (*.doc)|*.doc", DefaultExt = "doc"
            };
        }

        /// <summary>
        /// Gets save dialog with html file types.
        /// </summary>
        /// <returns></returns>
        public static SaveFileDialog GetSaveHtml()
        {
            // MHTML is listed first and is the default extension. The second entry covers both
            // .html and .htm.
            return new SaveFileDialog
            {
                Title = TranslationManager.Instance.Translate("SaveOptionsView.TitleHtml") as string,
                Filter = "Web Archive, single file (*.mht)|*.mht|Web page (*.html;*.htm)|*.html;*.htm",
                DefaultExt = "mht"
            };
        }
    }
}
