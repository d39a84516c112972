/*
 * Drives the recording window. It mirrors the global hook's start, pause, continue and stop events
 * into RecordingState, which sets the start button's text and icon and the window title. It also
 * turns the screenshot repository's add and remove events into a bound collection of item view
 * models. The buttons never change the state themselves: they call into the hook, and the state
 * follows when the hook raises its events back. Stopping either returns to mode selection when
 * nothing was captured, or saves and shuts the application down. The class also hosts the delete
 * and close confirmation overlays and opens or reactivates an annotation editor for the newest
 * screenshot, which needs MainDispatcher and WindowObject to have been assigned from outside.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Threading;
using Docu_Generator.Common;
using Docu_Generator.Common.Factory;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Common.Enums;
using Docu_Generator.UI;
using Docu_Generator.Tools;
using Docu_Generator.Hook;
using Docu_Generator.Localization;

namespace Docu_Generator.ViewModel
{
    public class RecordScenarioViewModel : ViewModelBase
    {
        #region Declarations 

        private string firstTimeInfo;
        private string firstTimeInfoHead;
        /// <summary>
        /// Backing field only; assign through RecordingState so that the button text, icon and
        /// title follow the new state.
        /// </summary>
        private RecordingStateType recordingState;
        private string startButtonContent;
        private bool isShowDeleteScreenshot;
        private bool isShowCloseConfirm;
        private RelayCommand startButtonClicked;
        private RelayCommand stopButtonClicked;
        private RelayCommand addAnnotationClicked;
        private RelayCommand hotKeyClicked;
        private string title;
        private BitmapImage startButtonImageSource;

        #endregion

        #region Constructors

        /// <summary>
        /// The order matters here. The repository is emptied before the handlers are attached, so
        /// the new window starts with an empty list. The hook handlers are attached before
        /// StartHook, so no hook event can arrive without a handler in place.
        /// </summary>
        public RecordScenarioViewModel()
        {
            this.DeleteScreenshotViewModel = new DeleteScreenshotConfirmViewModel();
            this.CloseConfirmViewModel = new RecordScenarioCloseConfirmViewModel();

            ScreenshotRepository.Instance.Clear();
            ScreenshotRepository.Instance.ScreenshotAdded += this.OnScreenshotAdded;
            ScreenshotRepository.Instance.ScreenshotRemoved += this.OnScreenshotRemoved;

            // ClearEvents runs before the subscriptions below, so it cannot remove the handlers
            // this constructor attaches.
            Hook.Hook.ClearEvents();
            // The lambdas drop sender and arguments; each hook event only moves RecordingState or
            // opens the annotation editor.
            Hook.Hook.RecordStarted += (s, a) => { RecordStarted(); };
            Hook.Hook.RecordStoped += (s, a) => { RecordStoped(); };
            Hook.Hook.RecordPaused += (s, a) => { RecordPaused(); };
            Hook.Hook.RecordContinued += (s, a) => { RecordContinued(); };
            Hook.Hook.AddAnnotationHotKeyClicked += (s, a) => { AddAnnotationHotKeyClicked(); };
            Hook.Hook.WindowElevationModeChanged += OnWindowElevationModeChanged;

            this.Screenshots = new ObservableCollection<ScreenshotItemViewModel>();
            // Setting the property rather than the field also fills the start button label, the
            // icon and the title for the stopped state.
            this.RecordingState = RecordingStateType.Stoped;

            StorageManager.ClearCache();

            // Start hooking
            try
            {
                // A failure to start is only logged. The window still opens in the stopped state,
                // and the start button calls StartHook again.
                Hook.Hook.StartHook();
            }
            catch (Exception ex)
            {
                Log.ErrorException(@"Error during hook starting..", ex);
            }

            // Fills the two help texts with the hot keys currently configured.
            this.UpdateHead();

            // The monitor is started only when a file path for automatic closing is configured.
            if (!string.IsNullOrEmpty(SessionConfiguration.Instance.AutoCloseFilePath))
            {
                Log.Info("Auto close monitor started");
                // With screenshots present and Save(false) succeeding, the process exits right
                // after saving. With no screenshots, or when saving fails, control falls through
                // to the same close and exit. Either way the process ends without the prompt that
                // ShowCloseConfirmDialog offers.
                AutoCloseMonitor.Instance.Close += () =>
                                                       {
                                                           if (ScreenshotRepository.Instance.Count > 0)
                                                           {
                                                               if (SaveScenarioManager.Instance.Save(false))
                                                               {
                                                                   RaiseRequestClose(this, null);
                                                                   Environment.Exit(0);
                                                               }
                                                           }

                                                           RaiseRequestClose(this, null);
                                                           Environment.Exit(0);
                                                       };
                // Start runs on a thread pool task, so the constructor returns without waiting for
                // it.
                Task.Factory.StartNew(() => AutoCloseMonitor.Instance.Start());
            }

            Log.Info("Record Scenario view model created!");
        }

        #endregion

        #region Public Properties

        public string FirstTimeInfo
        {
            get => this.firstTimeInfo;

            set
            {
                this.firstTimeInfo = value;
                this.RaisePropertyChanged("FirstTimeInfo");
            }
        }

        public string FirstTimeInfoHead
        {
            get => this.firstTimeInfoHead;

            set
            {
                this.firstTimeInfoHead = value;
                this.RaisePropertyChanged("FirstTimeInfoHead");
            }
        }

        /// <summary>
        /// Bound list of item view models. It changes only through the repository handlers below,
        /// and the annotation command reads its last entry as the newest screenshot.
        /// </summary>
        public ObservableCollection<ScreenshotItemViewModel> Screenshots { get; set; }

        /// <summary>
        /// Each state picks the button label, title and icon. Paused and Stoped both show the
        /// resume icon, labelled Continue and Start respectively. A value outside the three cases
        /// is stored and raised, but leaves the button and title as they were.
        /// </summary>
        public RecordingStateType RecordingState
        {
            get => this.recordingState;

            set
            {
                this.recordingState = value;

                switch (value)
                {
                    case RecordingStateType.Recording:
                        this.StartButtonContent = TranslationManager.Instance["RecordScenarioView.PauseButton"];
                        this.Title = TranslationManager.Instance["RecordScenarioView.TitleRecording"];
                        this.StartButtonImageSource = new BitmapImage(new Uri("/Docu Generator;component/UI/Images/pause_16x16.png", UriKind.Relative));
                        break;
                    case RecordingStateType.Paused:
                        this.StartButtonContent = TranslationManager.Instance["RecordScenarioView.ContinueButton"];
                        this.Title = TranslationManager.Instance["RecordScenarioView.TitlePaused"];
                        this.StartButtonImageSource = new BitmapImage(new Uri("/Docu Generator;component/UI/Images/resume_16x16.png", UriKind.Relative));
                        break;
                    case RecordingStateType.Stoped:
                        this.StartButtonContent = TranslationManager.Instance["RecordScenarioView.StartButton"];
                        this.Title = TranslationManager.Instance["RecordScenarioView.TitleStoped"];
                        this.StartButtonImageSource = new BitmapImage(new Uri("/Docu Generator;component/UI/Images/resume_16x16.png", UriKind.Relative));
                        break;
                }

                this.RaisePropertyChanged("RecordingState");
            }
        }

        public BitmapImage StartButtonImageSource
        {
            get => startButtonImageSource;

            set
            {
                this.startButtonImageSource = value;
                this.RaisePropertyChanged("StartButtonImageSource");
            }
        }

        public string StartButtonContent
        {
            get => this.startButtonContent;

            set
            {
                this.startButtonContent = value;
                this.RaisePropertyChanged("StartButtonContent");
            }
        }

        public string Title
        {
            get => this.title;

            set
            {
                this.title = value;
                this.RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// The hot key properties read GeneralConfiguration on every get and keep no copy, so the
        /// view sees a change only when UpdateHotKeys raises their names.
        /// </summary>
        public string HotKeyStartBegin => GeneralConfiguration.HotKeysBkStartRecord;

        public string HotKeyStartEnd => GeneralConfiguration.HotKeysEkStartRecord;

        public string HotKeyStopBegin => GeneralConfiguration.HotKeysBkStopRecord;

        public string HotKeyStopEnd => GeneralConfiguration.HotKeysEkStopRecord;

        public string HotKeyPauseBegin => GeneralConfiguration.HotKeysBkPauseRecord;

        public string HotKeyPauseEnd => GeneralConfiguration.HotKeysEkPauseRecord;

        public string HotKeyFreeBegin => GeneralConfiguration.HotKeysMakeFreeSnapshot;

        public string HotKeyManualBegin => GeneralConfiguration.HotKeysBkScrn;

        public string HotKeyManualEnd => GeneralConfiguration.HotKeysEkScrn;
        public string HotKeyAnnotationBegin => GeneralConfiguration.HotKeysBkAnnotation;
       
        public string HotKeyAnnotationEnd => GeneralConfiguration.HotKeysEkAnnotation;
        
        public bool IsShowCloseConfirm
        {
            get => this.isShowCloseConfirm;

            set
            {
                this.isShowCloseConfirm = value;
                this.RaisePropertyChanged("IsShowCloseConfirm");
            }
        }

        public bool IsShowDeleteScreenshot
        {
            get => this.isShowDeleteScreenshot;

            set
            {
                this.isShowDeleteScreenshot = value;
                this.RaisePropertyChanged("IsShowDeleteScreenshot");
            }
        }

        /// <summary>
        /// Also read live from the hook each time; OnWindowElevationModeChanged raises its change
        /// notification.
        /// </summary>
        public bool IsElevatedWindowActivated => Hook.Hook.IsCurrentWindowElevated;

        /// <summary>
        /// Static list shared by all instances. The annotation command creates it on first use and
        /// adds each editor window it opens.
        /// </summary>
        public static List<EditAnnotationViewWindow> AnotationWindow { get; set; }

        /// <summary>
        /// Must be set before AddAnnotationClickedExecute runs, because that method reaches the UI
        /// thread only through this dispatcher.
        /// </summary>
        public Dispatcher MainDispatcher { get; set; }

        /// <summary>
        /// Becomes the owner of each annotation editor window that is opened.
        /// </summary>
        public RecordScenarioViewWindow WindowObject { get; set; }

        public DeleteScreenshotConfirmViewModel DeleteScreenshotViewModel { get; set; }

        public RecordScenarioCloseConfirmViewModel CloseConfirmViewModel { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// Each command is created on the first get and reused afterwards, so every binding
        /// receives the same instance.
        /// </summary>
        public ICommand StartButtonClicked
        {
            get
            {
                if (this.startButtonClicked == null)
                {
                    this.startButtonClicked = new RelayCommand(
                        param => this.StartButtonClickedExecute(),
                        param => true);
                }

                return this.startButtonClicked;
            }
        }

        /// <summary>
        /// Stop is offered only while recording or paused, never in the stopped state.
        /// </summary>
        public ICommand StopButtonClicked
        {
            get
            {
                if (this.stopButtonClicked == null)
                {
                    this.stopButtonClicked = new RelayCommand(
                        param => this.StopButtonClickedExecute(),
                        param => this.RecordingState != RecordingStateType.Stoped);
                }

                return this.stopButtonClicked;
            }
        }

        public ICommand HotKeyClicked
        {
            get
            {
                if (this.hotKeyClicked == null)
                {
                    this.hotKeyClicked = new RelayCommand(
                        param => this.HotKeyClickedClickedExecute(),
                        param => true);
                }

                return this.hotKeyClicked;
            }
        }

        /// <summary>
        /// Enabled only while at least one screenshot is listed; the same test guards the hot key
        /// path in ShowAddAnnotation.
        /// </summary>
        public ICommand AddAnnotationClicked
        {
            get
            {
                if (this.addAnnotationClicked == null)
                {
                    this.addAnnotationClicked = new RelayCommand(
                        param => this.AddAnnotationClickedExecute(),
                        param => this.AddAnnotationClickedCanExecute());
                }

                return this.addAnnotationClicked;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// ClearEvents first drops the handlers from an earlier display, so each answer runs only
        /// the actions passed this time. The caller's action is subscribed before the hide handler,
        /// so it runs first and the overlay closes afterwards.
        /// </summary>
        public void ShowDeleteScreenshotConfirmDialog(
            Action yesClickedAction, Action noClickeAction)
        {
            this.IsShowDeleteScreenshot = true;

            this.DeleteScreenshotViewModel.ClearEvents();

            this.DeleteScreenshotViewModel.YesClicked += yesClickedAction;
            this.DeleteScreenshotViewModel.YesClicked += this.HideDeleteScreenshotConfirmDialog;

            this.DeleteScreenshotViewModel.NoClicked += noClickeAction;
            this.DeleteScreenshotViewModel.NoClicked += this.HideDeleteScreenshotConfirmDialog;
        }

        public void HideDeleteScreenshotConfirmDialog()
        {
            this.IsShowDeleteScreenshot = false;
        }

        /// <summary>
        /// Each button hides the overlay first. Save shuts the application down only when
        /// Save(false) reports success; otherwise the window stays open with the overlay hidden.
        /// Don't Save shuts down without saving, and Cancel only hides the overlay.
        /// </summary>
        public void ShowCloseConfirmDialog()
        {
            this.IsShowCloseConfirm = true;

            this.CloseConfirmViewModel.ClearEvents();

            this.CloseConfirmViewModel.CancelClicked += this.HideCloseConfirmDialog;

            this.CloseConfirmViewModel.SaveClicked += this.HideCloseConfirmDialog;
            this.CloseConfirmViewModel.SaveClicked += () =>
                                                          {
                                                              if (SaveScenarioManager.Instance.Save(false))
                                                              {
                                                                  RaiseRequestClose(this, null);
                                                                  Application.Current.Shutdown(0);
                                                              }
                                                          };

            this.CloseConfirmViewModel.DontSaveClicked += this.HideCloseConfirmDialog;
            this.CloseConfirmViewModel.DontSaveClicked += () =>
                                                              {
                                                                  RaiseRequestClose(this, null);
                                                                  Application.Current.Shutdown(0);
                                                              };
        }

        public void HideCloseConfirmDialog()
        {
            this.IsShowCloseConfirm = false;
        }

        #endregion

        #region Commands 

        /// <summary>
        /// The hot key texts are refreshed only when the modal configuration window returns true;
        /// cancelling leaves them as they were.
        /// </summary>
        private void HotKeyClickedClickedExecute()
        {
            HotKeysConfigurationViewWindow window = new HotKeysConfigurationViewWindow();

            if (window.ShowDialog() == true)
            {
                this.UpdateHotKeys();
            }
        }

        /// <summary>
        /// Raises every hot key property so the view rereads GeneralConfiguration, then rebuilds
        /// the help texts, which embed the same keys.
        /// </summary>
        private void UpdateHotKeys()
        {
            this.RaisePropertyChanged("HotKeyStartBegin");
            this.RaisePropertyChanged("HotKeyStartEnd");
            this.RaisePropertyChanged("HotKeyStopBegin");
            this.RaisePropertyChanged("HotKeyStopEnd");
            this.RaisePropertyChanged("HotKeyPauseBegin");
            this.RaisePropertyChanged("HotKeyPauseEnd");
                this.RaisePropertyChanged("HotKeyFreeBegin");
                this.RaisePropertyChanged("HotKeyManualBegin");
                this.RaisePropertyChanged("HotKeyManualEnd");
                this.RaisePropertyChanged("HotKeyAnnotationBegin");
                this.RaisePropertyChanged("HotKeyAnnotationEnd");

            this.UpdateHead();
        }
        
        /// <summary>
        /// The hot key handler does not open the editor itself. It starts a new STA thread running
        /// ShowAddAnnotation and returns at once; the editor is then created through
        /// MainDispatcher.
        /// </summary>
        private void AddAnnotationHotKeyClicked()
        {
            Thread annotationThread = new Thread(new ThreadStart(ShowAddAnnotation));
            annotationThread.SetApartmentState(ApartmentState.STA);
            annotationThread.Start();
        }
        /// <summary>
        /// Screenshots.Count is read on that separate thread. With zero screenshots nothing happens
        /// and the thread ends.
        /// </summary>
        private void ShowAddAnnotation()
        {
            if (Screenshots.Count>0)
            {
                AddAnnotationClickedExecute();
            }
        }
        /// <summary>
        /// Edits the newest screenshot. If an editor for it is already open, that editor is brought
        /// to the front; otherwise a new owned editor is shown. For example, with screenshots A and
        /// B and an editor open for A, the first call opens an editor for B, and a second call only
        /// activates it.
        /// </summary>
        private void AddAnnotationClickedExecute()
        {
            // Read on the UI thread, which changes the list; from the hot key's thread as well.
            var lastScreentshot = MainDispatcher.Invoke(() => this.Screenshots.LastOrDefault());
            if (lastScreentshot == null)
            {
                return;
            }

            // The window scan and window creation both run inside Invoke, on the UI thread that
            // owns Application.Current.Windows.
            MainDispatcher.Invoke(
                new Action(() =>
                           {

                               EditAnnotationViewWindow window = null;
                               try
                               {
                                   // Windows are matched on the unique identifier of their view
                                   // model's screenshot. If several match, the last one found is
                                   // kept.
                                   foreach (
                                       var item in
                                           Application.Current.Windows.Cast<Window>().Where(
                                               item => item is EditAnnotationViewWindow))
                                   {
                                       var w = item as EditAnnotationViewWindow;
                                       if (w != null)
                                       {
                                           var wm = w.DataContext as EditAnnotationViewModel;
                                           if (wm != null && wm.CurrentScreenshot.UniqeIdentifier == lastScreentshot.UniqeIdentifier)
                                           {
                                               window = w;
                                           }
                                       }
                                   }

                               }
                               catch
                               { }

                               // Any exception during the scan is swallowed and leaves window
                               // null, so a new editor is opened instead of activating one.
                               if (window != null)
                               {
                                   window.Activate();
                               }
                               else
                               {
                                   // New editors are tracked in the static list, owned by the
                                   // recording window and shown non-modally, so recording
                                   // continues behind them.
                                   var newwindow = new EditAnnotationViewWindow(lastScreentshot);
                                   if (AnotationWindow == null)
                                   {
                                       AnotationWindow = new List<EditAnnotationViewWindow>();
                                   }
                                   AnotationWindow.Add(newwindow);
                                   newwindow.Owner = this.WindowObject;
                                   newwindow.Show();
                               }

                           }));
        }

        private bool AddAnnotationClickedCanExecute()
        {
            return this.Screenshots.Count > 0;
        }

        /// <summary>
        /// The button only asks the hook to act: Stoped starts the hook, Paused resumes it and
        /// Recording pauses it. RecordingState changes later, when the hook raises RecordStarted,
        /// RecordContinued or RecordPaused.
        /// </summary>
        private void StartButtonClickedExecute()
        {
            switch (this.RecordingState)
            {
                case RecordingStateType.Stoped:
                    Hook.Hook.StartHook();
                    break;

                case RecordingStateType.Paused:
                    Hook.Hook.SetPaused(false);
                    break;

                case RecordingStateType.Recording:
                    Hook.Hook.SetPaused(true);
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// The save or close path runs from RecordStoped once the hook reports the stop, not here.
        /// </summary>
        private void StopButtonClickedExecute()
        {
            Hook.Hook.StopHook();
        }

        #endregion

        #region Process Events

        /// <summary>
        /// Arguments of any other type are ignored. Each ScreenshotArgs appends one item view
        /// model, and the last item is the one the annotation command treats as newest.
        /// </summary>
        private void OnScreenshotAdded(object sender, EventArgs args)
        {
            ScreenshotArgs screenshotArgs = args as ScreenshotArgs;
            if (screenshotArgs != null)
            {
                this.Screenshots.Add(new ScreenshotItemViewModel(screenshotArgs.Item, this));
            }
        }

        /// <summary>
        /// The item is found by equal Source. Only the first match is removed, and a Source not in
        /// the list is ignored.
        /// </summary>
        private void OnScreenshotRemoved(object sender, EventArgs args)
        {
            ScreenshotArgs screenshot = args as ScreenshotArgs;
            if (screenshot != null)
            {
                var vm = this.Screenshots.FirstOrDefault(item => item.Source == screenshot.Item.Source);
                if (vm != null)
                {
                    this.Screenshots.Remove(vm);
                }
            }
        }

        private void OnWindowElevationModeChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged("IsElevatedWindowActivated");
        }

        private void RecordStarted()
        {
            this.RecordingState = RecordingStateType.Recording;
        }

        /// <summary>
        /// With nothing captured, the window hands over to mode selection without saving. Otherwise
        /// it tries to save: success shuts the application down, while a failed save starts the
        /// hook again so the captured screenshots stay in this window.
        /// </summary>
        private void RecordStoped()
        {
            this.RecordingState = RecordingStateType.Stoped;

            if (ScreenshotRepository.Instance.Count == 0)
            {
                SelectModeViewWindow window = new SelectModeViewWindow();
                window.Show();

                // The next recording window's view model takes the repository's events over.
                ScreenshotRepository.Instance.ScreenshotAdded -= this.OnScreenshotAdded;
                ScreenshotRepository.Instance.ScreenshotRemoved -= this.OnScreenshotRemoved;
                this.RaiseRequestClose(this, null);
            }
            else
            {
                if (SaveScenarioManager.Instance.Save(false))
                {
                    this.RaiseRequestClose(this, null);
                    Application.Current.Shutdown(0);
                }
                else
                {
                    Hook.Hook.StartHook();
                }
            }
        }

        private void RecordPaused()
        {
            this.RecordingState = RecordingStateType.Paused;
        }

        private void RecordContinued()
        {
            this.RecordingState = RecordingStateType.Recording;
        }

        /// <summary>
        /// The head text gets the free snapshot key as its only argument. The info text gets six
        /// keys in the order start begin, start end, stop begin, stop end, pause begin, pause end,
        /// which the translated template must place as placeholders 0 to 5.
        /// </summary>
        private void UpdateHead()
        {
            this.FirstTimeInfoHead = string.Format(
              TranslationManager.Instance["RecordScenarioView.FirstTimeInfoHead"],
              GeneralConfiguration.HotKeysMakeFreeSnapshot);

            this.FirstTimeInfo = string.Format(
                TranslationManager.Instance["RecordScenarioView.FirstTimeInfo"],
                GeneralConfiguration.HotKeysBkStartRecord,
                GeneralConfiguration.HotKeysEkStartRecord,
                GeneralConfiguration.HotKeysBkStopRecord,
                GeneralConfiguration.HotKeysEkStopRecord,
                GeneralConfiguration.HotKeysBkPauseRecord,
                GeneralConfiguration.HotKeysEkPauseRecord);
               
        }
        #endregion
    }
}
