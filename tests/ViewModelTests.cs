/*
 * Tests the view models of the start screen and of the save-options dialogs. On the start screen
 * it checks the hover texts and the recent scenario list. In the save options it checks the choice
 * of formats, the template remembered for each format, the cleaning and checking of the template
 * path, and the background check that tells whether a template can take screenshots. Settings that
 * seed the dialogs are shared statics, so each test sets them first.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Docu_Generator.Common;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Localization;
using Docu_Generator.ViewModel;
using Xunit;

namespace DocuGenerator.Tests
{
    public class ViewModelTests
    {
        [Fact]
        public void StartScreenDescribesTheHoveredButtonAndListsRecentScenarios()
        {
            using (var folder = new TestFolder())
            {
                string older = folder.File("older.dscn");
                string setup = folder.File("setup.dscn");
                // Added oldest first; the list shows the newest first, each entry a file name
                // paired with its full path.
                RecentFilesManager.Add(older);
                RecentFilesManager.Add(setup);
                var viewModel = new SelectModeViewModel();
                var texts = TranslationManager.Instance;
                // With nothing hovered, the description is the program's short info; each
                // mouse-entered command swaps in its button's text, and leaving the window
                // restores it.
                Assert.Equal(texts["SelectModeView.DocoGeneratorShortInfo"], viewModel.ButtonDescription);

                viewModel.RecordDocumentMouseEnteredCommand.Execute(null);
                Assert.Equal(texts["SelectModeView.RecordButtonShortInfo"], viewModel.ButtonDescription);
                viewModel.OpenScenarioMouseEnteredCommand.Execute(null);
                Assert.Equal(texts["SelectModeView.OpenScenarioButtonShortInfo"], viewModel.ButtonDescription);
                viewModel.RecentFilesMouseEnteredCommand.Execute(null);
                Assert.Equal(texts["SelectModeView.RecentFilesButtonShortInfo"], viewModel.ButtonDescription);
                viewModel.WindowMouseLeaveCommand.Execute(null);
                Assert.Equal(texts["SelectModeView.DocoGeneratorShortInfo"], viewModel.ButtonDescription);

                Assert.Equal(
                    new[] { new KeyValuePair<string, string>("setup.dscn", setup), new KeyValuePair<string, string>("older.dscn", older) },
                    viewModel.RecentFiles);
            }
        }

        [Fact]
        public void SaveOptionsSwitchFormatsAndRememberEachFormatsTemplate()
        {
            using (var folder = new TestFolder())
            {
                // Seeds the dialog so the HTML side starts from its most recent template, as the
                // checks below expect.
                GeneralConfiguration.IsLastHtmlTemplateEmpty = false;
                GeneralConfiguration.IsLastWordTemplateEmpty = true;
                string htmlTemplate = folder.File("recent.html", "<html><body>[SCR]</body></html>");
                RecentTemplateManager.Add(htmlTemplate, true);

                // Word is missing here, so the web page is the format first chosen.
                var viewModel = new FirstSaveOptionsViewModel(null);
                Assert.True(viewModel.IsHtmlChecked);
                Assert.Equal(htmlTemplate, viewModel.TemplatePath);
                Assert.Equal(htmlTemplate, viewModel.SelectedRecentTemplate);
                Assert.True(viewModel.IsDscnCheckBoxVisible);
                // A second argument of true hides the scenario-file check box.
                Assert.False(new FirstSaveOptionsViewModel(null, true).IsDscnCheckBoxVisible);

                // Without the scenario file, checking Word unchecks the web page and shows Word's
                // own recent list, here empty.
                viewModel.IsWordChecked = true;
                Assert.False(viewModel.IsHtmlChecked);
                Assert.Empty(viewModel.RecentTemplates);
                viewModel.TemplatePath = string.Empty;

                // Going back to the web page brings back its template, though the path was blanked
                // while Word was chosen; Word in turn gets back the empty path it was left with.
                viewModel.IsHtmlChecked = true;
                Assert.False(viewModel.IsWordChecked);
                Assert.Equal(htmlTemplate, viewModel.TemplatePath);

                viewModel.IsWordChecked = true;
                Assert.Equal(string.Empty, viewModel.TemplatePath);

                // Beside a scenario file, Word and the web page no longer exclude each other.
                viewModel.IsDscnChecked = true;
                // Checking the scenario file unchecks Word.
                Assert.False(viewModel.IsWordChecked);
                viewModel.IsHtmlChecked = true;
                viewModel.IsWordChecked = true;
                Assert.True(viewModel.IsHtmlChecked);
            }
        }

        [Fact]
        public void TemplatePathDropsQuotesAndMarksAnEmptyOrMissingPath()
        {
            using (var folder = new TestFolder())
            {
                // The first recent template is gone: the dialog opens with it marked missing.
                GeneralConfiguration.IsLastHtmlTemplateEmpty = false;
                RecentTemplateManager.Add(folder.File("gone.html"), true);
                var viewModel = new FirstSaveOptionsViewModel(null);
                Assert.False(viewModel.IsValidPath);
                string template = folder.File("t.html", "<html><body>[SCR]</body></html>");

                // The quoted path must come back without its quotes, and the check it starts must
                // pass for a template holding the mark.
                TestFolder.RunTemplateCheck(viewModel, () => viewModel.TemplatePath = "\"" + template + "\"");
                Assert.Equal(template, viewModel.TemplatePath);
                Assert.True(viewModel.IsValidPath);

                // An empty path counts as valid, with IsEmptyPath to tell it apart.
                viewModel.TemplatePath = string.Empty;
                Assert.True(viewModel.IsValidPath);
                Assert.True(viewModel.IsEmptyPath);

                viewModel.TemplatePath = folder.File("missing.html");
                Assert.False(viewModel.IsValidPath);
                // A missing file is only invalid: no check flag is raised for it.
                Assert.False(viewModel.IsNoScr || viewModel.IsWriteProtected || viewModel.IsAnalyzing);

                // Save blanks the invalid path and stores the content options.
                viewModel.IsSaveUserAction = false;
                viewModel.SaveCommand.Execute(null);
                Assert.Equal(string.Empty, viewModel.TemplatePath);
                Assert.False(GeneralConfiguration.IsSaveUserAction);
                // Put back and saved, since Save stored the option for later tests.
                GeneralConfiguration.IsSaveUserAction = true;
                GeneralConfiguration.Save();
            }
        }

        [Fact]
        public void TemplateCheckTellsAMarkOrTableFromNoMarkAndWriteProtection()
        {
            using (var folder = new TestFolder())
            {
                string marked = folder.File("marked.html", "<html><body><p>" + GeneralConfiguration.ScrMark + "</p></body></html>");

                // The check of the preselected recent template, started first, leaves the passed
                // missing path invalid, and Save does not store it.
                GeneralConfiguration.IsLastWordTemplateEmpty = false;
                RecentTemplateManager.Add(marked, true);
                string missing = folder.File("missing.html");
                var viewModel = new SaveOptionsViewModel(missing, true);
                // The pause gives the background check of the preselected template time to end
                // before the path is read.
                Thread.Sleep(1000);
                Assert.False(viewModel.IsValidPath);
                viewModel.SaveCommand.Execute(null);
                Assert.DoesNotContain(missing, RecentTemplateManager.GetRecentFiles(true));

                string table = folder.File("table.html", "<html><body><table><tr><td>Step</td></tr></table></body></html>");
                string plain = folder.File("plain.html", "<html><body><p>Intro</p></body></html>");
                string readOnly = folder.File("readonly.html", "<html><body><p>Intro</p></body></html>");
                // A read-only file with no mark, so the last check shows write protection taking
                // the place of the no-mark result.
                File.SetAttributes(readOnly, FileAttributes.ReadOnly);

                // A template with the mark or with a table passes; one with neither sets IsNoScr.
                foreach (var suitable in new[] { marked, table })
                {
                    TestFolder.RunTemplateCheck(viewModel, () => viewModel.TemplatePath = suitable);
                    Assert.False(viewModel.IsNoScr || viewModel.IsWriteProtected || viewModel.IsAnalyzing);
                }

                TestFolder.RunTemplateCheck(viewModel, () => viewModel.TemplatePath = plain);
                Assert.True(viewModel.IsNoScr);
                Assert.False(viewModel.IsWriteProtected);

                TestFolder.RunTemplateCheck(viewModel, () => viewModel.TemplatePath = readOnly);
                Assert.True(viewModel.IsWriteProtected);
                Assert.False(viewModel.IsNoScr);
            }
        }
    }
}
