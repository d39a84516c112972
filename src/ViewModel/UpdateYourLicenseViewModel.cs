/*
 * Opens a URL, given as the command parameter, with the system shell, and reports a launch failure
 * to the log and in a message box.
 */
namespace Docu_Generator.ViewModel
{
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Input;
    using Tools;
    using Common.Factory;

    public class UpdateYourLicenseViewModel : ViewModelBase
    {
        private RelayCommand urlCommand;

        public ICommand UrlCommand
        {
            get
            {
                // Created on first access; a non-string parameter becomes a null URL.
                return this.urlCommand ?? (this.urlCommand = new RelayCommand(this.OnUrl));
            }
        }

        private void OnUrl(object param) => this.ShowUrl(param as string);

        public void ShowUrl(string url)
        {
            var psi = new ProcessStartInfo(url)
            {
                UseShellExecute = true
            };

            try
            {
                var p = Process.Start(psi);
                // Process.Start can return null when no new process is started; Close only
                // releases the handle and does not end the launched process.
                p?.Close();
            }
            catch (Win32Exception wex)
            {
                Log.ErrorException(wex.Message, wex);
                System.Windows.MessageBox.Show(wex.Message + "\n" + url, "Install application", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
        }
    }
}
