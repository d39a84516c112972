using System;
using System.Windows;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Localization;
using Hardcodet.Wpf.TaskbarNotification;

namespace Docu_Generator
{
	/// <summary>
	/// Represents a manager of tray icon.
	/// </summary>
	public class TaskbarManager
	{
        private static readonly object SyncRoot = new Object();
		private static volatile TaskbarManager instance;

		private readonly TaskbarIcon taskBarIcon;

		private Window currentWindow;

		/// <summary>
		/// Builds the tray icon once from the packed 16.ico resource, with a translated tooltip,
		/// and wires the left click.
		/// </summary>
		private TaskbarManager()
		{
			System.Windows.Media.Imaging.BitmapImage iconImage = new System.Windows.Media.Imaging.BitmapImage();
			iconImage.BeginInit();
			iconImage.UriSource = new Uri(@"pack://application:,,,/Images/16.ico");
			iconImage.EndInit();

			this.taskBarIcon = new TaskbarIcon
			                   {
									IconSource = iconImage,
									ToolTipText = TranslationManager.Instance.Translate("TaskbarManager.TooltipText") as string
			                   };

			this.taskBarIcon.TrayLeftMouseDown += this.taskBarIcon_TrayLeftMouseDown;
		}

		/// <summary>
		/// Gets an instance of manager.
		/// </summary>
		public static TaskbarManager Instance
		{
			get
			{
				if (instance == null)
				{
					lock (SyncRoot)
					{
						if (instance == null)
						{
							instance = new TaskbarManager();
						}
					}

				}

				return instance;
			}
		}

		/// <summary>
		/// Устанавливает текущее окно.
		/// </summary>
		/// <param name="window"></param>
		public void SetWindow(Window window)
		{
			this.currentWindow = window;
		}

		/// <summary>
		/// Shows the balloon with hot key informations.
		/// </summary>
		/// <param name="timeout">The time span that the balloon should be visible.</param>
		public void ShowHotKeyBalloon(int timeout)
		{
			// The translated text takes six placeholders, from {0} to {5}, in pairs of two keys
			// each for start, stop and pause; a missing translation formats as an empty string.
			string balloongText = string.Format(TranslationManager.Instance.Translate("TaskbarManager.EveryTimeBalloonText") as string ?? string.Empty,
			                                    GeneralConfiguration.HotKeysBkStartRecord,
			                                    GeneralConfiguration.HotKeysEkStartRecord,
			                                    GeneralConfiguration.HotKeysBkStopRecord,
			                                    GeneralConfiguration.HotKeysEkStopRecord,
			                                    GeneralConfiguration.HotKeysBkPauseRecord,
			                                    GeneralConfiguration.HotKeysEkPauseRecord);

			// The title takes the free snapshot hotkey as its single placeholder.
			this.taskBarIcon.ShowBalloonTip(string.Format(TranslationManager.Instance.Translate("TaskbarManager.EveryTimeBalloonTitle") as string ?? string.Empty,
			                                              GeneralConfiguration.HotKeysMakeFreeSnapshot), balloongText, BalloonIcon.Info);
		}

		/// <summary>
		/// Handles the TrayLeftMouseDown event of the taskBarIcon control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
		private void taskBarIcon_TrayLeftMouseDown(object sender, RoutedEventArgs e)
		{
			// Activate brings the window to the front and Focus then moves keyboard input into it;
			// nothing happens before SetWindow has been called.
			if (this.currentWindow != null)
			{
				this.currentWindow.Activate();
				this.currentWindow.Focus();
			}
		}
	}
}
