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
            var keys = code.SelectMany(text => Regex.Matches(text, @"(?:Translate|TranslateFromResource)\(""([^""]+)""\)|(?:Instance|\btm)\[""([^""]+)""\]")
                .Cast<Match>().Select(match => match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value));
            var appTexts = Regex.Matches(File.ReadAllText(Path.Combine(source, "App.xaml")), @"<sys:String x:Key=""(\w+)""/>")
                .Cast<Match>().Select(match => "App." + match.Groups[1].Value);

            var missing = keys.Concat(appTexts).Distinct().Where(key => TranslationManager.Instance[key] == null).ToList();

            Assert.True(keys.Count() > 40);
            Assert.Empty(missing);
            Assert.Equal("Hold Ctrl while you click to take a screenshot.", string.Format(TranslationManager.Instance["RecordScenarioView.FirstTimeInfoHead"], "Ctrl"));
            Assert.Contains("e + f", string.Format(TranslationManager.Instance["TaskbarManager.EveryTimeBalloonText"], "a", "b", "c", "d", "e", "f"));
        }

        private static string FindSourceFolder()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "src", "DocuGenerator.csproj")))
            {
                folder = folder.Parent;
            }

            return Path.Combine(folder.FullName, "src");
        }
    }
}
