/*
 * Implements IDocument by driving a hidden Word instance through late-bound COM. The constructor
 * starts Word and creates one document from the template or blank, and every later call works on
 * that document. Dispose closes the document without saving and quits Word, so callers must Save
 * before disposing. Content is placed through Word ranges: either a row appended to a table, or a
 * range collapsed to just before the mark or to the end of the text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Docu_Generator.Common.Interfaces;

namespace Docu_Generator.Common
{
    /// <summary>
    /// A Word 97-2003 document made by Microsoft Word, driven through COM, from a template or
    /// blank.
    /// </summary>
    public class WordDocument : IDocument
    {
        /// <summary>
        /// These are Word's numeric enumeration values, written out because late binding gives no
        /// interop enums.
        /// </summary>
        private const int WdNoProtection = -1;
        private const int WdCollapseStart = 1;
        private const int WdCollapseEnd = 0;
        private const int WdReplaceAll = 2;
        private const int WdDoNotSaveChanges = 0;
        private const int WdAlertsNone = 0;

        private readonly string templatePath;
        private readonly dynamic word;
        private readonly dynamic document;

        public WordDocument(string templatePath)
        {
            this.templatePath = templatePath;
            // If the ProgID is not registered, the type is null and this throws before the try
            // block, while there is still no Word to quit.
            this.word = Activator.CreateInstance(Type.GetTypeFromProgID("Word.Application"));
            try
            {
                // Hidden Word shows no prompt, which nobody could answer.
                this.word.DisplayAlerts = WdAlertsNone;
                this.word.Visible = false;
                // Documents.Add with a path makes a new document based on that file, so the
                // template itself is left unchanged.
                this.document = string.IsNullOrEmpty(templatePath) ? this.word.Documents.Add() : this.word.Documents.Add(templatePath);
            }
            catch
            {
                // If setup fails, Word is quit and released, so no hidden instance stays running.
                this.Quit();
                throw;
            }
        }

        /// <summary>Word's file format of the saved document (wdFormatDocument).</summary>
        protected virtual int FileFormat => 0;

        public bool GetTable(ref TableInsertPosition position)
        {
            if (this.document.Tables.Count == 0)
            {
                return false;
            }

            position.Table = 1;
            // Row starts at the table's current row count; a table with only a header row gives 1.
            // AddToTable then adds one for each row it appends.
            position.Row = this.document.Tables[1].Rows.Count;
            return true;
        }

        public bool ContainsText(string text)
        {
            // Execute returns whether the text was found anywhere in the document's content.
            return this.document.Content.Find.Execute(text);
        }

        public bool IsWriteProtected()
        {
            // Either Word's own document protection or a read-only template file counts as
            // write-protected.
            return this.document.ProtectionType != WdNoProtection ||
                   (!string.IsNullOrEmpty(this.templatePath) && new FileInfo(this.templatePath).IsReadOnly);
        }

        /// <summary>
        /// The picture goes into the new row's first cell, the lines into its second if it has one.
        /// </summary>
        public void AddToTable(ref TableInsertPosition position, string picturePath, IList<string> lines)
        {
            // Rows.Add with no argument appends the row at the end of the table numbered
            // position.Table.
            dynamic row = this.document.Tables[position.Table].Rows.Add();
            position.Row++;
            row.Cells[1].Range.InlineShapes.AddPicture(picturePath);
            // In a one-cell table the lines follow the picture in the same cell. "\r" is Word's
            // paragraph mark, so each line becomes its own paragraph.
            row.Cells[row.Cells.Count > 1 ? 2 : 1].Range.InsertAfter(string.Join("\r", lines));
        }

        public void Add(string picturePath, IList<string> lines, string beforeText)
        {
            // Content spans the whole document; a successful Find.Execute narrows this range to
            // the match.
            dynamic range = this.document.Content;
            if (beforeText == null)
            {
                // A new last paragraph is added, and collapsing to the end leaves an insertion
                // point after it.
                range.InsertParagraphAfter();
                range.Collapse(WdCollapseEnd);
            }
            else
            {
                range.Find.Execute(beforeText);
                // Collapsing to the start puts the picture just before the mark, so later
                // screenshots follow earlier ones, all in front of the mark.
                range.Collapse(WdCollapseStart);
            }

            // The picture's range is collapsed to its end so the text lands after the picture. The
            // leading "\r" moves the text below it, and the trailing "\r" leaves the mark at the
            // start of a paragraph of its own.
            dynamic after = range.InlineShapes.AddPicture(picturePath).Range;
            after.Collapse(WdCollapseEnd);
            after.InsertAfter("\r" + string.Join("\r", lines) + "\r");
        }

        public void ReplaceText(string text, string replacement)
        {
            // The named arguments map to Find.Execute's parameters, and Replace set to
            // WdReplaceAll changes every match.
            this.document.Content.Find.Execute(FindText: text, ReplaceWith: replacement, Replace: WdReplaceAll);
        }

        public void Save(string path)
        {
            // Word runs as a separate process, so a relative path is made absolute here against
            // this program's current directory.
            this.document.SaveAs(FileName: Path.GetFullPath(path), FileFormat: this.FileFormat);
        }

        public void Dispose()
        {
            try
            {
                // The finally block quits Word even when closing the document throws.
                this.document.Close(SaveChanges: WdDoNotSaveChanges);
            }
            finally
            {
                this.Quit();
            }
        }

        /// <summary>
        /// Quits Word and releases it, even when Word refuses to quit.
        /// </summary>
        private void Quit()
        {
            try
            {
                this.word.Quit(SaveChanges: WdDoNotSaveChanges);
            }
            finally
            {
                // Releasing the COM wrapper lets the Word process exit even when Quit failed;
                // this.word cannot be used afterwards.
                Marshal.FinalReleaseComObject(this.word);
            }
        }
    }
}
