namespace Docu_Generator.Common
{
    /// <summary>
    /// A Word document in the .docx format, made by Microsoft Word.
    /// </summary>
    public class WordXDocument : WordDocument
    {
        public WordXDocument(string templatePath)
            : base(templatePath)
        {
        }

        /// <summary>wdFormatXMLDocument.</summary>
        protected override int FileFormat => 12;
    }
}
