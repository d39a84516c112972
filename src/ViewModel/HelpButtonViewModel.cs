using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Tools;

namespace Docu_Generator.ViewModel
{
    
    /// <summary>
    /// ViewModel for the "HelpButton" view.
    /// </summary>
    public class HelpButtonViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Defines if the 'Purchase' button is visible.
        /// </summary>
        public bool IsPurchaseVisible
        {
            get
            {
                // Only absolute http or https links count, so a relative path, a bare host name or
                // another scheme hides the button even though the command would still pass it to
                // the shell.
                return (!string.IsNullOrEmpty(GeneralConfiguration.PurchaseLink) &&
                        (GeneralConfiguration.PurchaseLink.StartsWith("http://") || GeneralConfiguration.PurchaseLink.StartsWith("https://")));
            }
        }

        /// <summary>
        /// Defines if the 'License-button' is visible.
        /// </summary>
        public Visibility IsLicenseVisible
        {
            get
            {
                // The licence is treated as a local file path; when the file is missing the button
                // collapses instead of showing a command that would fail on open.
                if (!string.IsNullOrEmpty(GeneralConfiguration.LicenseAgreement) && File.Exists(GeneralConfiguration.LicenseAgreement))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Opens the AboutWindow.
        /// </summary>
        private ICommand openAboutCommand = null;
        /// <summary>
        /// Gets the OpenAboutCommand command.
        /// </summary>
        public ICommand OpenAboutCommand
        {
            get
            {
                if (openAboutCommand == null)
                {
                    openAboutCommand = new RelayCommand(param => {OpenAbout();}, (param) => {return true;});
                }
                return openAboutCommand;
            }
        }

        /// <summary>
        /// Opens the purchase-link in the default application.
        /// </summary>
        private ICommand openPurchaseCommand = null;
        /// <summary>
        /// Gets the OpenPurchaseCommand command.
        /// </summary>
        public ICommand OpenPurchaseCommand
        {
            get { return openPurchaseCommand ?? (openPurchaseCommand = new RelayCommand(param => { OpenLink(GeneralConfiguration.PurchaseLink); }, (param) => { return true; })); }
        }

        /// <summary>
        /// Opens the license-aggreement in the default application.
        /// </summary>
        private ICommand openLicenseCommand = null;
        /// <summary>
        /// Gets the OpenLicenseCommand command.
        /// </summary>
        public ICommand OpenLicenseCommand
        {
            get { return openLicenseCommand ?? (openLicenseCommand = new RelayCommand(param => { OpenFile(GeneralConfiguration.LicenseAgreement); }, (param) => { return true; })); }
        }

        /// <summary>
        /// Opens the userguide in the default application.
        /// </summary>
        private ICommand openUserGuideCommand = null;
        /// <summary>
        /// Gets the OpenUserGuideCommand command.
        /// </summary>
        public ICommand OpenUserGuideCommand
        {
            get { return openUserGuideCommand ?? (openUserGuideCommand = new RelayCommand(param =>
            {
                // Falls back to the online help when no local guide file exists, so the command
                // never hands a missing path to OpenFile.
                if (File.Exists(GeneralConfiguration.UserGuide))
                {
                    OpenFile(GeneralConfiguration.UserGuide);
                }
                else
                {
                    OpenLink(GeneralConfiguration.HelpUrl);
                }
            }, (param) => { return true; })); }
        }

        /// <summary>
        /// Opens the online help in the default application.
        /// </summary>
        private ICommand showHelpWindowCommand = null;
        /// <summary>
        /// Gets the ShowHelpWindowCommand command.
        /// </summary>
        public ICommand ShowHelpWindowCommand
        {
            get { return showHelpWindowCommand ?? (showHelpWindowCommand = new RelayCommand(param => { OpenLink(GeneralConfiguration.HelpUrl); }, (param) => { return true; })); }
        }

        /// <summary>
        /// Opens the default mail-software and adds the support-mail as reciever.
        /// </summary>
        private ICommand mailSupportCommand = null;
        /// <summary>
        /// Gets the MailSupportCommand command.
        /// </summary>
        public ICommand MailSupportCommand
        {
            // Unlike the other commands no CanExecute is given here; the address is appended as
            // is, so an empty SupportMail still opens a blank "mailto:" message.
            get { return mailSupportCommand ?? (mailSupportCommand = new RelayCommand(param => { OpenLink("mailto:" + GeneralConfiguration.SupportMail); })); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opens a 'about window'.
        /// </summary>
        private void OpenAbout()
        {
            var viewModel = new AboutWindowViewModel();
            viewModel.OpenAbout();
        }

        /// <summary>
        /// Opens a file with its standard programm.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        private void OpenFile(string fileName)
        {
            // When the program runs from a UNC share, the file is copied to the user's temp folder
            // first and opened from there instead of from the share path.
            if (GeneralConfiguration.AssemblyDirectory.StartsWith("\\\\"))
            {
                var target = Environment.GetEnvironmentVariable("temp") + @"\" + Path.GetFileName(fileName);
                // Overwrites an earlier copy of the same name, so repeated clicks keep working;
                // two sources with the same file name share one temp target.
                File.Copy(fileName, target, true);
                fileName = target;
            }
            // UseShellExecute lets Windows pick the program registered for the file type instead
            // of running the file itself.
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName)
            {
                UseShellExecute = true
            };
            Process.Start(startInfo);
        }

        /// <summary>
        /// Opens a link with its standard programm.
        /// </summary>
        /// <param name="link">The link.</param>
        private void OpenLink(string link)
        {
            // Process.Start(string) uses the shell, so URLs and mailto links open in the default
            // browser or mail client.
            Process.Start(link);
        }

        #endregion
    }
}
