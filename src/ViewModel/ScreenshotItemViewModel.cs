/*
 * Wraps one ScreenshotItem for the recording list. Source and Annotation read and write the model
 * directly and raise change notifications, including for the values derived from the annotation.
 * Three commands copy the image to the clipboard, remove the screenshot and open or bring forward
 * the annotation editor. Removal asks the parent view model for confirmation unless quiet deletion
 * is configured. Open editors are tracked in the static RecordScenarioViewModel.AnotationWindow
 * list, which this class creates on demand, adds to and prunes when its screenshot is removed.
 */
namespace Docu_Generator.ViewModel
{
    using Localization;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using Common;
    using Common.Configuration;
    using Common.Model;
    using Tools;
    using UI;

    public class ScreenshotItemViewModel : ViewModelBase
    {
        #region Variables
        /// <summary>
        /// This reference is the one that removal hands to ScreenshotRepository.
        /// </summary>
        private readonly ScreenshotItem screenshot;
        private readonly RecordScenarioViewModel parentViewModel;
        private RelayCommand editAnnotationClicked;
        private RelayCommand removeScreenshotClicked;
        private RelayCommand copyScreenshotClicked;
        /// <summary>
        /// Each wrapper gets a fresh Guid and editors are matched to items by it, so two wrappers
        /// of the same ScreenshotItem count as different items.
        /// </summary>
        private Guid unique;
        #endregion

        public ScreenshotItemViewModel(ScreenshotItem screenshot, RecordScenarioViewModel parentViewModel)
        {
            this.screenshot = screenshot;
            this.parentViewModel = parentViewModel;
            unique = Guid.NewGuid();
        }

        #region Properties
        /// <summary> Gets or sets the screenshot source. </summary>
        public string Source
        {
            get
            {
                return screenshot.Source;
            }
            set
            {
                screenshot.Source = value;
                this.RaisePropertyChanged("Source");
            }
        }

        /// <summary> Gets or sets the annotation. </summary>
        public string Annotation
        {
            get { return screenshot.Annotation; }
            set
            {
                screenshot.Annotation = value;
                // HasAnnotation and AnnotationButtonText both depend on the annotation, so
                // bindings to them are notified as well.
                this.RaisePropertyChanged("Annotation");
                this.RaisePropertyChanged("HasAnnotation");
                this.RaisePropertyChanged("AnnotationButtonText");
            }
        }

        /// <summary> Gets a value indicating whether this instance has annotation. </summary>
        public bool HasAnnotation
        {
            get { return screenshot.HasAnnotation; }
        }

        public string AnnotationButtonText
        {
            get
            {
                // The tooltip switches between edit and add wording through resource keys, and is
                // re-read after each annotation change.
                return HasAnnotation 
                    ? ResxTranslationProvider.TranslateFromResource("RecordScenarioView.EditAnnotationToolTip") 
                    : ResxTranslationProvider.TranslateFromResource("RecordScenarioView.AddAnnotationToolTip");
            }
        }

        public Guid UniqeIdentifier
        {
            get { return unique; }
        }

        #endregion

        #region Command Handlers
        /// <summary> Removes the screenshot </summary>
        public ICommand RemoveScreenshotClicked
        {
            get
            {
                // Created lazily on first access and cached; CanExecute always returns true.
                if (this.removeScreenshotClicked == null)
                {
                    this.removeScreenshotClicked = new RelayCommand(param => this.RemoveScreenshotClickedExecute(), param => true);
                }
                return this.removeScreenshotClicked;
            }
        }


        /// <summary> Edit the screenshot annotation </summary>
        public ICommand EditAnnotationClicked
        {
            get
            {
                if (this.editAnnotationClicked == null)
                {
                    this.editAnnotationClicked = new RelayCommand(param => this.EditAnnotationClickedExecute(), param => true);
                }
                return this.editAnnotationClicked;
            }
        }

        public ICommand CopyScreenshotClicked
        {
            get
            {
                if (this.copyScreenshotClicked == null)
                {
                    this.copyScreenshotClicked = new RelayCommand(param => this.CopyScreenshotToClipboard(), param => true);
                }
                return this.copyScreenshotClicked;
            }
        }
        #endregion

        #region Helper Methods

        private void CopyScreenshotToClipboard()
        {
            // Source is parsed as a URI, so it has to be an absolute path or URI; otherwise the
            // Uri constructor throws.
            Clipboard.SetImage(new BitmapImage(new Uri(Source)));
        }

        private void RemoveScreenshotClickedExecute()
        {
            if (SessionConfiguration.Instance.IsDeleteScreenshotQuite)
            {
                // With quiet deletion configured, the screenshot is removed at once without a
                // dialog.
                this.RemoveScreenshotCalback();

                return;
            }

            // Otherwise the parent shows the confirmation dialog and is handed the removal
            // callback; the second argument is null.
            parentViewModel.ShowDeleteScreenshotConfirmDialog(RemoveScreenshotCalback, null);

        }

        /// <summary> Handele remove screenshot. </summary>
        private void RemoveScreenshotCalback()
        {
            // Removal from the repository happens before, and independently of, the editor cleanup
            // below, whose errors are swallowed.
            ScreenshotRepository.Instance.Remove(screenshot);

            // Close Annotation window
            if (RecordScenarioViewModel.AnotationWindow != null)
            {
                try
                {
                    EditAnnotationViewWindow annotationView = null;
                    foreach (EditAnnotationViewWindow item in RecordScenarioViewModel.AnotationWindow)
                    {
                        var dataContext = item.DataContext as EditAnnotationViewModel;
                        
                        // A window whose DataContext is not an EditAnnotationViewModel ends the
                        // whole method, so windows after it are not checked.
                        if (dataContext == null)
                        {
                            return;
                        }

                        // Neither this class nor ViewModelBase overrides Equals, so this matches
                        // only an editor opened for this exact wrapper.
                        if (dataContext.CurrentScreenshot.Equals(this))
                        {
                            item.Close();
                            annotationView = item;
                        }
                    }

                    // Removal from the list happens after the loop; if several editors matched,
                    // only the last one recorded is removed here.
                    if (annotationView != null)
                    {
                        RecordScenarioViewModel.AnotationWindow.Remove(annotationView);
                    }
                }
                catch
                {
                    // Exceptions is not relevant
                }
            }
        }

        /// <summary> Shows the edit annotation view. </summary>
        private void EditAnnotationClickedExecute()
        {
            // If Edit view is already shown, it will be brought into focus. 

            EditAnnotationViewWindow annotationViewWindow = null;

            try
            {
                // Unlike removal, this search scans Application.Current.Windows and matches by
                // UniqeIdentifier; any exception during the scan is ignored and a new editor is
                // opened.
                foreach (var window in Application.Current.Windows.Cast<Window>().Where(item => item is EditAnnotationViewWindow))
                {
                    var box = window as EditAnnotationViewWindow;

                    if (box != null)
                    {
                        var dataContext = box.DataContext as EditAnnotationViewModel;

                        if (dataContext != null && dataContext.CurrentScreenshot.UniqeIdentifier == UniqeIdentifier)
                        {
                            annotationViewWindow = box;
                        }

                    }
                }
            }
            catch { }

            if (annotationViewWindow != null)
            {
                // An editor already open for this item is activated instead of opening a second
                // one.
                annotationViewWindow.Activate();

                return;
            }

            var newWindow = new EditAnnotationViewWindow(this);
            
            if (RecordScenarioViewModel.AnotationWindow == null)
            {
                RecordScenarioViewModel.AnotationWindow = new System.Collections.Generic.List<EditAnnotationViewWindow>();
            }

            // The new window is added to the shared list before it is shown; its OnClosing removes
            // it again.
            RecordScenarioViewModel.AnotationWindow.Add(newWindow);
            // Owner is set before Show so the editor stays above the recording window and closes
            // with it.
            newWindow.Owner = parentViewModel.WindowObject;
            newWindow.Show();
        }
        #endregion
    }

}
