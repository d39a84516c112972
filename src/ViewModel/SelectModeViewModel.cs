/*
 * Drives the start screen, from which the user records a new scenario, opens a .dscn scenario
 * through a file dialog or the recent-files list, or views the license and about information.
 * Hover commands replace ButtonDescription with a translated short text for the pointed-at area
 * and note that area in currentHighlightedButton; leaving the window restores the general text.
 * Opening a scenario adds it to the recent files, loads the package and calls
 * SaveScenarioManager.Instance.Save(true). When that returns true, the start window is asked to
 * close and the application shuts down, and in either case the selection is then cleared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Docu_Generator.Localization;
using Docu_Generator.Tools;
using Microsoft.Win32;
using System.Windows.Input;
using Docu_Generator.Common;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Common.Factory;
using Docu_Generator.UI;

namespace Docu_Generator.ViewModel
{
    public class SelectModeViewModel : ViewModelBase
    {
        private enum HighlightedButton
        {
            MainWindow,
            RecordDocument,
            OpenScenarion,
            RecentFiles,
        }

        private string buttonDescription;
        /// <summary>
        /// Key is the file name shown in the list and Value is the full path; a null Key means no
        /// selection.
        /// </summary>
        private KeyValuePair<string, string> selectedRecentFile;
        private RelayCommand browseProjectCommand;
        private RelayCommand openRecordDocumentCommand;
        private RelayCommand recordDocumentMouseEnteredCommand;
        private RelayCommand openScenarioMouseEnteredCommand;
        private RelayCommand recentFilesMouseEnteredCommand;
        private RelayCommand windowMouseLeaveCommand;
        private RelayCommand openLicenseInfoCommand;
        private RelayCommand openAboutCommand;
        private HighlightedButton currentHighlightedButton;

        public SelectModeViewModel()
        {
            this.currentHighlightedButton = HighlightedButton.MainWindow;
            // Sets the general description as the initial text.
            this.WindowMouseLeave();
        }

        public KeyValuePair<string, string> SelectedRecentFile
        {
            get { return this.selectedRecentFile; }
            set
            {
                this.selectedRecentFile = value;
                this.RaisePropertyChanged("SelectedRecentFile");

                // Assigning an entry with a null Key, as BrowseProject and OpenProject do, clears
                // the selection without opening anything.
                if (value.Key != null)
                {
                    // OpenProject calls RecentFilesManager.Add for the same path again.
                    RecentFilesManager.Add(value.Value);
                    this.OpenProject(value.Value);
                }
            }
        }

        public string ButtonDescription
        {
            get { return this.buttonDescription; }
            set
            {
                this.buttonDescription = value;
                this.RaisePropertyChanged("ButtonDescription");
            }
        }

        public List<KeyValuePair<string, string>> RecentFiles
        {
            get
            {
                // A new list is built on every read, pairing each stored path with its file name;
                // for example, C:\Docs\demo.dscn becomes (demo.dscn, C:\Docs\demo.dscn).
                var result = new List<KeyValuePair<string, string>>();
                RecentFilesManager.GetRecentFiles().ForEach(recentFile => result.Add(new KeyValuePair<string, string>(Path.GetFileName(recentFile), recentFile)));

                return result;
            }
        }

        public ICommand BrowseProjectCommand
        {
            get
            {
                if (this.browseProjectCommand == null)
                {
                    // Each command is created lazily on first access, cached, and can always
                    // execute.
                    this.browseProjectCommand = new RelayCommand(param => this.BrowseProject(), param => true);
                }
                return this.browseProjectCommand;
            }
        }

        public ICommand OpenRecordDocumentCommand
        {
            get
            {
                if (this.openRecordDocumentCommand == null)
                {
                    this.openRecordDocumentCommand = new RelayCommand(param => this.OpenRecordDocument(), param => true);
                }
                return this.openRecordDocumentCommand;
            }
        }

        public ICommand RecordDocumentMouseEnteredCommand
        {
            get
            {
                if (this.recordDocumentMouseEnteredCommand == null)
                {
                    this.recordDocumentMouseEnteredCommand = new RelayCommand(param => this.RecordDocumentMouseEntered(), param => true);
                }
                return this.recordDocumentMouseEnteredCommand;
            }
        }

        public ICommand OpenScenarioMouseEnteredCommand
        {
            get
            {
                if (this.openScenarioMouseEnteredCommand == null)
                {
                    this.openScenarioMouseEnteredCommand = new RelayCommand(param => this.OpenScenarioMouseEntered(), param => true);
                }
                return this.openScenarioMouseEnteredCommand;
            }
        }

        public ICommand WindowMouseLeaveCommand
        {
            get
            {
                if (this.windowMouseLeaveCommand == null)
                {
                    this.windowMouseLeaveCommand = new RelayCommand(param => this.WindowMouseLeave(), param => true);
                }
                return this.windowMouseLeaveCommand;
            }
        }

        public ICommand RecentFilesMouseEnteredCommand
        {
            get
            {
                if (this.recentFilesMouseEnteredCommand == null)
                {
                    this.recentFilesMouseEnteredCommand = new RelayCommand(param => this.RecentFilesMouseEntered(), param => true);
                }
                return this.recentFilesMouseEnteredCommand;
            }
        }

        public ICommand OpenLicenseInfoCommand
        {
            get
            {
                if (this.openLicenseInfoCommand == null)
                {
                    this.openLicenseInfoCommand = new RelayCommand(param => this.OpenLicenseInfo(), param => true);
                }
                return this.openLicenseInfoCommand;
            }
        }

        public ICommand OpenAboutCommand
        {
            get
            {
                if (this.openAboutCommand == null)
                {
                    this.openAboutCommand = new RelayCommand(param => this.OpenAbout(), param => true);
                }
                return this.openAboutCommand;
            }
        }

        public void OpenAbout()
        {
            var about = new AboutWindowViewModel();
            about.OpenAbout();
        }

        public void OpenLicenseInfo()
        {
            try
            {
                this.OpenFile(GeneralConfiguration.LicenseAgreement);
            }
            catch (Exception e)
            {
                // A failure to copy or open the license file is logged as a warning and not
                // rethrown.
                Log.Warn("Can not open file " + GeneralConfiguration.LicenseAgreement, e);
            }
        }

        public void RecordDocumentMouseEntered()
        {
            // Translate returns an object; the as cast yields null if the translation is not a
            // string.
            this.ButtonDescription = TranslationManager.Instance.Translate("SelectModeView.RecordButtonShortInfo") as string;
            this.currentHighlightedButton = HighlightedButton.RecordDocument;
        }

        public void OpenScenarioMouseEntered()
        {
            this.ButtonDescription = TranslationManager.Instance.Translate("SelectModeView.OpenScenarioButtonShortInfo") as string;
            this.currentHighlightedButton = HighlightedButton.OpenScenarion;
        }

        public void RecentFilesMouseEntered()
        {
            this.ButtonDescription = TranslationManager.Instance.Translate("SelectModeView.RecentFilesButtonShortInfo") as string;
            this.currentHighlightedButton = HighlightedButton.RecentFiles;
        }

        public void WindowMouseLeave()
        {
            this.ButtonDescription = TranslationManager.Instance["SelectModeView.DocoGeneratorShortInfo"];
            this.currentHighlightedButton = HighlightedButton.MainWindow;
        }

        public void OpenRecordDocument()
        {
            Log.Info("Record New Scenarion...");
            // The recording window is shown before the close request, which carries null
            // arguments.
            new RecordScenarioViewWindow().Show();
            this.RaiseRequestClose(this, null);
        }

        public void BrowseProject()
        {
            // Clears any list selection before the dialog opens; the null Key keeps the setter
            // from opening a file.
            this.SelectedRecentFile = new KeyValuePair<string, string>(null, null);
            var dialog = new OpenFileDialog()
            {
                CheckFileExists = true,
                CheckPathExists = true,
                Multiselect = false,
                ValidateNames = true,
                Filter = "Docu-Generator scenario (*.dscn)|*.dscn",
            };
            // ShowDialog returns a nullable bool; its Value is false when the user cancels, so
            // nothing is opened.
            if (dialog.ShowDialog().Value)
            {
                this.OpenProject(dialog.FileName);
            }
        }

        private void OpenProject(string projectFilePath)
        {
            // A path that no longer exists is skipped silently: it is neither added to the recent
            // files nor loaded.
            if (!File.Exists(projectFilePath))
                return;
            RecentFilesManager.Add(projectFilePath);
            DscnPackageManager.LoadDscnPackage(projectFilePath);
            // Only a true result from Save closes the start window and shuts the application down.
            if (SaveScenarioManager.Instance.Save(true))
            {
                this.RaiseRequestClose(this, null);
                System.Windows.Application.Current.Shutdown();
            }
            // Runs after either outcome, since Shutdown returns normally; the null Key stops the
            // setter from opening a file again.
            this.SelectedRecentFile = new KeyValuePair<string, string>(null, null);
        }


        private void OpenFile(string fileName)
        {
            // An assembly directory starting with \\ is a UNC network path. In that case the file
            // is copied into the folder named by the temp environment variable, overwriting any
            // earlier copy, and opened from there.
            if (GeneralConfiguration.AssemblyDirectory.StartsWith(@"\\"))
            {
                var tempFileName = Environment.GetEnvironmentVariable("temp") + "\\" + Path.GetFileName(fileName);
                File.Copy(fileName, tempFileName, true);
                fileName = tempFileName;
            }

            // UseShellExecute true opens the file with the application associated with its type.
            var processInfo = new ProcessStartInfo(fileName)
            {
                UseShellExecute = true
            };

            Process.Start(processInfo);
        }
    }
}
