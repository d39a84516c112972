/*
 * A window bound to a SelectModeViewModel. Hovering an element runs the command stored in its Tag,
 * and leaving the window runs the view model's leave command. The view model closes the window by
 * raising RequestClose. Any other close, such as the title bar button, shuts the whole application
 * down with exit code 0.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Input;
using Docu_Generator.ViewModel;

namespace Docu_Generator.UI
{
    /// <summary>
    /// Interaction logic for SelectModeViewWindow.xaml
    /// </summary>
    public partial class SelectModeViewWindow : Window
    {
        private readonly SelectModeViewModel viewModel = new SelectModeViewModel();
        private bool isCloseByViewModel;

        public SelectModeViewWindow()
        {
            InitializeComponent();

            DataContext = viewModel;

            viewModel.RequestClose += (s,a) =>
            {
                isCloseByViewModel = true;

                // The flag is set before Close so WindowClosing lets the close through.
                // BeginInvoke queues Close to run after this handler returns.
                Dispatcher.BeginInvoke(new Action(Close));
            };
       }

        /// <summary>
        /// Runs the hover command that the element names in its Tag.
        /// </summary>
        private void ElementMouseEnter(object sender, MouseEventArgs e)
        {
            ((ICommand)((FrameworkElement)sender).Tag).Execute(null);
        }

        private void WindowMouseLeave(object sender, MouseEventArgs e)
        {
            viewModel.WindowMouseLeaveCommand.Execute(null);
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            if (isCloseByViewModel)
            {
                e.Cancel = false;
            }
            else
            {
                // Shutdown ends the application and closes all windows. e.Cancel stays false, so
                // this window closes as well.
                Application.Current.Shutdown(0);
            }
        }
    }
}
