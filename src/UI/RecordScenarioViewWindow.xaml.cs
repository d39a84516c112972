/*
 * Runs the recording window. The constructor hands the view model the application dispatcher and
 * this window, which screenshot items later use as owner of annotation editors. It also registers
 * the window with the taskbar manager and docks it to the bottom right of the work area. The save
 * buttons call the SaveScenarioManager singleton directly. A close started by the user is
 * cancelled in favour of a confirmation dialog while screenshots exist, and shuts the application
 * down when none do.
 */
namespace Docu_Generator.UI
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using ViewModel;
    using Common;

    public partial class RecordScenarioViewWindow
    {
        private readonly RecordScenarioViewModel viewModel;
        /// <summary>
        /// Set by the view model's close request so that WindowClosing lets that close through
        /// without asking again.
        /// </summary>
        private bool isCloseByViewModel;

        public RecordScenarioViewWindow()
        {
            this.InitializeComponent();

            this.viewModel = new RecordScenarioViewModel();

            this.viewModel.MainDispatcher = Application.Current.Dispatcher;
            this.viewModel.WindowObject = this;

            this.viewModel.RequestClose += (s, a) =>
                                           {
                                               this.isCloseByViewModel = true;
                                               this.Dispatcher.BeginInvoke(new Action(this.Close));
                                           };
            
            this.DataContext = this.viewModel;

            TaskbarManager.Instance.SetWindow(this);
            TaskbarManager.Instance.ShowHotKeyBalloon(10000);

            // position window on right bottom
            var leftSpaceWidth = System.Windows.SystemParameters.PrimaryScreenWidth - System.Windows.SystemParameters.WorkArea.Width;
            // Example: a screen 1920 wide with a 60-pixel taskbar on the left gives a work area
            // 1860 wide and leftSpaceWidth 60, so Left = 1860 - Width + 60, flush with the right
            // edge.
            this.Left = System.Windows.SystemParameters.WorkArea.Width - this.Width + leftSpaceWidth;
            this.Top = System.Windows.SystemParameters.WorkArea.Height - this.Height;
        }

        private void SaveToWordClick(object sender, RoutedEventArgs e)
        {
            SaveScenarioManager.Instance.SaveToWord();
        }

        private void SaveToHtmlClick(object sender, RoutedEventArgs e)
        {
            SaveScenarioManager.Instance.SaveToHtml();
        }

        private void SaveScenarioClick(object sender, RoutedEventArgs e)
        {
            SaveScenarioManager.Instance.SaveScenario();
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            if (this.isCloseByViewModel)
            {
                e.Cancel = false;
                return;
            }

            if (ScreenshotRepository.Instance.Count > 0)
            {
                this.viewModel.ShowCloseConfirmDialog();
                e.Cancel = true;
            }
            else
            {
                // close without wizard 
                Application.Current.Shutdown(0);
            }
        }
    }
}
