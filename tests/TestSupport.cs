/*
 * Shared helpers for the tests. TestFolder makes a fresh folder under the temp path for each test,
 * empties the recent lists and the screenshot repository when it is made, clears the repository
 * again when disposed, and makes files and white pictures in the folder. RunTemplateCheck waits
 * for a view model's template check to end.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Docu_Generator.Common;
using Docu_Generator.Common.Configuration;
using Xunit;

// The program keeps its settings and screenshots in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DocuGenerator.Tests
{
    /// <summary>
    /// A temporary folder for a test's files, and what the tests share.
    /// </summary>
    public sealed class TestFolder : IDisposable
    {
        public TestFolder()
        {
            // A new GUID per instance keeps tests apart even when an earlier folder was not
            // deleted.
            this.Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "DocuGeneratorTests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(this.Path);
            // Cleared here because the recent lists are statics that earlier tests fill.
            GeneralConfiguration.RecentFiles.Clear();
            GeneralConfiguration.RecentWordTemplates.Clear();
            GeneralConfiguration.RecentHtmlTemplates.Clear();
            ScreenshotRepository.Instance.Clear();
        }

        public string Path { get; }

        /// <summary>
        /// With content null only the path is given, for files the code under test is to create or
        /// that must be missing.
        /// </summary>
        public string File(string name, string content = null)
        {
            string path = System.IO.Path.Combine(this.Path, name);
            if (content != null)
            {
                System.IO.File.WriteAllText(path, content);
            }

            return path;
        }

        /// <summary>A white PNG picture of 100 by 60 pixels.</summary>
        public string Picture(string name)
        {
            string path = this.File(name);
            using (var picture = new Bitmap(100, 60))
            {
                using (var graphics = Graphics.FromImage(picture))
                {
                    graphics.Clear(Color.White);
                }

                picture.Save(path, ImageFormat.Png);
            }

            return path;
        }

        /// <summary>
        /// Runs the action and waits until the template check it starts has enabled the save
        /// button again.
        /// </summary>
        public static void RunTemplateCheck(INotifyPropertyChanged viewModel, Action action)
        {
            bool wasDisabled = false;
            using (var done = new ManualResetEventSlim())
            {
                PropertyChangedEventHandler handler = (s, e) =>
                {
                    // The check is over only once IsSaveEnabled has been seen false and then true;
                    // a true before any false, as from an earlier state, is ignored.
                    if (e.PropertyName == "IsSaveEnabled")
                    {
                        bool isEnabled = (bool)s.GetType().GetProperty("IsSaveEnabled").GetValue(s);
                        wasDisabled |= !isEnabled;
                        if (isEnabled && wasDisabled)
                        {
                            done.Set();
                        }
                    }
                };
                viewModel.PropertyChanged += handler;
                action();
                Assert.True(done.Wait(TimeSpan.FromSeconds(20)), "the template check did not end");
                viewModel.PropertyChanged -= handler;
            }
        }

        public void Dispose()
        {
            ScreenshotRepository.Instance.Clear();
            // Read-only flags are cleared first, since a test makes a read-only template and
            // Directory.Delete fails on read-only files.
            foreach (var file in Directory.GetFiles(this.Path, "*", SearchOption.AllDirectories))
            {
                System.IO.File.SetAttributes(file, FileAttributes.Normal);
            }

            Directory.Delete(this.Path, true);
        }
    }
}
