/*
 * Tests the program's settings: command-line switches read into the session singleton, hot keys
 * kept or stored by the hot-key dialog's view model, the bounded recent lists, and the monitor
 * that raises Close once a file appears. The settings live in statics, so each test sets what it
 * reads and puts back what it changed.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Docu_Generator.Common;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Localization;
using Docu_Generator.ViewModel;
using Xunit;

namespace DocuGenerator.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void CommandLineSwitchesFillTheSessionSettings()
        {
            var session = SessionConfiguration.Instance;
            // Cleared first, so the check below proves that the empty switch set it.
            session.DefaultTempalte = null;

            // Only the first equals sign separates name from value, so ResultPath keeps its "=1"
            // and an empty value gives an empty string. The unknown switch is expected to be
            // skipped, and the slashless "PackageName=Other" to be ignored, leaving Guide.
            session.ParseArguments(new[]
            {
                "/PackageName=Guide", @"/ResultPath=C:\Out=1", "/DefaultTempalte=", @"/AutoCloseFilePath=C:\x\done.txt",
                "/IsDeleteScreenshotQuite=true", "/Unknown=1", "PackageName=Other"
            });

            Assert.Equal("Guide", session.PackageName);
            Assert.Equal(@"C:\Out=1", session.ResultPath);
            Assert.Equal(string.Empty, session.DefaultTempalte);
            Assert.Equal(@"C:\x\done.txt", session.AutoCloseFilePath);
            Assert.True(session.IsDeleteScreenshotQuite);
            session.IsDeleteScreenshotQuite = false;
        }

        [Fact]
        public void HotKeysAreSavedAndStoredOnlyBySave()
        {
            GeneralConfiguration.HotKeysBkStartRecord = "Alt + Ctrl";
            GeneralConfiguration.HotKeysEkStopRecord = "S";
            GeneralConfiguration.HotKeysEkAnnotation = "A";
            GeneralConfiguration.Save();

            // Cancel must leave the stored keys as they were, though the view model holds others.
            var cancelled = new HotKeysConfigurationViewModel { StartBegin = "Shift", StopEnd = "F8" };
            cancelled.CancelCommand.Execute(null);
            Assert.Equal("Alt + Ctrl", GeneralConfiguration.HotKeysBkStartRecord);
            Assert.Equal("S", GeneralConfiguration.HotKeysEkStopRecord);

            EditAnnotationArgs closeArgs = null;
            var saved = new HotKeysConfigurationViewModel { StartBegin = "Shift", StopEnd = "F8" };
            // Save is expected to close the dialog through RequestClose, with EditAnnotationArgs
            // whose IsCancel is false.
            saved.RequestClose += (s, e) => closeArgs = (EditAnnotationArgs)e;
            saved.SaveCommand.Execute(null);
            Assert.False(closeArgs.IsCancel);

            // What Save stored is what the next start reads.
            GeneralConfiguration.HotKeysBkStartRecord = "Ctrl";
            GeneralConfiguration.HotKeysEkStopRecord = "X";
            // Load overwrites the values set just above with what Save stored; the annotation key,
            // which the dialog does not set, keeps A.
            GeneralConfiguration.Load();
            Assert.Equal("Shift", GeneralConfiguration.HotKeysBkStartRecord);
            Assert.Equal("F8", GeneralConfiguration.HotKeysEkStopRecord);
            Assert.Equal("A", GeneralConfiguration.HotKeysEkAnnotation);

            GeneralConfiguration.HotKeysBkStartRecord = "Alt + Ctrl";
            GeneralConfiguration.HotKeysEkStopRecord = "S";
            GeneralConfiguration.Save();
        }

        [Fact]
        public void TheNoneSnapshotKeyTurnsNoneKeyModeOnAndAnotherKeyOffWhenSaved()
        {
            string snapshotKey = GeneralConfiguration.HotKeysMakeFreeSnapshot;
            GeneralConfiguration.IsNoneKeySnapshotOn = false;
            var viewModel = new HotKeysConfigurationViewModel();
            string none = TranslationManager.Instance["HotKeysView.NoneKeyText"];
            Assert.Equal(none, viewModel.TakeScreenshotModeList.Last());

            viewModel.FreeBegin = none;
            // Choosing the none key does nothing until Save: after Cancel the mode is still off.
            viewModel.CancelCommand.Execute(null);
            Assert.False(GeneralConfiguration.IsNoneKeySnapshotOn);
            viewModel.SaveCommand.Execute(null);
            Assert.True(GeneralConfiguration.IsNoneKeySnapshotOn);
            Assert.Equal(none, new HotKeysConfigurationViewModel().FreeBegin);

            // Saving any other key turns none-key mode off again.
            new HotKeysConfigurationViewModel { FreeBegin = "Ctrl" }.SaveCommand.Execute(null);
            Assert.False(GeneralConfiguration.IsNoneKeySnapshotOn);
            GeneralConfiguration.HotKeysMakeFreeSnapshot = snapshotKey;
            GeneralConfiguration.Save();
        }

        [Fact]
        public void RecentListsKeepTheNewestFirstWithoutRepeatsUpToTheirBound()
        {
            using (new TestFolder())
            {
                // With MaxCount 10, as the expected 11.dscn implies, paths 0 to 11 go in and 0 and
                // 1 drop out.
                for (int i = 0; i < RecentFilesManager.MaxCount + 2; i++)
                {
                    RecentFilesManager.Add(@"C:\Docs\" + i + ".dscn");
                }

                // The same path in other letter case counts as a repeat: it moves to the front in
                // its new spelling and the old entry goes, so the count stays MaxCount.
                RecentFilesManager.Add(@"c:\docs\5.DSCN");

                var files = RecentFilesManager.GetRecentFiles();
                Assert.Equal(RecentFilesManager.MaxCount, files.Count);
                Assert.Equal(@"c:\docs\5.DSCN", files[0]);
                Assert.Equal(@"C:\Docs\11.dscn", files[1]);
                Assert.Single(files, file => file.EndsWith("5.dscn", System.StringComparison.OrdinalIgnoreCase));
                Assert.DoesNotContain(@"C:\Docs\1.dscn", files);

                // The flag picks the list: true for web page templates, false for Word ones.
                RecentTemplateManager.Add(@"C:\t.html", true);
                RecentTemplateManager.Add(@"C:\t.dotx", false);
                Assert.Equal(new[] { @"C:\t.html" }, RecentTemplateManager.GetRecentFiles(true));
                Assert.Equal(new[] { @"C:\t.dotx" }, RecentTemplateManager.GetRecentFiles(false));
            }
        }

        [Fact]
        public void AutoCloseMonitorRaisesCloseOnceTheFileAppears()
        {
            using (var folder = new TestFolder())
            {
                SessionConfiguration.Instance.AutoCloseFilePath = folder.File("done.txt");
                int closed = 0;
                System.Action onClose = () => Interlocked.Increment(ref closed);
                AutoCloseMonitor.Instance.Close += onClose;

                // Start blocks until the file appears, so it runs on a pool thread; the wait
                // timing out after 1.2 seconds shows it is still watching.
                var monitor = Task.Run(() => AutoCloseMonitor.Instance.Start());
                Assert.False(monitor.Wait(1200));
                Assert.Equal(0, closed);

                File.WriteAllText(SessionConfiguration.Instance.AutoCloseFilePath, string.Empty);
                // Once the file exists, Start should return within five seconds, having raised
                // Close once.
                Assert.True(monitor.Wait(5000));
                Assert.Equal(1, closed);

                AutoCloseMonitor.Instance.Close -= onClose;
                SessionConfiguration.Instance.AutoCloseFilePath = null;
            }
        }
    }
}
