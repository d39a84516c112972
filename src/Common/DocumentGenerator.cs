using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Common.Interfaces;
using Docu_Generator.Common.Model;
using Docu_Generator.Localization;

namespace Docu_Generator.Common
{
    /// <summary>
    /// Writes a scenario's screenshots into a document of the kind its factory makes.
    /// </summary>
    public class DocumentGenerator
    {
        private readonly Func<string, string, IDocument> createDocument;

        /// <param name="createDocument">Makes the document from the template path and the result's name.</param>
        public DocumentGenerator(Func<string, string, IDocument> createDocument)
        {
            this.createDocument = createDocument;
        }

        /// <summary>
        /// Places each screenshot, with its annotation and the texts the options ask for, at the
        /// template's table, else at its ScrMark text, else at the end, and saves the document.
        /// A locked result file throws IOException before anything is done.
        /// </summary>
        public void GenerateReport(
            IEnumerable<ScreenshotItem> items,
            string templatePath,
            string resultPath,
            bool isShowMousePosition,
            bool isSaveUserAction,
            bool isShowStartedApplicationInfo,
            bool isShowContentOfEditFields)
        {
            if (File.Exists(resultPath))
            {
                File.Open(resultPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            }

            using (var document = this.createDocument(templatePath, Path.GetFileNameWithoutExtension(resultPath)))
            {
                var position = default(TableInsertPosition);
                bool isTable = document.GetTable(ref position);
                string mark = !isTable && document.ContainsText(GeneralConfiguration.ScrMark) ? GeneralConfiguration.ScrMark : null;

                foreach (var item in items)
                {
                    var lines = new List<string>();
                    string annotation = item.HasAnnotation ? GetRtfText(item.Annotation) : string.Empty;
                    if (annotation.Length > 0)
                    {
                        lines.Add(annotation);
                    }

                    AddLine(lines, isSaveUserAction, "Document.UserAction", item.UserAction);
                    AddLine(lines, isShowStartedApplicationInfo, "Document.StartedApplication", item.ApplicationName, item.ApplicationPath);
                    AddLine(lines, isShowContentOfEditFields, "Document.EditFieldContent", item.EditFieldContent);

                    string picture = isShowMousePosition ? MarkMousePosition(item) : item.Source;
                    if (isTable)
                    {
                        document.AddToTable(ref position, picture, lines);
                    }
                    else
                    {
                        document.Add(picture, lines, mark);
                    }
                }

                if (mark != null)
                {
                    document.ReplaceText(mark, string.Empty);
                }

                document.Save(resultPath);
            }
        }

        /// <summary>
        /// The plain text of an RTF annotation: groups of fonts, colours and the like are left
        /// out, \par and \line give line breaks, \'hh and \uN give their characters.
        /// </summary>
        internal static string GetRtfText(string rtf)
        {
            var text = new StringBuilder();
            var skippedGroups = new Stack<bool>();
            bool skip = false;
            for (int i = 0; i < rtf.Length; i++)
            {
                char c = rtf[i];
                if (c == '{')
                {
                    skippedGroups.Push(skip);
                }
                else if (c == '}')
                {
                    skip = skippedGroups.Count > 0 && skippedGroups.Pop();
                }
                else if (c != '\\')
                {
                    if (!skip && c != '\r' && c != '\n')
                    {
                        text.Append(c);
                    }
                }
                else if (++i < rtf.Length && rtf[i] == '\'')
                {
                    if (!skip)
                    {
                        text.Append((char)Convert.ToInt32(rtf.Substring(i + 1, 2), 16));
                    }

                    i += 2;
                }
                else if (i < rtf.Length && !char.IsLetter(rtf[i]))
                {
                    skip |= rtf[i] == '*';
                    if (!skip && "\\{}".IndexOf(rtf[i]) >= 0)
                    {
                        text.Append(rtf[i]);
                    }
                }
                else
                {
                    int start = i;
                    while (i < rtf.Length && char.IsLetter(rtf[i]))
                    {
                        i++;
                    }

                    string word = rtf.Substring(start, i - start);
                    int numberStart = i;
                    while (i < rtf.Length && (char.IsDigit(rtf[i]) || (i == numberStart && rtf[i] == '-')))
                    {
                        i++;
                    }

                    string number = rtf.Substring(numberStart, i - numberStart);

                    // A space ends the word and is its own; any other character is read again.
                    if (i >= rtf.Length || rtf[i] != ' ')
                    {
                        i--;
                    }

                    if (word == "fonttbl" || word == "colortbl" || word == "stylesheet" || word == "info" || word == "pict")
                    {
                        skip = true;
                    }
                    else if (!skip && (word == "par" || word == "line"))
                    {
                        text.Append('\n');
                    }
                    else if (!skip && word == "tab")
                    {
                        text.Append('\t');
                    }
                    else if (!skip && word == "u")
                    {
                        text.Append((char)short.Parse(number));

                        // The character that stands in for it where Unicode is not read.
                        i += i + 2 < rtf.Length && rtf[i + 1] == '\\' && rtf[i + 2] == '\'' ? 4 : 1;
                    }
                }
            }

            return text.ToString().Trim();
        }

        private static void AddLine(List<string> lines, bool isShown, string formatKey, params string[] values)
        {
            if (isShown && !string.IsNullOrEmpty(values[0]))
            {
                lines.Add(string.Format(TranslationManager.Instance[formatKey], values));
            }
        }

        /// <summary>
        /// Draws a red ring around the mouse position on a copy of the picture.
        /// </summary>
        private static string MarkMousePosition(ScreenshotItem item)
        {
            string path = StorageManager.GetNewScreenshotPath();
            using (var picture = new Bitmap(item.Source))
            using (var graphics = Graphics.FromImage(picture))
            using (var pen = new Pen(Color.Red, 3))
            {
                graphics.DrawEllipse(pen, item.MousePosition.X - 12, item.MousePosition.Y - 12, 24, 24);
                picture.Save(path, ImageFormat.Png);
            }

            return path;
        }
    }
}
