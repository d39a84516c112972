using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Docu_Generator.Common;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Common.Factory;
using Docu_Generator.Common.Model;
using Docu_Generator.Localization;

namespace Docu_Generator.Hook
{
    /// <summary>
    /// Records the user's work: low-level keyboard and mouse hooks on the UI thread take the
    /// screenshots and act on the hot keys; a foreground hook watches for elevated windows.
    /// </summary>
    public static class Hook
    {
        // The hook delegates stay referenced here, so they are not collected while hooked.
        private static readonly Win32Api.LowLevelHookProc KeyboardProc = OnKeyboard;
        private static readonly Win32Api.LowLevelHookProc MouseProc = OnMouse;
        private static readonly Win32Api.WinEventProc ForegroundProc = OnForegroundChanged;

        private static IntPtr keyboardHook;
        private static IntPtr mouseHook;
        private static IntPtr foregroundHook;
        private static bool isPaused;
        private static bool isElevated;
        private static Keys lastKeyDown;
        private static SynchronizationContext context;

        internal enum HotKey
        {
            None,
            Start,
            Stop,
            Pause,
            Screenshot,
            Annotation
        }

        public static event EventHandler RecordStarted;

        public static event EventHandler RecordStoped;

        public static event EventHandler RecordPaused;

        public static event EventHandler RecordContinued;

        public static event EventHandler AddAnnotationHotKeyClicked;

        public static event EventHandler WindowElevationModeChanged;

        /// <summary>
        /// Whether the process of the foreground window is elevated; one whose token this
        /// program may not read counts as elevated, this program's own windows never do.
        /// </summary>
        public static bool IsCurrentWindowElevated
        {
            get
            {
                Win32Api.GetWindowThreadProcessId(Win32Api.GetForegroundWindow(), out uint processId);
                if (processId == Process.GetCurrentProcess().Id)
                {
                    return false;
                }

                IntPtr process = Win32Api.OpenProcess(Win32Api.PROCESS_QUERY_LIMITED_INFORMATION, false, processId);
                if (process == IntPtr.Zero)
                {
                    return false;
                }

                try
                {
                    if (!Win32Api.OpenProcessToken(process, Win32Api.TOKEN_QUERY, out IntPtr token))
                    {
                        return true;
                    }

                    Win32Api.GetTokenInformation(token, Win32Api.TokenElevation, out int elevation, sizeof(int), out int length);
                    Win32Api.CloseHandle(token);
                    return elevation != 0;
                }
                finally
                {
                    Win32Api.CloseHandle(process);
                }
            }
        }

        public static void ClearEvents()
        {
            RecordStarted = null;
            RecordStoped = null;
            RecordPaused = null;
            RecordContinued = null;
            AddAnnotationHotKeyClicked = null;
            WindowElevationModeChanged = null;
        }

        /// <summary>
        /// Installs the hooks on the calling thread, which must pump messages, and raises
        /// RecordStarted.
        /// </summary>
        public static void StartHook()
        {
            RemoveHooks();
            context = SynchronizationContext.Current;
            IntPtr module = Win32Api.GetModuleHandle(null);
            keyboardHook = Win32Api.SetWindowsHookEx(Win32Api.WH_KEYBOARD_LL, KeyboardProc, module, 0);
            mouseHook = Win32Api.SetWindowsHookEx(Win32Api.WH_MOUSE_LL, MouseProc, module, 0);
            if (keyboardHook == IntPtr.Zero || mouseHook == IntPtr.Zero)
            {
                var error = new Win32Exception();
                RemoveHooks();
                throw error;
            }

            foregroundHook = Win32Api.SetWinEventHook(
                Win32Api.EVENT_SYSTEM_FOREGROUND, Win32Api.EVENT_SYSTEM_FOREGROUND, IntPtr.Zero, ForegroundProc, 0, 0, Win32Api.WINEVENT_OUTOFCONTEXT);
            isPaused = false;
            RecordStarted?.Invoke(null, EventArgs.Empty);
        }

        public static void StopHook()
        {
            RemoveHooks();
            RecordStoped?.Invoke(null, EventArgs.Empty);
        }

        public static void SetPaused(bool paused)
        {
            isPaused = paused;
            (paused ? RecordPaused : RecordContinued)?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// The text of the held modifiers as HotKeysConfigurationViewModel.BeginKeys writes them,
        /// e.g. "Alt + Ctrl"; empty when none is held.
        /// </summary>
        internal static string GetModifierText(bool alt, bool ctrl, bool shift)
        {
            return string.Join(" + ", new[] { alt ? "Alt" : null, ctrl ? "Ctrl" : null, shift ? "Shift" : null }.Where(text => text != null));
        }

        /// <summary>
        /// Which configured pair the key pressed with the modifiers is; the first that fits wins.
        /// </summary>
        internal static HotKey FindHotKey(string modifiers, Keys key)
        {
            bool Is(string begin, string end) =>
                modifiers == begin && string.Equals(key.ToString(), end, StringComparison.OrdinalIgnoreCase);

            if (Is(GeneralConfiguration.HotKeysBkStartRecord, GeneralConfiguration.HotKeysEkStartRecord))
            {
                return HotKey.Start;
            }

            if (Is(GeneralConfiguration.HotKeysBkStopRecord, GeneralConfiguration.HotKeysEkStopRecord))
            {
                return HotKey.Stop;
            }

            if (Is(GeneralConfiguration.HotKeysBkPauseRecord, GeneralConfiguration.HotKeysEkPauseRecord))
            {
                return HotKey.Pause;
            }

            if (Is(GeneralConfiguration.HotKeysBkScrn, GeneralConfiguration.HotKeysEkScrn))
            {
                return HotKey.Screenshot;
            }

            return Is(GeneralConfiguration.HotKeysBkAnnotation, GeneralConfiguration.HotKeysEkAnnotation) ? HotKey.Annotation : HotKey.None;
        }

        /// <summary>
        /// A button press takes a screenshot in none-key mode, or when the snapshot key is held.
        /// </summary>
        internal static bool IsSnapshotClick(int message, string modifiers)
        {
            return GetActionText(message) != null &&
                   (GeneralConfiguration.IsNoneKeySnapshotOn || modifiers == GeneralConfiguration.HotKeysMakeFreeSnapshot);
        }

        /// <summary>
        /// The action stored with a screenshot: the pressed button, or the screenshot key for any
        /// other message; null for a message that is no button press.
        /// </summary>
        internal static string GetActionText(int message)
        {
            switch (message)
            {
                case Win32Api.WM_LBUTTONDOWN:
                    return TranslationManager.Instance["Hook.LeftClick"];
                case Win32Api.WM_RBUTTONDOWN:
                    return TranslationManager.Instance["Hook.RightClick"];
                case Win32Api.WM_MBUTTONDOWN:
                    return TranslationManager.Instance["Hook.MiddleClick"];
                case Win32Api.WM_KEYDOWN:
                case Win32Api.WM_SYSKEYDOWN:
                    return TranslationManager.Instance["Hook.ScreenshotKey"];
                default:
                    return null;
            }
        }

        /// <summary>
        /// Whether a key message is an auto-repeat: a key-down of the key that went down last and
        /// has not been let go since. Every key message passes here, key-ups included.
        /// </summary>
        internal static bool IsRepeat(int message, Keys key)
        {
            bool isDown = message == Win32Api.WM_KEYDOWN || message == Win32Api.WM_SYSKEYDOWN;
            bool isRepeat = isDown && key == lastKeyDown;
            if (isDown || key == lastKeyDown)
            {
                lastKeyDown = isDown ? key : Keys.None;
            }

            return isRepeat;
        }

        private static string GetHeldModifiers()
        {
            return GetModifierText(
                Win32Api.GetAsyncKeyState(Win32Api.VK_MENU) < 0,
                Win32Api.GetAsyncKeyState(Win32Api.VK_CONTROL) < 0,
                Win32Api.GetAsyncKeyState(Win32Api.VK_SHIFT) < 0);
        }

        private static void RemoveHooks()
        {
            Win32Api.UnhookWindowsHookEx(keyboardHook);
            Win32Api.UnhookWindowsHookEx(mouseHook);
            Win32Api.UnhookWinEvent(foregroundHook);
            keyboardHook = mouseHook = foregroundHook = IntPtr.Zero;
        }

        /// <summary>
        /// Runs the action on the UI thread once the hook has returned.
        /// </summary>
        private static void Post(Action action)
        {
            if (context == null)
            {
                action();
            }
            else
            {
                context.Post(state => action(), null);
            }
        }

        /// <summary>
        /// A hot key is kept from the other program and acted on once for each press, once the
        /// hook has returned; its auto-repeats while it is held are kept too, but do nothing.
        /// </summary>
        private static IntPtr OnKeyboard(int code, IntPtr wParam, IntPtr lParam)
        {
            int message = wParam.ToInt32();
            if (code >= 0)
            {
                var key = (Keys)Marshal.ReadInt32(lParam);
                bool isRepeat = IsRepeat(message, key);
                HotKey hotKey = message == Win32Api.WM_KEYDOWN || message == Win32Api.WM_SYSKEYDOWN ? FindHotKey(GetHeldModifiers(), key) : HotKey.None;
                if (hotKey != HotKey.None)
                {
                    if (!isRepeat)
                    {
                        Post(() => OnHotKey(hotKey, message));
                    }

                    return (IntPtr)1;
                }
            }

            return Win32Api.CallNextHookEx(keyboardHook, code, wParam, lParam);
        }

        private static void OnHotKey(HotKey hotKey, int message)
        {
            switch (hotKey)
            {
                case HotKey.Start when isPaused:
                    SetPaused(false);
                    break;
                case HotKey.Stop:
                    StopHook();
                    break;
                case HotKey.Pause when !isPaused:
                    SetPaused(true);
                    break;
                case HotKey.Screenshot when !isPaused:
                    Win32Api.GetCursorPos(out Point cursor);
                    uint threadId = Win32Api.GetWindowThreadProcessId(Win32Api.GetForegroundWindow(), out uint processId);
                    TakeScreenshot(cursor, GetActionText(message), threadId, processId);
                    break;
                case HotKey.Annotation:
                    AddAnnotationHotKeyClicked?.Invoke(null, EventArgs.Empty);
                    break;
            }
        }

        /// <summary>
        /// A click on another program's window is taken before that program sees it, and recorded
        /// under that window.
        /// </summary>
        private static IntPtr OnMouse(int code, IntPtr wParam, IntPtr lParam)
        {
            if (code >= 0 && !isPaused && IsSnapshotClick(wParam.ToInt32(), GetHeldModifiers()))
            {
                Point cursor = Marshal.PtrToStructure<Point>(lParam);
                uint threadId = Win32Api.GetWindowThreadProcessId(Win32Api.WindowFromPoint(cursor), out uint processId);
                if (processId != Process.GetCurrentProcess().Id)
                {
                    TakeScreenshot(cursor, GetActionText(wParam.ToInt32()), threadId, processId);
                }
            }

            return Win32Api.CallNextHookEx(mouseHook, code, wParam, lParam);
        }

        private static void OnForegroundChanged(IntPtr hook, uint eventType, IntPtr window, int objectId, int childId, uint threadId, uint time)
        {
            bool elevated = IsCurrentWindowElevated;
            if (elevated != isElevated)
            {
                isElevated = elevated;
                WindowElevationModeChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Copies the screen under the cursor now; once the hook has returned, saves it as a PNG
        /// and adds it to the repository with the cursor's place on it, the action, and the
        /// application and focused edit text of the window's thread. A failure is logged and
        /// recording goes on.
        /// </summary>
        private static void TakeScreenshot(Point cursor, string action, uint threadId, uint processId)
        {
            Rectangle screen = Screen.FromPoint(cursor).Bounds;
            var picture = new Bitmap(screen.Width, screen.Height);
            try
            {
                using (var graphics = Graphics.FromImage(picture))
                {
                    graphics.CopyFromScreen(screen.Location, Point.Empty, screen.Size);
                }
            }
            catch (Exception ex)
            {
                // The screen can't be read while it is locked or on the secure desktop.
                picture.Dispose();
                Log.Warn("The screen could not be copied for a screenshot.", ex);
                return;
            }

            Post(() =>
            {
                try
                {
                    string source = StorageManager.GetNewScreenshotPath();
                    picture.Save(source, ImageFormat.Png);

                    var item = new ScreenshotItem
                    {
                        Source = source,
                        MousePosition = new Point(cursor.X - screen.X, cursor.Y - screen.Y),
                        UserAction = action,
                        EditFieldContent = GetFocusedEditText(threadId)
                    };

                    try
                    {
                        using (var process = Process.GetProcessById((int)processId))
                        {
                            item.ApplicationName = process.ProcessName;
                            item.ApplicationPath = process.MainModule.FileName;
                        }
                    }
                    catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException || ex is Win32Exception)
                    {
                        // The modules of an elevated or system process can't be read, and a program
                        // that has just exited is gone; the screenshot is kept without them.
                    }

                    ScreenshotRepository.Instance.Add(item);
                }
                catch (Exception ex)
                {
                    Log.Warn("A screenshot could not be saved.", ex);
                }
                finally
                {
                    picture.Dispose();
                }
            });
        }

        private static string GetFocusedEditText(uint threadId)
        {
            var info = new Win32Api.GUITHREADINFO { cbSize = Marshal.SizeOf(typeof(Win32Api.GUITHREADINFO)) };
            var className = new StringBuilder(256);
            if (!Win32Api.GetGUIThreadInfo(threadId, ref info) ||
                Win32Api.GetClassName(info.hwndFocus, className, className.Capacity) == 0 ||
                className.ToString().IndexOf("edit", StringComparison.OrdinalIgnoreCase) < 0)
            {
                return null;
            }

            var text = new StringBuilder(4096);
            Win32Api.SendMessageTimeout(info.hwndFocus, Win32Api.WM_GETTEXT, (IntPtr)text.Capacity, text, Win32Api.SMTO_ABORTIFHUNG, 200, out IntPtr result);
            return text.ToString();
        }
    }
}
