using System.Collections.Generic;
using Docu_Generator.Tools;
using System.Windows.Input;
using Docu_Generator.Common;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Localization;

namespace Docu_Generator.ViewModel
{
    /// <summary>
    /// ViewModel for the HotKeysConfigurationView.
    /// </summary>
    public class HotKeysConfigurationViewModel : ViewModelBase
    {
        #region Private Members

        private string startBegin;
        private string startEnd;
        /// <summary>
        /// Every backing field stays null until its getter first reads it, which loads the stored
        /// value from GeneralConfiguration once; later edits stay local until Save.
        /// </summary>
        private string stopBegin;
        private string stopEnd;
        private string pauseBegin;
        private string pauseEnd;
        private string freeBegin;
        private string manualBegin;
        private string manualEnd;
        private string annotationBegin;
        private string annotationEnd;

        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;

        private List<string> takeScreenshotMode;

        /// <summary>
        /// Modifier combinations offered for the first part of each hotkey; shared by reference
        /// through BeginKeys, so changing that list changes this one.
        /// </summary>
        private readonly List<string> beginKeys = new List<string> { "Alt", "Alt + Ctrl", "Alt + Ctrl + Shift", "Alt + Shift", "Ctrl", "Ctrl + Shift", "Shift" };

        public string NoneKeyText { get { return TranslationManager.Instance["HotKeysView.NoneKeyText"]; } }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the take screenshot mode list.
        /// </summary>
        /// <value>
        /// The take screenshot mode list.
        /// </value>
        public List<string> TakeScreenshotModeList
        {
            get
            {
                // Built once with the translated "none" entry at the end, so a language switch
                // after first access leaves the old text in this list.
                return takeScreenshotMode ?? (takeScreenshotMode = new List<string>(beginKeys) { NoneKeyText });
            }
        } 

        /// <summary>
        /// Gets the begin keys.
        /// </summary>
        /// <value>
        /// The begin keys.
        /// </value>
        public List<string> BeginKeys
        {
            get
            {
                return beginKeys;
            }
            
        }

        /// <summary>
        /// Gets or sets the begin start record.
        /// </summary>
        /// <value>
        /// The start begin.
        /// </value>
        public string StartBegin
        {
            get
            {
                if (startBegin == null)
                {
                    startBegin = GeneralConfiguration.HotKeysBkStartRecord;
                }
                return startBegin;
            }
            set
            {
                startBegin = value;
                RaisePropertyChanged("StartBegin");
            }
        }

        /// <summary>
        /// Gets or sets the end start record.
        /// </summary>
        /// <value>
        /// The start end.
        /// </value>
        public string StartEnd
        {
            get
            {
                if (startEnd == null)
                {
                    startEnd = GeneralConfiguration.HotKeysEkStartRecord;
                }
                return startEnd;
            }
            set
            {
                startEnd = value;
                RaisePropertyChanged("StartEnd");
            }
        }

        /// <summary>
        /// Gets or sets the begin stop record.
        /// </summary>
        /// <value>
        /// The stop begin.
        /// </value>
        public string StopBegin
        {
            get
            {
                if (stopBegin == null)
                {
                    stopBegin = GeneralConfiguration.HotKeysBkStopRecord;
                }
                return stopBegin;
            }
            set
            {
                stopBegin = value;
                RaisePropertyChanged("StopBegin");
            }
        }

        /// <summary>
        /// Gets or sets the end stop record.
        /// </summary>
        /// <value>
        /// The stop end.
        /// </value>
        public string StopEnd
        {
            get
            {
                if (stopEnd == null)
                {
                    stopEnd = GeneralConfiguration.HotKeysEkStopRecord;
                }
                return stopEnd; 
            }
            set
            {
                stopEnd = value; RaisePropertyChanged("StopEnd");
            }
        }

        /// <summary>
        /// Gets or sets the begin pause record.
        /// </summary>
        /// <value>
        /// The pause begin.
        /// </value>
        public string PauseBegin
        {
            get
            {
                if (pauseBegin == null)
                {
                    pauseBegin = GeneralConfiguration.HotKeysBkPauseRecord;
                }
                return pauseBegin;
            }
            set
            {
                pauseBegin = value;
                RaisePropertyChanged("PauseBegin");
            }
        }

        /// <summary>
        /// Gets or sets the end pause record.
        /// </summary>
        /// <value>
        /// The pause end.
        /// </value>
        public string PauseEnd
        {
            get
            {
                if (pauseEnd == null)
                {
                    pauseEnd = GeneralConfiguration.HotKeysEkPauseRecord;
                }
                return pauseEnd;
            }
            set
            {
                pauseEnd = value; RaisePropertyChanged("PauseEnd");
            }
        }

        /// <summary>
        /// Gets or sets the begin free-screenshot.
        /// </summary>
        /// <value>
        /// The free begin.
        /// </value>
        public string FreeBegin
        {
            get
            {
                if (freeBegin == null)
                {
                    // When the no-key snapshot flag is set, the translated "none" text stands in
                    // for the stored key so the selector shows that entry.
                    freeBegin = GeneralConfiguration.IsNoneKeySnapshotOn ? NoneKeyText : GeneralConfiguration.HotKeysMakeFreeSnapshot;
                }
                return freeBegin;
            }
            set
            {
                freeBegin = value;
                RaisePropertyChanged("FreeBegin");
            }
        }

        public string AnnotationBegin
        {
            get
            {
                if (annotationBegin == null)
                {
                    annotationBegin = GeneralConfiguration.HotKeysBkAnnotation;
                }
                return annotationBegin;
            }
            set
            {
                annotationBegin = value;
                RaisePropertyChanged("AnnotationBegin");
            }
        }
        public string AnnotationEnd
        {
            get
            {
                if (annotationEnd == null)
                {
                    annotationEnd = GeneralConfiguration.HotKeysEkAnnotation;
                }
                return annotationEnd;
            }
            set
            {
                annotationEnd = value;
                RaisePropertyChanged("AnnotationEnd");
            }
        }

        /// <summary>
        /// Gets or sets the begin manual screenshot. 
        /// </summary>
        /// <value>
        /// The manual begin.
        /// </value>
        public string ManualBegin
        {
            get
            {
                if (manualBegin == null)
                {
                    manualBegin = GeneralConfiguration.HotKeysBkScrn;
                }
                return manualBegin;
            }
            set
            {
                manualBegin = value;
                RaisePropertyChanged("ManualBegin");
            }
        }

        /// <summary>
        /// Gets or sets the end manual screenshot.
        /// </summary>
        /// <value>
        /// The manual end.
        /// </value>
        public string ManualEnd
        {
            get
            {
                if (manualEnd == null)
                {
                    manualEnd = GeneralConfiguration.HotKeysEkScrn;
                }
                return manualEnd;
            }
            set
            {
                manualEnd = value;
                RaisePropertyChanged("ManualEnd");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the SaveCommand command.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new RelayCommand(param => { SaveExecute(); }, param => true);
                }
                return saveCommand; 
            }
        }

        /// <summary>
        /// Gets the CancelCommand command.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(param => { RaiseRequestClose(this, new EditAnnotationArgs {IsCancel = true}); }, param => true);
                }
                return cancelCommand; 
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Saves the HotKeyConfigurations on click on the 'Save' command.
        /// </summary>
        private void SaveExecute()
        {
            // Reading through the properties, not the fields, makes untouched values load from
            // configuration first, so they are written back unchanged instead of as null.
            GeneralConfiguration.HotKeysBkStartRecord = StartBegin;
            GeneralConfiguration.HotKeysEkStartRecord = StartEnd;

            GeneralConfiguration.HotKeysBkStopRecord = StopBegin;
            GeneralConfiguration.HotKeysEkStopRecord = StopEnd;

            GeneralConfiguration.HotKeysBkPauseRecord = PauseBegin;
            GeneralConfiguration.HotKeysEkPauseRecord = PauseEnd;

            // FreeBegin may hold the translated "none" text, which is then stored as the snapshot
            // hotkey itself. Picking "none" turns the no-key snapshot flag on, another key turns
            // it off; Cancel leaves it as it was.
            GeneralConfiguration.HotKeysMakeFreeSnapshot = FreeBegin;
            GeneralConfiguration.IsNoneKeySnapshotOn = FreeBegin == NoneKeyText;

            GeneralConfiguration.HotKeysBkScrn = ManualBegin;
            GeneralConfiguration.HotKeysEkScrn = ManualEnd;

            GeneralConfiguration.HotKeysBkAnnotation = AnnotationBegin;
            GeneralConfiguration.HotKeysEkAnnotation = AnnotationEnd;

            // Persist only after every value is assigned, so the stored configuration gets the
            // whole set in one write.
            GeneralConfiguration.Save();

            // IsCancel false tells the view the dialog closed through Save; Cancel sends true and
            // skips writing anything.
            RaiseRequestClose(this, new EditAnnotationArgs {IsCancel = false});
        }
        
        #endregion

    }
}
