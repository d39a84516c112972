// Stand-in for the about-window view model of PACE.Common.UI, the maker's UI library, which is not
// served: the members that the program's AboutWindowViewModel overrides and calls.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace PACE.Common.UI.AboutWindow
{
    public abstract class AboutWindowViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public abstract string ButtonName { get; set; }

        public abstract string CopyrightText { get; protected set; }

        public abstract string OrderId { get; protected set; }

        public abstract string IssuedOn { get; protected set; }

        public abstract string LicenseType { get; protected set; }

        public abstract string MaintenanceLeft { get; protected set; }

        public abstract bool IsUnlimited { get; protected set; }

        public abstract bool IsNewVersionAvailable { get; protected set; }

        public abstract string LicenseHolder { get; protected set; }

        public abstract bool IsRegistered { get; protected set; }

        public abstract string NewVersion { get; protected set; }

        public abstract ImageSource ProductImage { get; set; }

        public abstract string ProductName { get; protected set; }

        public abstract string ProductVersion { get; protected set; }

        public abstract string SerialKey { get; set; }

        public abstract string ValidTo { get; protected set; }

        public abstract ICommand BuyNowCommand { get; }

        public abstract ICommand DownloadNewVersionCommand { get; }

        public abstract ICommand EnterRegInfoCommand { get; }

        public abstract ICommand ExitCommand { get; }

        public abstract ICommand OpenHomepageCommand { get; }

        public abstract ICommand OpenLicenseAgreementCommand { get; }

        public abstract ICommand OpenSupportPortalCommand { get; }

        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            this.OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        /// <summary>Closes the window given as the command parameter.</summary>
        protected void CloseWindow(object window)
        {
            (window as Window)?.Close();
        }

        protected void OpenLinkInBrowser(string url)
        {
            Process.Start(url);
        }

        protected void OpenInExplorer(string path)
        {
            Process.Start("explorer.exe", "\"" + path + "\"");
        }
    }
}
