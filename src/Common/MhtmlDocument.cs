using System;
using System.IO;
using System.Text;

namespace Docu_Generator.Common
{
    /// <summary>
    /// A web archive: the page and its pictures in one MIME multipart/related file.
    /// </summary>
    public class MhtmlDocument : HtmlDocument
    {
        private const string Boundary = "----=_NextPart_DocuGenerator";

        public MhtmlDocument(string templatePath, string name)
            : base(templatePath, name)
        {
        }

        /// <summary>
        /// Each part's Content-Location is the address its link resolves to from the page's.
        /// </summary>
        public override void Save(string path)
        {
            var mime = new StringBuilder();
            mime.Append("MIME-Version: 1.0\r\nContent-Type: multipart/related; boundary=\"" + Boundary + "\"; type=\"text/html\"\r\n\r\n");
            // The page is the first part, matching the type="text/html" given in the header.
            AppendPart(mime, "text/html; charset=\"utf-8\"", "file:///index.htm", Encoding.UTF8.GetBytes(this.Html));
            for (int i = 0; i < this.Pictures.Count; i++)
            {
                AppendPart(mime, "image/png", "file:///" + this.PictureFolder + "/" + GetPictureName(i), File.ReadAllBytes(this.Pictures[i]));
            }

            mime.Append("--" + Boundary + "--\r\n");
            // Headers and base64 are plain ASCII, and PictureFolder is already escaped, so ASCII
            // loses no characters.
            File.WriteAllText(path, mime.ToString(), Encoding.ASCII);
        }

        private static void AppendPart(StringBuilder mime, string contentType, string location, byte[] content)
        {
            mime.Append("--" + Boundary + "\r\nContent-Type: " + contentType + "\r\nContent-Transfer-Encoding: base64\r\n");
            mime.Append("Content-Location: " + location + "\r\n\r\n");
            // InsertLineBreaks wraps the base64 every 76 characters. The blank line that follows
            // separates the part from the next boundary.
            mime.Append(Convert.ToBase64String(content, Base64FormattingOptions.InsertLineBreaks) + "\r\n\r\n");
        }
    }
}
