/*
 * Backs the save options dialog. The user picks a Word or HTML template, from the recent list or
 * through a file dialog, and sets four output flags that start from GeneralConfiguration and are
 * written back to it. Each path is unquoted and tested for existence, and an existing file is
 * analysed on a background task by CheckTemplate. That check reports through mutually exclusive
 * status flags and disables the inputs while it runs. Saving records a valid path as a recent
 * template, persists the configuration and asks the view to close.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.Win32;
using Docu_Generator.Common;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Common.Interfaces;
using Docu_Generator.Localization;
using Docu_Generator.Tools;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
namespace Docu_Generator.ViewModel
{
    public class SaveOptionsViewModel : ViewModelBase
    {
        #region Declarations

        private RelayCommand saveCommand;
        private RelayCommand browseTemplateCommand;
        private string selectedRecentTemplate;
        private string templatePath;
        private bool isTemplatePathEnabled;
        private bool isTemplateComboEnabled;
        private bool isBrowseEnabled;
        private bool isSaveEnabled;
        private bool isValidPath;
        /// <summary>
        /// After any setter below runs, at most one of these three flags is true.
        /// </summary>
        private bool isAnalyzing;
        private bool isNoScr;
        private bool isWriteProtected;

        #endregion

        #region Constructors

        /// <summary>
        /// IsHtmlMode is set first because the title and the recent list both depend on it.
        /// Preselecting the first recent template goes through SelectedRecentTemplate, which sets
        /// TemplatePath and starts a check. A non-empty templatePath argument then replaces that
        /// path and starts a check of its own.
        /// </summary>
        public SaveOptionsViewModel(string templatePath, bool isHtml = false)
        {
            this.IsHtmlMode = isHtml;
            this.SetResources();

            this.IsValidPath = true;

            this.SetTempalteEnable(true);

            if (GeneralConfiguration.IsLastWordTemplateEmpty == false)
            {
                if (this.RecentTemplates.Count > 0)
                {
                    this.SelectedRecentTemplate = this.RecentTemplates.First();
                }
            }

            this.IsShowMousePosition = GeneralConfiguration.IsShowMousePosition;
            this.IsShowStartedApplicationInfo = GeneralConfiguration.IsShowStartedApplicationInfo;
            this.IsShowContentOfEditFields = GeneralConfiguration.IsShowContentOfEditFields;
            this.IsSaveUserAction = GeneralConfiguration.IsSaveUserAction;

            if (!string.IsNullOrEmpty(templatePath))
            {
                this.TemplatePath = templatePath;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Queried from RecentTemplateManager on every get for this dialog's mode; the constructor
        /// takes the first entry as its preselection.
        /// </summary>
        public List<string> RecentTemplates => RecentTemplateManager.GetRecentFiles(this.IsHtmlMode);

        /// <summary>
        /// Setting false clears the three status flags, since none of them applies to a missing
        /// file. Setting true leaves them as they are.
        /// </summary>
        public bool IsValidPath
        {
            get => this.isValidPath;

            set
            {
                this.isValidPath = value;
                if (!value)
                {
                    this.IsAnalyzing = false;
                    this.IsWriteProtected = false;
                    this.IsNoScr = false;
                }

                this.RaisePropertyChanged("IsValidPath");
            }
        }

        /// <summary>
        /// Expects a non-null string. Leading and trailing double quotes are stripped, so a pasted
        /// "C:\T.dotx" becomes C:\T.dotx. An empty path counts as valid and is not checked.
        /// Otherwise validity is File.Exists, and any exception from it counts as invalid.
        /// </summary>
        public string TemplatePath
        {
            get => this.templatePath;

            set
            {
                if (value.StartsWith("\""))
                {
                    value = value.TrimStart('"');
                }

                if (value.EndsWith("\""))
                {
                    value = value.TrimEnd('"');
                }

                this.templatePath = value;
                this.RaisePropertyChanged("TemplatePath");

                if (string.IsNullOrEmpty(value))
                {
                    this.IsValidPath = true;
                    return;
                }

                try
                {
                    this.IsValidPath = File.Exists(value);
                }
                catch (Exception)
                {
                    this.IsValidPath = false;
                }

                // The check runs on a thread pool task with the value captured here, so
                // CheckTemplate can compare it with the current path.
                if (this.IsValidPath)
                {
                    Task.Factory.StartNew(() => this.CheckTemplate(value));
                }
            }
        }

        public bool IsTemplatePathEnabled
        {
            get => this.isTemplatePathEnabled;

            set
            {
                this.isTemplatePathEnabled = value;
                this.RaisePropertyChanged("IsTemplatePathEnabled");
            }
        }

        public bool IsTemplateComboEnabled
        {
            get => this.isTemplateComboEnabled;

            set
            {
                this.isTemplateComboEnabled = value;
                this.RaisePropertyChanged("IsTemplateComboEnabled");
            }
        }

        public bool IsBrowseEnabled
        {
            get => this.isBrowseEnabled;

            set
            {
                this.isBrowseEnabled = value;
                this.RaisePropertyChanged("IsBrowseEnabled");
            }
        }

        public bool IsSaveEnabled
        {
            get => this.isSaveEnabled;

            set
            {
                this.isSaveEnabled = value;
                this.RaisePropertyChanged("IsSaveEnabled");
            }
        }

        /// <summary>
        /// A non-empty selection is copied into TemplatePath and so validated. Null, as set after
        /// browsing, leaves the path untouched.
        /// </summary>
        public string SelectedRecentTemplate
        {
            get => this.selectedRecentTemplate;

            set
            {
                this.selectedRecentTemplate = value;
                this.RaisePropertyChanged("SelectedRecentTemplate");

                if (!string.IsNullOrEmpty(value))
                {
                    this.TemplatePath = value;
                }
            }
        }

        public bool IsHtmlMode { get; private set; }

        public string Title { get; private set; }

        /// <summary>
        /// These four output options are copied from GeneralConfiguration in the constructor and
        /// written back only by SaveCommandExecute.
        /// </summary>
        public bool IsSaveUserAction { get; set; }

        public bool IsShowStartedApplicationInfo { get; set; }

        public bool IsShowMousePosition { get; set; }

        public bool IsShowContentOfEditFields { get; set; }

        /// <summary>
        /// The three status setters keep each other exclusive. Setting one true clears the other
        /// two and forces IsValidPath true, so a file being analysed or with a known problem is
        /// never also shown as missing. Setting one false changes only that flag.
        /// </summary>
        public bool IsAnalyzing
        {
            get => this.isAnalyzing;

            set
            {
                this.isAnalyzing = value;

                if (value)
                {
                    this.IsNoScr = false;
                    this.IsWriteProtected = false;
                    this.IsValidPath = true;
                }

                this.RaisePropertyChanged("IsAnalyzing");
            }
        }

        public bool IsNoScr
        {
            get => this.isNoScr;

            set
            {
                this.isNoScr = value;

                if (value)
                {
                    this.IsAnalyzing = false;
                    this.IsWriteProtected = false;
                    this.IsValidPath = true;
                }

                this.RaisePropertyChanged("IsNoScr");
            }
        }

        public bool IsWriteProtected
        {
            get => this.isWriteProtected;

            set
            {
                this.isWriteProtected = value;

                if (value)
                {
                    this.IsAnalyzing = false;
                    this.IsNoScr = false;
                    this.IsValidPath = true;
                }

                this.RaisePropertyChanged("IsWriteProtected");
            }
        }

        #endregion

        #region Commands
        public ICommand BrowseTemplateCommand
        {
            get
            {
                if (this.browseTemplateCommand == null)
                {
                    this.browseTemplateCommand = new RelayCommand(
                        param => this.BrowseCommandExecute(),
                        param => true);
                }

                return this.browseTemplateCommand;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                if (this.saveCommand == null)
                {
                    this.saveCommand = new RelayCommand(
                        param => this.SaveCommandExecute(),
                        param => true);
                }

                return this.saveCommand;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Switches all four inputs together; CheckTemplate turns them off for the length of a
        /// check and back on in its finally block.
        /// </summary>
        private void SetTempalteEnable(bool isEnable)
        {
            this.IsTemplateComboEnabled = isEnable;
            this.IsTemplatePathEnabled = isEnable;
            this.IsBrowseEnabled = isEnable;
            this.IsSaveEnabled = isEnable;
        }

        /// <summary>
        /// A template counts as suitable if it has a table insert position or contains ScrMark; in
        /// that case no status flag is left set. Otherwise IsNoScr is shown, or IsWriteProtected if
        /// the file is write protected. Any exception while opening or checking is shown as write
        /// protected. Checks run one at a time, and one whose path was replaced while it waited
        /// changes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void CheckTemplate(string path)
        {
            if (path != this.TemplatePath)
            {
                return;
            }

            // The bound inputs stay disabled until the finally block, so the user cannot pick
            // another path from the view while this file is open.
            this.SetTempalteEnable(false);
            try
            {
                // Setting IsAnalyzing true also clears any status left over from an earlier check.
                this.IsAnalyzing = true;
                IDocument template;

                if (!this.IsHtmlMode)
                {
                    template = new WordDocument(path);
                }
                else
                {
                    template = new HtmlDocument(path, string.Empty);
                }

                // The document is disposed before the finally block runs, on every exit path,
                // including the early return and an exception.
                using (template)
                {
                    TableInsertPosition position = new TableInsertPosition();
                    if (template.GetTable(ref position)
                        || template.ContainsText(GeneralConfiguration.ScrMark))
                    {
                        // The early return still passes through the finally block, which
                        // re-enables the inputs.
                        return;
                    }

                    // IsNoScr is set first. If the file turns out to be write protected, setting
                    // IsWriteProtected clears IsNoScr again through its setter.
                    this.IsNoScr = true;

                    if (template.IsWriteProtected())
                    {
                        this.IsWriteProtected = true;
                    }
                    else
                    {
                        this.IsNoScr = true;
                    }
                }
            }
            catch (Exception)
            {
                // Setting IsWriteProtected here also clears IsAnalyzing and IsNoScr through its
                // setter.
                this.IsWriteProtected = true;
            }
            finally
            {
                this.IsAnalyzing = false;
                this.SetTempalteEnable(true);
            }
        }

        /// <summary>
        /// The dialog kind follows the mode. TemplatePath is set before the selection is cleared,
        /// and clearing it to null does not overwrite the path, because that setter ignores empty
        /// values.
        /// </summary>
        private void BrowseCommandExecute()
        {
            var openFileDialog = this.IsHtmlMode
                ? DialogFactory.GetOpenHtmlTemplate()
                : DialogFactory.GetOpenWordTemplate();

            if (openFileDialog.ShowDialog().Value)
            {
                this.TemplatePath = openFileDialog.FileName;
                this.SelectedRecentTemplate = null;
            }
        }

        /// <summary>
        /// Validity here means only that the file exists or the path is empty; the content check is
        /// not consulted, so a template flagged IsNoScr is still stored as recent.
        /// IsLastWordTemplateEmpty records whether a template was kept, and the constructor reads
        /// it next time to decide on preselection.
        /// </summary>
        private void SaveCommandExecute()
        {
            if (this.IsValidPath && !string.IsNullOrEmpty(this.TemplatePath))
            {
                RecentTemplateManager.Add(this.TemplatePath, this.IsHtmlMode);
                GeneralConfiguration.IsLastWordTemplateEmpty = false;
            }
            else
            {
                GeneralConfiguration.IsLastWordTemplateEmpty = true;
            }

            // An invalid path is blanked, so anything reading TemplatePath after the dialog closes
            // sees an empty string.
            if (this.IsValidPath == false)
            {
                this.TemplatePath = string.Empty;
            }

            // The four options are written back and persisted by a single Save call before the
            // close request.
            GeneralConfiguration.IsShowMousePosition = this.IsShowMousePosition;
            GeneralConfiguration.IsShowStartedApplicationInfo = this.IsShowStartedApplicationInfo;
            GeneralConfiguration.IsShowContentOfEditFields = this.IsShowContentOfEditFields;
            GeneralConfiguration.IsSaveUserAction = this.IsSaveUserAction;

            GeneralConfiguration.Save();

            this.RaiseRequestClose(this, null);
        }

        /// <summary>
        /// The title is chosen by mode. Translate's result is cast with as, so an entry that is not
        /// a string leaves Title null.
        /// </summary>
        private void SetResources()
        {
            if (this.IsHtmlMode)
            {
                this.Title = TranslationManager.Instance.Translate("SaveOptionsView.TitleHtml") as string;
            }
            else
            {
                this.Title = TranslationManager.Instance.Translate("SaveOptionsView.TitleWord") as string;
            }
        }
        #endregion
    }
}
