// Stand-in for the TaskbarIcon of the Hardcodet.Wpf.TaskbarNotification package, which is not
// served: the members the program calls, handed on to WinForms' NotifyIcon.
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Hardcodet.Wpf.TaskbarNotification
{
    /// <summary>The symbol of a balloon; the values are those of WinForms' ToolTipIcon.</summary>
    public enum BalloonIcon
    {
        None,
        Info,
        Warning,
        Error
    }

    public class TaskbarIcon
    {
        private readonly NotifyIcon notifyIcon = new NotifyIcon { Visible = true };
        private ImageSource iconSource;

        public TaskbarIcon()
        {
            this.notifyIcon.MouseDown += (s, e) =>
            {
                if (e.Button == MouseButtons.Left)
                {
                    this.TrayLeftMouseDown?.Invoke(this, new RoutedEventArgs());
                }
            };
        }

        public event RoutedEventHandler TrayLeftMouseDown;

        /// <summary>An icon of the application's resources, such as a pack URI to an .ico.</summary>
        public ImageSource IconSource
        {
            get => this.iconSource;
            set
            {
                this.iconSource = value;
                var uri = ((BitmapImage)value).UriSource;
                this.notifyIcon.Icon = new Icon(System.Windows.Application.GetResourceStream(uri).Stream);
            }
        }

        public string ToolTipText
        {
            get => this.notifyIcon.Text;
            set => this.notifyIcon.Text = value;
        }

        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            this.notifyIcon.ShowBalloonTip(10000, title, message, (ToolTipIcon)symbol);
        }
    }
}
