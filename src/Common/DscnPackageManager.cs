/*
 * Saves the screenshots held in ScreenshotRepository into one ZIP archive and loads them back.
 * Saving copies each item's picture into the archive as images/n.png, with n counting from 1, and
 * writes the item's fields as attributes of a Screenshot element in scenario.xml. Loading reads
 * scenario.xml first, extracts each picture it names to a new temp path from StorageManager, and
 * adds one item per element in document order. The two methods must agree on the entry name and on
 * every attribute name.
 */
using System.Drawing;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Xml.Linq;
using Docu_Generator.Common.Model;

namespace Docu_Generator.Common
{
    /// <summary>
    /// Writes the scenario into one .dscn file, a ZIP archive of the pictures and scenario.xml
    /// with the screenshots' fields, and reads it back.
    /// </summary>
    public static class DscnPackageManager
    {
        private const string ScenarioEntry = "scenario.xml";

        public static void SaveDscnPackage(string fileName)
        {
            // File.Create replaces any existing file. The archive owns the stream and writes its
            // central directory on disposal, so the file is only complete when this block ends.
            using (var archive = new ZipArchive(File.Create(fileName), ZipArchiveMode.Create))
            {
                var scenario = new XElement("Scenario");
                foreach (var item in ScreenshotRepository.Instance.Items)
                {
                    // The number is the count of Screenshot elements already added, so it must be
                    // taken before scenario.Add below. The first item gets images/1.png, the
                    // second images/2.png.
                    string picture = "images/" + (scenario.Elements().Count() + 1) + ".png";
                    // Reads the file at item.Source; if that file is missing, this throws and the
                    // save stops.
                    archive.CreateEntryFromFile(item.Source, picture);
                    scenario.Add(new XElement(
                        "Screenshot",
                        new XAttribute("Picture", picture),
                        new XAttribute("X", item.MousePosition.X),
                        new XAttribute("Y", item.MousePosition.Y),
                        GetAttribute("Annotation", item.Annotation),
                        GetAttribute("UserAction", item.UserAction),
                        GetAttribute("ApplicationName", item.ApplicationName),
                        GetAttribute("ApplicationPath", item.ApplicationPath),
                        GetAttribute("EditFieldContent", item.EditFieldContent)));
                }

                // scenario.xml is written after all the pictures. Load finds entries by name, so
                // their order in the archive does not matter.
                using (var stream = archive.CreateEntry(ScenarioEntry).Open())
                {
                    scenario.Save(stream);
                }
            }
        }

        /// <summary>
        /// Clears the repository and fills it from the file, the pictures put into
        /// StorageManager's folder.
        /// </summary>
        public static void LoadDscnPackage(string fileName)
        {
            // The repository is cleared before the file is opened, so a file that cannot be read
            // leaves the repository empty.
            ScreenshotRepository.Instance.Clear();
            using (var archive = ZipFile.OpenRead(fileName))
            {
                XElement scenario;
                // GetEntry returns null when there is no entry of that name, so a file without
                // scenario.xml fails here.
                using (var stream = archive.GetEntry(ScenarioEntry).Open())
                {
                    scenario = XElement.Load(stream);
                }

                foreach (var screenshot in scenario.Elements("Screenshot"))
                {
                    string source = StorageManager.GetNewScreenshotPath();
                    // Each picture gets a fresh GUID path, so ExtractToFile never meets an
                    // existing file, and the items stay valid after the archive is closed.
                    archive.GetEntry((string)screenshot.Attribute("Picture")).ExtractToFile(source);
                    // Casting a missing attribute to string gives null, so absent text fields come
                    // back as null. The int casts for X and Y throw if those attributes are
                    // missing.
                    ScreenshotRepository.Instance.Add(new ScreenshotItem
                    {
                        Source = source,
                        MousePosition = new Point((int)screenshot.Attribute("X"), (int)screenshot.Attribute("Y")),
                        Annotation = (string)screenshot.Attribute("Annotation"),
                        UserAction = (string)screenshot.Attribute("UserAction"),
                        ApplicationName = (string)screenshot.Attribute("ApplicationName"),
                        ApplicationPath = (string)screenshot.Attribute("ApplicationPath"),
                        EditFieldContent = (string)screenshot.Attribute("EditFieldContent")
                    });
                }
            }
        }

        /// <summary>A field that is null is left out, so it reads back as null.</summary>
        private static XAttribute GetAttribute(string name, string value)
        {
            // XElement ignores null content, so a null attribute is simply left out.
            return value == null ? null : new XAttribute(name, value);
        }
    }
}
