/*
 * Implements IDocument on an HTML page held as one string in memory. Each picture that is added is
 * recorded in Pictures and linked by its position as PictureFolder/imageN.png. Save copies the
 * files under those names into a folder beside the page and writes the page as UTF-8. The
 * template, or a minimal page when there is none, is read once in the constructor. Each insert
 * searches the current text again for its place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Docu_Generator.Common.Interfaces;

namespace Docu_Generator.Common
{
    /// <summary>
    /// A web page, read from an HTML template or blank, saved with its pictures in a folder beside
    /// it named after the page.
    /// </summary>
    public class HtmlDocument : IDocument
    {
        private readonly string templatePath;

        public HtmlDocument(string templatePath, string name)
        {
            this.templatePath = templatePath;
            // The name is escaped for use in links: "My Doc" gives "My%20Doc_files". Save
            // unescapes it back to "My Doc_files" for the folder on disk.
            this.PictureFolder = Uri.EscapeDataString(name) + "_files";
            this.Html = string.IsNullOrEmpty(templatePath)
                ? "<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(name) + "</title></head><body>\n</body></html>"
                : File.ReadAllText(templatePath);
        }

        /// <summary>The page's folder of pictures, as its links name it.</summary>
        protected string PictureFolder { get; }

        protected string Html { get; private set; }

        /// <summary>The pictures' files; the n-th is linked as GetPictureLink(n).</summary>
        protected List<string> Pictures { get; } = new List<string>();

        public bool GetTable(ref TableInsertPosition position)
        {
            // Any closing table tag counts. The template's existing rows are not counted, so Row
            // keeps its incoming value.
            if (this.Html.IndexOf("</table", StringComparison.OrdinalIgnoreCase) < 0)
            {
                return false;
            }

            // Table is only reported; AddToTable always inserts at the first closing table tag.
            position.Table = 1;
            return true;
        }

        public bool ContainsText(string text)
        {
            return this.Html.Contains(text);
        }

        public bool IsWriteProtected()
        {
            // Only the template file's read-only flag is checked, so a blank page is never
            // write-protected.
            return !string.IsNullOrEmpty(this.templatePath) && new FileInfo(this.templatePath).IsReadOnly;
        }

        public void AddToTable(ref TableInsertPosition position, string picturePath, IList<string> lines)
        {
            // Inserting before the first "</table" appends the row to the first table, with the
            // picture in one cell and the lines in the next.
            this.Insert(
                this.Html.IndexOf("</table", StringComparison.OrdinalIgnoreCase),
                "<tr><td>" + this.GetPictureHtml(picturePath) + "</td><td>" + GetLinesHtml(lines) + "</td></tr>\n");
            // Row only counts the rows added; it does not affect where the HTML goes.
            position.Row++;
        }

        public void Add(string picturePath, IList<string> lines, string beforeText)
        {
            // With no mark, the block goes before the last body end tag. With a mark, it goes
            // before the first exact occurrence, so successive screenshots line up in order in
            // front of it.
            int index = beforeText == null
                ? this.Html.LastIndexOf("</body", StringComparison.OrdinalIgnoreCase)
                : this.Html.IndexOf(beforeText, StringComparison.Ordinal);
            this.Insert(index < 0 ? this.Html.Length : index, "<div>" + this.GetPictureHtml(picturePath) + GetLinesHtml(lines) + "</div>\n");
        }

        public void ReplaceText(string text, string replacement)
        {
            // Replaces every occurrence, ordinal and case-sensitive.
            this.Html = this.Html.Replace(text, replacement);
        }

        public virtual void Save(string path)
        {
            // The folder goes beside the page's full path, under the unescaped name that the links
            // point to.
            string folder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), Uri.UnescapeDataString(this.PictureFolder));
            Directory.CreateDirectory(folder);
            for (int i = 0; i < this.Pictures.Count; i++)
            {
                // Existing files are overwritten, so saving again to the same place replaces the
                // pictures.
                File.Copy(this.Pictures[i], Path.Combine(folder, GetPictureName(i)), true);
            }

            File.WriteAllText(path, this.Html, Encoding.UTF8);
        }

        public void Dispose()
        {
        }

        protected static string GetPictureName(int index)
        {
            return "image" + (index + 1) + ".png";
        }

        private static string GetLinesHtml(IList<string> lines)
        {
            // Each line is encoded before the "\n" replacement, so the inserted line breaks are
            // not escaped. Each line becomes its own paragraph, and an empty list gives an empty
            // string.
            return string.Concat(lines.Select(line => "<p>" + WebUtility.HtmlEncode(line).Replace("\n", "<br/>") + "</p>"));
        }

        private string GetPictureHtml(string picturePath)
        {
            // The picture is added first, so Count - 1 is its own index: the first picture links
            // to image1.png.
            this.Pictures.Add(picturePath);
            return "<p><img src=\"" + this.PictureFolder + "/" + GetPictureName(this.Pictures.Count - 1) + "\" alt=\"\"/></p>";
        }

        private void Insert(int index, string html)
        {
            this.Html = this.Html.Insert(index, html);
        }
    }
}
