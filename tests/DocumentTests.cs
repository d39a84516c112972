/*
 * Tests document output built from screenshot items: the HTML page with the texts the options ask
 * for and the mouse marked on each picture, where a template takes the pictures, the single-file
 * web archive, the scenario file round trip, and a locked result file. MakeItems gives two white
 * pictures with known fields, and Generate runs the HTML generator with every text option set to
 * one flag and returns the page it wrote.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Docu_Generator.Common;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Common.Model;
using Xunit;

namespace DocuGenerator.Tests
{
    public class DocumentTests
    {
        /// <summary>
        /// RTF as an annotation would hold it: two paragraphs, the first with a cp1252 escape for é
        /// and a Unicode escape for the euro sign. The test checks that both are decoded and that
        /// the paragraphs become one p element split by br.
        /// </summary>
        private const string Annotation =
            @"{\rtf1\ansi\ansicpg1252\uc1\htmautsp\deff2{\fonttbl{\f0\fcharset0 Times New Roman;}{\f2\fcharset0 Segoe UI;}}" +
            @"{\colortbl\red0\green0\blue0;\red255\green255\blue255;}\loch\hich\dbch\pard\plain\ltrpar\itap0{\lang1033\fs18\f2\cf0 \cf0\ql" +
            "{\\f2 {\\ltrch Click Caf\\'e9 \\u8364?}\\li0\\ri0\\sa0\\sb0\\fi0\\ql\\par}\r\n{\\f2 {\\ltrch Second line}\\li0\\ri0\\sa0\\sb0\\fi0\\ql\\par}}}";

        [Fact]
        public void WebPageHoldsEachScreenshotWithTheTextsTheOptionsAskFor()
        {
            using (var folder = new TestFolder())
            {
                var items = MakeItems(folder);

                string all = Generate(folder, items, string.Empty, "all.html", true);
                // The euro sign may come out as the character or as an entity, so both are
                // accepted.
                Assert.Matches("<p>Click Caf&#233; (€|&#8364;)<br/>Second line</p>", all);
                Assert.Contains("Action: Left click", all);
                Assert.Contains(@"Application: notepad (C:\Windows\notepad.exe)", all);
                Assert.Contains("Edit field: hello", all);
                var sources = Regex.Matches(all, "<img src=\"([^\"]+)\"").Cast<Match>().Select(match => match.Groups[1].Value).ToList();
                // Pictures are copied into a folder named after the result file plus _files and
                // are numbered in order.
                Assert.Equal(new[] { "all_files/image1.png", "all_files/image2.png" }, sources);
                using (var marked = new Bitmap(folder.File("all_files/image1.png")))
                {
                    // The mouse position is (50, 30); the pixel 12 to its right is expected to be
                    // strongly red on the white picture, so a mark reaching that far was drawn.
                    Color ring = marked.GetPixel(62, 30);
                    Assert.True(ring.R > 200 && ring.G < 80, "the mouse position is marked");
                }

                // All options off: the annotation stays, the labelled fields go, and the first
                // picture is copied byte for byte, so no mouse mark is drawn.
                string none = Generate(folder, items, string.Empty, "none.html", false);
                Assert.Contains("Second line", none);
                Assert.DoesNotContain("Action:", none);
                Assert.DoesNotContain("Application:", none);
                Assert.DoesNotContain("Edit field:", none);
                Assert.Equal(File.ReadAllBytes(items[0].Source), File.ReadAllBytes(folder.File("none_files/image1.png")));
            }
        }

        [Fact]
        public void ScreenshotsGoToTheTemplatesTableElseItsMarkElseTheEnd()
        {
            using (var folder = new TestFolder())
            {
                var items = MakeItems(folder);
                string table = folder.File("table.html", "<html><body><table><tr><td>Step</td></tr></table><p>After</p></body></html>");
                string marked = folder.File("marked.html", "<html><body><p>Before</p><div>" + GeneralConfiguration.ScrMark + "</div><p>After</p></body></html>");
                string plain = folder.File("plain.html", "<html><body><p>Intro</p></body></html>");

                string inTable = Generate(folder, items, table, "table-result.html", false);
                // With a table, each picture is expected in a new row after the template's rows.
                // Newlines are removed so the pattern can span the page's lines.
                Assert.Matches("<td>Step</td></tr><tr><td><p><img src=\"table-result_files/image1.png\".*<tr>.*image2.png.*</table><p>After", inTable.Replace("\n", string.Empty));

                string atMark = Generate(folder, items, marked, "marked-result.html", false);
                // With the mark, the mark itself is replaced by the pictures, which stay inside
                // its div.
                Assert.DoesNotContain(GeneralConfiguration.ScrMark, atMark);
                Assert.Matches("<p>Before</p><div>.*image1.png.*image2.png.*</div><p>After</p>", atMark.Replace("\n", string.Empty));

                string atEnd = Generate(folder, items, plain, "plain-result.html", false);
                // With neither a table nor the mark, the pictures go after the template's content,
                // before the body ends.
                Assert.Matches("<p>Intro</p>.*image1.png.*image2.png.*</body>", atEnd.Replace("\n", string.Empty));
            }
        }

        [Fact]
        public void WebArchiveHoldsThePageAndItsPicturesInOneFile()
        {
            using (var folder = new TestFolder())
            {
                var items = MakeItems(folder);
                string result = folder.File("Guide.mht");
                // The generator takes a factory from template path and result name to the document
                // class; here it makes the MHTML one.
                new DocumentGenerator((template, name) => new MhtmlDocument(template, name))
                    .GenerateReport(items, string.Empty, result, false, true, true, true);

                string mime = File.ReadAllText(result);
                Assert.StartsWith("MIME-Version: 1.0\r\nContent-Type: multipart/related;", mime);
                // Each part runs from its Content-Location header to the blank line after its
                // base64 body; it is decoded and keyed by location.
                var parts = Regex.Matches(mime, "Content-Location: (\\S+)\r\n\r\n([A-Za-z0-9+/=\r\n]+?)\r\n\r\n").Cast<Match>()
                    .ToDictionary(match => match.Groups[1].Value, match => Convert.FromBase64String(match.Groups[2].Value));
                // Three parts are expected, the page and the two pictures; the page still names
                // the _files folder, but that folder must not be left on disk.
                Assert.Equal(3, parts.Count);
                Assert.Contains("<img src=\"Guide_files/image2.png\"", Encoding.UTF8.GetString(parts["file:///index.htm"]));
                Assert.Equal(File.ReadAllBytes(items[1].Source), parts["file:///Guide_files/image2.png"]);
                Assert.False(Directory.Exists(folder.File("Guide_files")));
            }
        }

        [Fact]
        public void ScenarioFileKeepsEveryFieldOfEveryScreenshot()
        {
            using (var folder = new TestFolder())
            {
                var items = MakeItems(folder);
                // A trailing line break checks that annotations are stored without trimming.
                items[0].Annotation += "\r\n";
                items.ForEach(ScreenshotRepository.Instance.Add);
                string scenario = folder.File("Guide.dscn");
                // SaveDscnPackage takes only the path, so it saves what the repository holds.
                DscnPackageManager.SaveDscnPackage(scenario);

                var removed = new List<ScreenshotItem>();
                EventHandler onRemoved = (s, e) => removed.Add(((ScreenshotArgs)e).Item);
                ScreenshotRepository.Instance.ScreenshotRemoved += onRemoved;
                // Loading replaces the repository content: each old item is expected to raise
                // ScreenshotRemoved, in order.
                DscnPackageManager.LoadDscnPackage(scenario);
                ScreenshotRepository.Instance.ScreenshotRemoved -= onRemoved;

                Assert.Equal(items, removed);
                var loaded = ScreenshotRepository.Instance.Items;
                Assert.Equal(2, loaded.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    // Loaded pictures are copies in the program's screenshot folder, equal in
                    // bytes to the saved ones.
                    Assert.StartsWith(StorageManager.ScreenshotFolder, loaded[i].Source);
                    Assert.Equal(File.ReadAllBytes(items[i].Source), File.ReadAllBytes(loaded[i].Source));
                    Assert.Equal(items[i].Annotation, loaded[i].Annotation);
                    Assert.Equal(items[i].MousePosition, loaded[i].MousePosition);
                    Assert.Equal(items[i].UserAction, loaded[i].UserAction);
                    Assert.Equal(items[i].ApplicationName, loaded[i].ApplicationName);
                    Assert.Equal(items[i].ApplicationPath, loaded[i].ApplicationPath);
                    Assert.Equal(items[i].EditFieldContent, loaded[i].EditFieldContent);
                }
            }
        }

        [Fact]
        public void LockedResultFileGivesIOException()
        {
            using (var folder = new TestFolder())
            {
                string result = folder.File("Guide.html", "in use");
                // Opening with FileShare.None holds the file so the generator cannot write it; the
                // IOException is expected to reach the caller.
                using (File.Open(result, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    Assert.Throws<IOException>(() => new DocumentGenerator((template, name) => new HtmlDocument(template, name))
                        .GenerateReport(MakeItems(folder), string.Empty, result, true, true, true, true));
                }
            }
        }

        private static List<ScreenshotItem> MakeItems(TestFolder folder)
        {
            return new List<ScreenshotItem>
            {
                new ScreenshotItem
                {
                    Source = folder.Picture("first.png"), Annotation = Annotation, MousePosition = new Point(50, 30), UserAction = "Left click",
                    ApplicationName = "notepad", ApplicationPath = @"C:\Windows\notepad.exe", EditFieldContent = "hello"
                },
                new ScreenshotItem { Source = folder.Picture("second.png"), MousePosition = new Point(10, 10), UserAction = "Screenshot key" }
            };
        }

        private static string Generate(TestFolder folder, List<ScreenshotItem> items, string template, string resultName, bool isShown)
        {
            string result = folder.File(resultName);
            // The same flag goes to all four option arguments.
            new DocumentGenerator((templatePath, name) => new HtmlDocument(templatePath, name))
                .GenerateReport(items, template, result, isShown, isShown, isShown, isShown);
            return File.ReadAllText(result);
        }
    }
}
