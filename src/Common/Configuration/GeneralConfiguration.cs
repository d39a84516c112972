/*
 * Keeps the user's settings as public static properties. Each property first takes its default,
 * then takes the value from an XML file in the roaming application-data folder when the class is
 * first used. Save and Load both walk the same reflected set of settable properties, so a property
 * gets stored just by having a public setter. Lists of texts are written as Item child elements,
 * and every other value as the element's text, which is read back through Convert.ChangeType with
 * the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Docu_Generator.Common.Configuration
{
    /// <summary>
    /// The user's settings. They are read from the user's settings file when first used and
    /// written back by Save; every public static property with a setter is stored.
    /// </summary>
    public static class GeneralConfiguration
    {
        private static readonly string SettingsFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Docu Generator", "Settings.xml");

        /// <summary>
        /// Property initializers run before this body, so values read from the file overwrite the
        /// defaults rather than the other way round.
        /// </summary>
        static GeneralConfiguration()
        {
            Load();
        }

        // Begin keys are texts of HotKeysConfigurationViewModel.BeginKeys, end keys are key names.
        public static string HotKeysBkStartRecord { get; set; } = "Alt + Ctrl";

        /// <summary>
        /// Hook.FindHotKey compares an end key with the pressed key's name ignoring case, but a
        /// begin key must equal the held-modifier text exactly.
        /// </summary>
        public static string HotKeysEkStartRecord { get; set; } = "R";

        public static string HotKeysBkStopRecord { get; set; } = "Alt + Ctrl";

        public static string HotKeysEkStopRecord { get; set; } = "S";

        public static string HotKeysBkPauseRecord { get; set; } = "Alt + Ctrl";

        public static string HotKeysEkPauseRecord { get; set; } = "P";

        /// <summary>The begin key held while clicking to take a screenshot.</summary>
        public static string HotKeysMakeFreeSnapshot { get; set; } = "Ctrl";

        /// <summary>
        /// This pair is checked after the start, stop and pause pairs, so a screenshot pair equal
        /// to one of them never fires as a screenshot.
        /// </summary>
        public static string HotKeysBkScrn { get; set; } = "Alt + Ctrl";

        public static string HotKeysEkScrn { get; set; } = "C";

        public static string HotKeysBkAnnotation { get; set; } = "Alt + Ctrl";

        public static string HotKeysEkAnnotation { get; set; } = "A";

        /// <summary>Every click takes a screenshot, with no key held.</summary>
        public static bool IsNoneKeySnapshotOn { get; set; }

        public static bool IsShowMousePosition { get; set; } = true;

        public static bool IsSaveUserAction { get; set; } = true;

        public static bool IsShowStartedApplicationInfo { get; set; } = true;

        public static bool IsShowContentOfEditFields { get; set; } = true;

        public static bool IsLastWordTemplateEmpty { get; set; }

        public static bool IsLastHtmlTemplateEmpty { get; set; }

        /// <summary>The text in a template where the screenshots go.</summary>
        public static string ScrMark { get; set; } = "[SCR]";

        public static string PurchaseLink { get; set; } = string.Empty;

        public static string LicenseAgreement { get; set; } = string.Empty;

        public static string UserGuide { get; set; } = string.Empty;

        public static string HelpUrl { get; set; } = string.Empty;

        public static string SupportMail { get; set; } = string.Empty;

        public static string SupportPortalUrl { get; set; } = string.Empty;

        public static string ProductWebsiteUrl { get; set; } = string.Empty;

        public static string SerialKey { get; set; } = string.Empty;

        /// <summary>
        /// RecentFilesManager.AddTo keeps this list to at most ten entries, newest first, and saves
        /// after each change.
        /// </summary>
        public static List<string> RecentFiles { get; set; } = new List<string>();

        public static List<string> RecentWordTemplates { get; set; } = new List<string>();

        public static List<string> RecentHtmlTemplates { get; set; } = new List<string>();

        /// <summary>The folder of the program's assembly.</summary>
        public static string AssemblyDirectory => Path.GetDirectoryName(typeof(GeneralConfiguration).Assembly.Location);

        /// <summary>
        /// This is rebuilt by reflection on each use; AssemblyDirectory has no setter and so is
        /// left out.
        /// </summary>
        private static IEnumerable<PropertyInfo> StoredProperties =>
            typeof(GeneralConfiguration).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.CanWrite);

        public static void Save()
        {
            // A null text is written as an empty element and so reads back as an empty text.
            var settings = new XElement(
                "Settings",
                StoredProperties.Select(p => p.GetValue(null) is List<string> list
                    ? new XElement(p.Name, list.Select(item => new XElement("Item", item)))
                    : new XElement(p.Name, p.GetValue(null))));

            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            settings.Save(SettingsFile);
        }

        /// <summary>
        /// Reads the stored settings; a setting the file lacks keeps its value.
        /// </summary>
        internal static void Load()
        {
            if (!File.Exists(SettingsFile))
            {
                return;
            }

            // A file that is not well-formed XML throws here, and when this runs from the static
            // constructor that surfaces as a TypeInitializationException.
            var settings = XElement.Load(SettingsFile);
            foreach (var property in StoredProperties)
            {
                var element = settings.Element(property.Name);
                if (element != null)
                {
                    // A list is replaced by a new instance rather than filled in place. A new
                    // stored property must be List<string> or a type Convert.ChangeType can build
                    // from text, such as bool or string.
                    property.SetValue(null, property.PropertyType == typeof(List<string>)
                        ? element.Elements("Item").Select(item => item.Value).ToList()
                        : Convert.ChangeType(element.Value, property.PropertyType, CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
