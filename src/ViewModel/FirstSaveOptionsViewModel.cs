/*
 * Backs the options dialog shown before a first save or conversion, where the user picks an output
 * format (Word, HTML or Dscn), a template and recording options. The format check setters keep
 * Word and HTML exclusive unless Dscn is checked. Each loads its own recent template list and
 * restores the last path used for that format. Setting TemplatePath checks that the file exists
 * and starts CheckTemplate on a worker task, which disables the controls and reports one of four
 * status flags whose setters clear each other. Save writes the options and the recent template to
 * GeneralConfiguration and requests closing.
 */
using Docu_Generator.Common;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Common.Interfaces;
using Docu_Generator.Localization;
using Docu_Generator.Tools;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Docu_Generator.ViewModel
{
  public class FirstSaveOptionsViewModel : ViewModelBase
  {
    private RelayCommand saveCommand;
    private RelayCommand browseTemplateCommand;
    private RelayCommand openPurchaseCommand;
    private RelayCommand openAboutCommand;
    private string selectedRecentTemplate;
    private string templatePath;
    private bool isTemplatePathEnabled;
    private bool isTemplateComboEnabled;
    private bool isBrowseEnabled;
    private bool isSaveEnabled;
    private bool isValidPath;
    private bool isAnalyzing;
    private bool isNoScr;
    private bool isEmptyPath;
    private bool isWriteProtected;
    private bool isWordChecked;
    private bool isHtmlChecked;
    private bool isDscnChecked;
    private bool isSaveAsEnabled;
    private List<string> recentTemplates;
    private string lastSelectedWordTemplate;
    private string lastSelectedHtmlTemplate;
    private bool isDscnCheckBoxVisible;

    public FirstSaveOptionsViewModel(string templatePath, bool isConvert = false)
    {
      // Set before a format is chosen, so the validity and the check that a recent template's
      // path starts are not overwritten.
      this.IsValidPath = true;
      this.SetTempalteEnable(true);

      // Word is preselected only when the inspector reports it is available, and HTML otherwise.
      // Either setter loads recent templates and may already set TemplatePath.
      if (MsWordInspector.Instance.IsAvailable)
      {
        IsWordChecked = true;
      }
      else
      {
        IsHtmlChecked = true;
      }

      SetResources(isConvert);

      IsShowMousePosition = GeneralConfiguration.IsShowMousePosition;
      IsShowStartedApplicationInfo = GeneralConfiguration.IsShowStartedApplicationInfo;
      IsShowContentOfEditFields = GeneralConfiguration.IsShowContentOfEditFields;
      IsSaveUserAction = GeneralConfiguration.IsSaveUserAction;
      // An explicit path overrides the one the format setter chose. A null or empty argument keeps
      // that choice.
      if (!string.IsNullOrEmpty(templatePath))
      {
        this.TemplatePath = templatePath;
      }
    }

    #region Bindable properties
    public List<string> RecentTemplates
    {
      get { return this.recentTemplates; }
      set { this.recentTemplates = value; this.RaisePropertyChanged("RecentTemplates"); }
    }

    public bool IsValidPath
    {
      get { return this.isValidPath; }
      set 
      { 
        this.isValidPath = value;
        // Setting this to false clears the other status flags. Assigning false to them does not
        // cascade back, so there is no recursion.
        if (!value)
        {
          this.IsAnalyzing = false;
          this.IsWriteProtected = false;
          this.IsNoScr = false;
        }
        this.RaisePropertyChanged("IsValidPath");
      }
    }

    public string TemplatePath
    {
      get { return this.templatePath; }
      set
      {
        // Strips surrounding quotes, so "\"C:\\t.dotx\"" becomes C:\t.dotx; TrimStart and TrimEnd
        // remove every leading and trailing quote. The value must not be null, because StartsWith
        // is called on it.
        if (value.StartsWith("\""))
        {
          value = value.TrimStart(new char[] { '"' });
        }

        if (value.EndsWith("\""))
        {
          value = value.TrimEnd(new char[] { '"' });
        }

        this.templatePath = value; 
        this.RaisePropertyChanged("TemplatePath");
        
        // An empty path counts as valid and is shown as empty, and no template check is started.
        if (string.IsNullOrEmpty(value))
        {
          this.IsValidPath = true;
          this.IsEmptyPath = true;
          return;
        }

        try
        {
          this.IsValidPath = System.IO.File.Exists(value);
        }
        catch (Exception)
        {
          // Anything thrown while testing the path counts as an invalid path.
          this.IsValidPath = false;
        }
        
        if (this.IsValidPath)
        {
          // The path is captured, which lets CheckTemplate ignore a value that has been replaced
          // since. Its property changes are raised from the worker thread.
          Task.Factory.StartNew(() => this.CheckTemplate(value));
        }
      }
    }

    public bool IsTemplatePathEnabled
    {
      get { return this.isTemplatePathEnabled; }
      set 
      {
        this.isTemplatePathEnabled = value;
        RaisePropertyChanged("IsTemplatePathEnabled");
      }
    }
    
    public bool IsTemplateComboEnabled
    {
      get { return this.isTemplateComboEnabled; }
      set
      {
        this.isTemplateComboEnabled = value;
        RaisePropertyChanged("IsTemplateComboEnabled");
      }
    }
    
    public bool IsBrowseEnabled
    {
      get { return this.isBrowseEnabled; }
      set
      {
        this.isBrowseEnabled = value;
        RaisePropertyChanged("IsBrowseEnabled");
      }
    }

    public bool IsSaveEnabled
    {
      get { return isSaveEnabled; }
      set 
      { 
        this.isSaveEnabled = value;
        RaisePropertyChanged("IsSaveEnabled");
      }
    }
    
    public string SelectedRecentTemplate
    {
      get { return selectedRecentTemplate; }
      set 
      { 
        selectedRecentTemplate = value; 
        RaisePropertyChanged("SelectedRecentTemplate");
      }
    }

    public string Title { get; private set; }
    
    /// <summary>
    /// These four options have no change notification. They are copied from GeneralConfiguration in
    /// the constructor and written back in SaveCommandExecute.
    /// </summary>
    public bool IsSaveUserAction { get; set; }

    public bool IsShowStartedApplicationInfo { get; set; }

    public bool IsShowMousePosition { get; set; }

    public bool IsShowContentOfEditFields { get; set; }

    /// <summary>
    /// IsAnalyzing, IsNoScr, IsWriteProtected and IsEmptyPath are mutually exclusive. Setting one
    /// to true clears the other three and marks the path valid, for example IsNoScr = true leaves
    /// only IsNoScr set. Setting one to false changes only itself.
    /// </summary>
    public bool IsAnalyzing
    {
      get { return isAnalyzing; }
      set
      {
        isAnalyzing = value;
        if (value)
        {
          this.IsNoScr = false;
          this.IsWriteProtected = false;
          this.IsEmptyPath = false;
          this.IsValidPath = true;
        }
        RaisePropertyChanged("IsAnalyzing");
      }
    }

    public bool IsNoScr
    {
      get { return isNoScr; }
      set
      {
        isNoScr = value;
        if (value)
        {
          this.IsAnalyzing = false;
          this.IsWriteProtected = false;
          this.IsEmptyPath = false;
          this.IsValidPath = true;
        }
        RaisePropertyChanged("IsNoScr");
      }
    }

    public bool IsWriteProtected
    {
      get { return isWriteProtected; }
      set
      {
        isWriteProtected = value;
        if (value)
        {
          this.IsAnalyzing = false;
          this.IsNoScr = false;
          this.IsEmptyPath = false;
          this.IsValidPath = true;
        }
        RaisePropertyChanged("IsWriteProtected");
      }
    }

    public bool IsEmptyPath
    {
      get { return isEmptyPath; }
      set
      {
        isEmptyPath = value;
        if (value)
        {
          this.IsAnalyzing = false;
          this.IsNoScr = false;
          this.IsWriteProtected = false;
          this.IsValidPath = true;
        }
        RaisePropertyChanged("IsEmptyPath");
      }
    }

    public bool IsSaveAsEnabled
    {
      get { return isSaveAsEnabled; }
      set
      {
        isSaveAsEnabled = value;
        RaisePropertyChanged("IsSaveAsEnabled");
      }
    }

    public bool IsWordChecked
    {
      get { return isWordChecked; }
      set
      {
        isWordChecked = value;

        if (value)
        {
          // Clearing HTML first runs its unchecked branch, which stores the current path as
          // lastSelectedHtmlTemplate before this setter replaces TemplatePath. While Dscn is
          // checked, the other format is not cleared.
          if (!IsDscnChecked)
          {
            this.IsHtmlChecked = false;
          }

          // Loads the Word list, then restores the path last used for Word. If there is none, it
          // takes the first recent template, unless the configuration records that the last Word
          // template was left empty.
          RecentTemplates = RecentTemplateManager.GetRecentFiles(false);
          if (this.lastSelectedWordTemplate != null)
          {
            TemplatePath = this.lastSelectedWordTemplate;
          }
          else if (!GeneralConfiguration.IsLastWordTemplateEmpty && RecentTemplates.Count > 0)
          {
            SelectedRecentTemplate = RecentTemplates.First();
            TemplatePath = RecentTemplates.First();
          }
        }
        else
        {
          // Unchecking remembers the path, so checking Word again restores it.
          this.lastSelectedWordTemplate = this.TemplatePath;
        }
        RaisePropertyChanged("IsWordChecked");
      }
    }

    public bool IsHtmlChecked
    {
      get { return isHtmlChecked; }
      set
      {
        isHtmlChecked = value;

        if (value)
        {
          if (!IsDscnChecked)
          {
            this.IsWordChecked = false;
          }

          // Mirrors IsWordChecked for HTML, loading the HTML recent list with true.
          RecentTemplates = RecentTemplateManager.GetRecentFiles(true);
          if (this.lastSelectedHtmlTemplate != null)
          {
            TemplatePath = this.lastSelectedHtmlTemplate;
          }
          else if (this.lastSelectedHtmlTemplate == null && !GeneralConfiguration.IsLastHtmlTemplateEmpty && RecentTemplates.Count > 0)
          {
            SelectedRecentTemplate = RecentTemplates.First();
            TemplatePath = RecentTemplates.First();
          }
        }
        else
        {
          this.lastSelectedHtmlTemplate = this.TemplatePath;
        }
        RaisePropertyChanged("IsHtmlChecked");
      }
    }

    public bool IsDscnChecked
    {
      get { return isDscnChecked; }
      set
      {
        isDscnChecked = value;

        // Checking Dscn clears HTML if it is checked, and otherwise Word, so each cleared setter
        // stores its path. Unchecking Dscn changes no other format.
        if (value)
        {
          if (this.IsHtmlChecked)
          {
            this.IsHtmlChecked = false;
          }
          else if (this.IsWordChecked)
          {
            this.IsWordChecked = false;
          }
        }
        RaisePropertyChanged("IsDscnChecked");
      }
    }

    public bool IsDscnCheckBoxVisible
    {
      get { return this.isDscnCheckBoxVisible; }
      set
      {
        this.isDscnCheckBoxVisible = value;
        RaisePropertyChanged("IsDscnCheckBoxVisible");
      }
    }
    #endregion Bindable properties
    
    #region ICommands
    public ICommand BrowseTemplateCommand
    {
      get
      {
        if(this.browseTemplateCommand == null)
        {
          browseTemplateCommand = new RelayCommand(param => this.BrowseCommandExecute(),
          param => true);
        }
        return browseTemplateCommand;
      }
    }

    public ICommand SaveCommand
    {
      get 
      {
        if (saveCommand == null)
        {
          saveCommand = new RelayCommand(param => this.SaveCommandExecute(),
          param => true);
        }
        return saveCommand; 
      }
    }

    public ICommand OpenPurchaseCommand
    {
      get
      {
        if (openPurchaseCommand == null)
        {
          openPurchaseCommand = new RelayCommand(param =>
              this.OpenLink(GeneralConfiguration.PurchaseLink),
          param => true);
        }
        return openPurchaseCommand;
      }
    }

    public ICommand OpenAboutCommand
    {
      get
      {
        if (openAboutCommand == null)
        {
          openAboutCommand = new RelayCommand(param =>
              this.OpenAbout(),
          param => true);
        }
        return openAboutCommand;
      }
    }
    #endregion ICommands

    private void OpenAbout()
    {
      // Opens the About dialog modally through a new view model.
      var about = new AboutWindowViewModel();
      about.OpenAbout();
    }

    private void OpenLink(string link)
    {
      // Hands the link string to the shell through Process.Start.
      System.Diagnostics.Process.Start(link);
    }

    /// <summary>
    /// A single switch for all five enable flags, which CheckTemplate turns off while a template is
    /// analysed.
    /// </summary>
    private void SetTempalteEnable(bool isEnable)
    {
      this.IsTemplateComboEnabled = isEnable;
      this.IsTemplatePathEnabled = isEnable;
      this.IsBrowseEnabled = isEnable;
      this.IsSaveEnabled = isEnable;
      this.IsSaveAsEnabled = isEnable;
    }

    /// <summary>
    /// Runs on a worker task. The template is opened as HTML when IsHtmlChecked, otherwise as Word.
    /// If a table insert position or the ScrMark text is found, it returns early, and finally
    /// leaves no status flag set. Checks run one at a time, and one whose path was replaced while
    /// it waited changes nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private void CheckTemplate(string path)
    {
      if (path != this.TemplatePath)
      {
        return;
      }

      this.SetTempalteEnable(false);
      try
      {
        this.IsAnalyzing = true;
        // The cast to IDocument gives the conditional one common type. The using block disposes
        // the document on every exit, including the early return.
        using (var document = !IsHtmlChecked ? (IDocument)new WordDocument(path) : new HtmlDocument(path, string.Empty))
        {
          TableInsertPosition position = default(TableInsertPosition);
          // Only a template with neither a table insert position nor the ScrMark text goes on to
          // the write-protection check, and the position it finds is not used.
          if (!document.GetTable(ref position) && !document.ContainsText(GeneralConfiguration.ScrMark))
          {
            IsNoScr = true;
          }
          else
          {
            return;
          }

          // A write-protected template is reported as such; otherwise IsNoScr is set again and
          // stays set after the finally block.
          if (document.IsWriteProtected())
          {
            this.IsWriteProtected = true;
          }
          else
          {
            IsNoScr = true;
          }
        }
      }
      catch (Exception)
      {
        // Any failure while opening or reading the template is reported as write-protected.
        this.IsWriteProtected = true;
      }
      finally
      {
        this.IsAnalyzing = false;
        // Runs on every exit path, so the controls are enabled again even after an exception or an
        // early return.
        this.SetTempalteEnable(true);
      }
    }

    private void BrowseCommandExecute()
    {
      OpenFileDialog openFileDialog = IsHtmlChecked ? DialogFactory.GetOpenHtmlTemplate() : DialogFactory.GetOpenWordTemplate();

      if (openFileDialog.ShowDialog().Value)
      {
        this.TemplatePath = openFileDialog.FileName;
        // A path chosen by browsing clears the recent template selection.
        this.SelectedRecentTemplate = null;
      }
    }

    private void SaveCommandExecute()
    {
      // Each flag records whether that format's remembered path is null or empty. For example,
      // with Word checked and never unchecked, lastSelectedWordTemplate is null, so
      // IsLastWordTemplateEmpty becomes true until the block below saves a valid Word path and
      // sets it to false.
      GeneralConfiguration.IsLastWordTemplateEmpty = string.IsNullOrEmpty(this.lastSelectedWordTemplate);
      GeneralConfiguration.IsLastHtmlTemplateEmpty = string.IsNullOrEmpty(this.lastSelectedHtmlTemplate);

      if (!IsDscnChecked && this.IsValidPath && !string.IsNullOrEmpty(this.TemplatePath))
      {
        // A template is added to the recent list only when Dscn is off and the path is valid and
        // not empty.
        RecentTemplateManager.Add(this.TemplatePath, this.IsHtmlChecked);

        if (this.IsHtmlChecked)
        {
          GeneralConfiguration.IsLastHtmlTemplateEmpty = false;
        }
        else if (this.IsWordChecked)
        {
          GeneralConfiguration.IsLastWordTemplateEmpty = false;
        }
      }

      if (!this.IsValidPath)
      {
        // An invalid path is replaced with an empty string, which through the setter also sets
        // IsEmptyPath.
        this.TemplatePath = string.Empty;
      }

      GeneralConfiguration.IsShowMousePosition = IsShowMousePosition;
      GeneralConfiguration.IsShowStartedApplicationInfo = IsShowStartedApplicationInfo;
      GeneralConfiguration.IsShowContentOfEditFields = IsShowContentOfEditFields;
      GeneralConfiguration.IsSaveUserAction = IsSaveUserAction;
      GeneralConfiguration.Save();
      // The close request carries no arguments.
      RaiseRequestClose(this, null);
    }

    private void SetResources(bool isConvert = false)
    {
      // Convert mode uses the convert title and hides the Dscn checkbox; save mode uses the save
      // title and shows it.
      if (isConvert)
      {
        this.Title = TranslationManager.Instance["FirstSaveOptionsView.TitleConver"];
        IsDscnCheckBoxVisible = false;
      }
      else
      {
        this.Title = TranslationManager.Instance["FirstSaveOptionsView.TitleSave"];
        IsDscnCheckBoxVisible = true;
      }
    }
  }
}
