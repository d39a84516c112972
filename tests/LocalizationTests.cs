/*
 * Tests the translations: known keys give their English text and unknown ones null, and every key
 * named in the program's source and every text in App.xaml exists and is filled. The source is
 * read from disk, found by walking up from the test's base folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Docu_Generator.Localization;
using Xunit;

namespace DocuGenerator.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void KnownKeysGiveTheirTextAndMissingKeysNull()
        {
            Assert.Equal("Docu Generator", TranslationManager.Instance.Translate("AboutView.FormProductName"));
            Assert.Equal("Pause", TranslationManager.Instance["RecordScenarioView.PauseButton"]);
            Assert.Equal("Register", ResxTranslationProvider.TranslateFromResource("AboutView.ButtonRegister"));
            Assert.Null(TranslationManager.Instance.Translate("No.Such.Key"));
            Assert.Null(TranslationManager.Instance["No.Such.Key"]);
        }

        [Fact]
        public void EveryTextTheProgramNamesIsInTheResources()
        {
            string source = FindSourceFolder();
            var code = Directory.GetFiles(source, "*.cs", SearchOption.AllDirectories).Select(File.ReadAllText);
            // Keys are taken from literal arguments of Translate and TranslateFromResource and
            // from indexers on Instance or a variable named tm; keys built at run time are not
            // found.
            var keys = code.SelectMany(text => Regex.Matches(text, @"(?:Translate|TranslateFromResource)\(""([^""]+)""\)|(?:Instance|\btm)\[""([^""]+)""\]")
                .Cast<Match>().Select(match => match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value));
            string appXaml = File.ReadAllText(Path.Combine(source, "App.xaml"));
            // App.xaml strings that are self-closing or hold only white space.
            var emptyAppTexts = Regex.Matches(appXaml, @"<sys:String x:Key=""(\w+)""\s*(/>|>\s*</)").Cast<Match>().Select(match => match.Groups[1].Value);

            var missing = keys.Distinct().Where(key => TranslationManager.Instance[key] == null).ToList();

            // The counts guard against the patterns matching nothing, which would let the empty
            // checks pass.
            Assert.True(keys.Count() > 40);
            Assert.Empty(missing);
            Assert.True(Regex.Matches(appXaml, "<sys:String ").Count > 50);
            Assert.Empty(emptyAppTexts);
            // The formats are filled with arguments, so their placeholders must be in range; the
            // balloon text takes six.
            Assert.Equal("Hold Ctrl while you click to take a screenshot.", string.Format(TranslationManager.Instance["RecordScenarioView.FirstTimeInfoHead"], "Ctrl"));
            Assert.Contains("e + f", string.Format(TranslationManager.Instance["TaskbarManager.EveryTimeBalloonText"], "a", "b", "c", "d", "e", "f"));
        }

        private static string FindSourceFolder()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Climbs parent folders until one holds src/DocuGenerator.csproj.
            while (!File.Exists(Path.Combine(folder.FullName, "src", "DocuGenerator.csproj")))
            {
                folder = folder.Parent;
            }

            return Path.Combine(folder.FullName, "src");
        }
    }
}
