/*
 * Tests the static helpers the recording hook uses to read keyboard and mouse messages: the text
 * for held modifiers, matching a press to the configured hot keys, holding back repeats while a
 * key is held, when a click takes a screenshot, and the action text stored with it. Hot-key
 * settings are statics, so each test sets those it needs and resets them.
 */
using System.Windows.Forms;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Hook;
using Docu_Generator.Localization;
using Xunit;
using HotKey = Docu_Generator.Hook.Hook.HotKey;
using RecordingHook = Docu_Generator.Hook.Hook;

namespace DocuGenerator.Tests
{
    public class HookTests
    {
        [Fact]
        public void HeldModifiersReadAsTheBeginKeyTexts()
        {
            // Modifiers are named in the fixed order Alt, Ctrl, Shift and joined with " + "; none
            // held gives an empty string.
            Assert.Equal("Alt + Ctrl + Shift", RecordingHook.GetModifierText(true, true, true));
            Assert.Equal("Alt + Shift", RecordingHook.GetModifierText(true, false, true));
            Assert.Equal("Ctrl", RecordingHook.GetModifierText(false, true, false));
            Assert.Equal(string.Empty, RecordingHook.GetModifierText(false, false, false));
        }

        [Fact]
        public void KeyPressesAreMatchedToTheConfiguredPairsAsTheyAreNow()
        {
            // Lower-case "a" still matches Keys.A, and a right key under the wrong modifiers gives
            // None.
            GeneralConfiguration.HotKeysBkStartRecord = "Alt + Ctrl";
            GeneralConfiguration.HotKeysEkStartRecord = "R";
            GeneralConfiguration.HotKeysBkStopRecord = "Alt + Ctrl";
            GeneralConfiguration.HotKeysEkStopRecord = "S";
            GeneralConfiguration.HotKeysBkPauseRecord = "Ctrl + Shift";
            GeneralConfiguration.HotKeysEkPauseRecord = "F9";
            GeneralConfiguration.HotKeysBkScrn = "Alt + Ctrl";
            GeneralConfiguration.HotKeysEkScrn = "C";
            GeneralConfiguration.HotKeysBkAnnotation = "Alt + Ctrl";
            GeneralConfiguration.HotKeysEkAnnotation = "a";

            Assert.Equal(HotKey.Start, RecordingHook.FindHotKey("Alt + Ctrl", Keys.R));
            Assert.Equal(HotKey.Stop, RecordingHook.FindHotKey("Alt + Ctrl", Keys.S));
            Assert.Equal(HotKey.Pause, RecordingHook.FindHotKey("Ctrl + Shift", Keys.F9));
            Assert.Equal(HotKey.Screenshot, RecordingHook.FindHotKey("Alt + Ctrl", Keys.C));
            Assert.Equal(HotKey.Annotation, RecordingHook.FindHotKey("Alt + Ctrl", Keys.A));
            Assert.Equal(HotKey.None, RecordingHook.FindHotKey("Ctrl", Keys.R));
            Assert.Equal(HotKey.None, RecordingHook.FindHotKey("Alt + Ctrl", Keys.F9));

            // Changed settings count at once, with no reload: after the start key becomes F5, R no
            // longer starts.
            GeneralConfiguration.HotKeysEkStartRecord = "F5";
            Assert.Equal(HotKey.Start, RecordingHook.FindHotKey("Alt + Ctrl", Keys.F5));
            Assert.Equal(HotKey.None, RecordingHook.FindHotKey("Alt + Ctrl", Keys.R));
            GeneralConfiguration.Load();

            // A key acts once for each press: its key-downs while it is held are repeats, until it
            // is let go; letting go of another key changes nothing.
            Assert.False(RecordingHook.IsRepeat(Win32Api.WM_KEYDOWN, Keys.C));
            Assert.True(RecordingHook.IsRepeat(Win32Api.WM_KEYDOWN, Keys.C));
            // C stays held through this call about another key, so the next key-down of C, here a
            // system key-down, is still a repeat.
            Assert.False(RecordingHook.IsRepeat(0x0105, Keys.LMenu));
            Assert.True(RecordingHook.IsRepeat(Win32Api.WM_SYSKEYDOWN, Keys.C));
            // The 0x0101 message for C clears its held state, so the key-down after it acts again;
            // D was never held, so its first key-down acts.
            Assert.False(RecordingHook.IsRepeat(0x0101, Keys.C));
            Assert.False(RecordingHook.IsRepeat(Win32Api.WM_KEYDOWN, Keys.C));
            Assert.False(RecordingHook.IsRepeat(Win32Api.WM_KEYDOWN, Keys.D));
        }

        [Fact]
        public void ClicksTakeScreenshotsWithTheSnapshotKeyOrInNoneKeyMode()
        {
            GeneralConfiguration.HotKeysMakeFreeSnapshot = "Ctrl";
            GeneralConfiguration.IsNoneKeySnapshotOn = false;
            Assert.True(RecordingHook.IsSnapshotClick(Win32Api.WM_LBUTTONDOWN, "Ctrl"));
            Assert.True(RecordingHook.IsSnapshotClick(Win32Api.WM_RBUTTONDOWN, "Ctrl"));
            // Outside none-key mode a click counts only when the held modifier text equals the
            // snapshot key exactly: none held or an extra Shift fails, and so does the 0x0200
            // message.
            Assert.False(RecordingHook.IsSnapshotClick(Win32Api.WM_LBUTTONDOWN, string.Empty));
            Assert.False(RecordingHook.IsSnapshotClick(Win32Api.WM_LBUTTONDOWN, "Ctrl + Shift"));
            Assert.False(RecordingHook.IsSnapshotClick(0x0200, "Ctrl"));

            GeneralConfiguration.IsNoneKeySnapshotOn = true;
            // In none-key mode a click with no modifier counts, the middle button too, but the
            // 0x0202 message still does not.
            Assert.True(RecordingHook.IsSnapshotClick(Win32Api.WM_MBUTTONDOWN, string.Empty));
            Assert.False(RecordingHook.IsSnapshotClick(0x0202, string.Empty));
            GeneralConfiguration.IsNoneKeySnapshotOn = false;
        }

        [Fact]
        public void TheStoredActionNamesTheButtonOrTheScreenshotKey()
        {
            var texts = TranslationManager.Instance;
            // Each button-down gives its translated click text, a system key-down the
            // screenshot-key text, and any other message null.
            Assert.Equal(texts["Hook.LeftClick"], RecordingHook.GetActionText(Win32Api.WM_LBUTTONDOWN));
            Assert.Equal(texts["Hook.RightClick"], RecordingHook.GetActionText(Win32Api.WM_RBUTTONDOWN));
            Assert.Equal(texts["Hook.MiddleClick"], RecordingHook.GetActionText(Win32Api.WM_MBUTTONDOWN));
            Assert.Equal(texts["Hook.ScreenshotKey"], RecordingHook.GetActionText(Win32Api.WM_SYSKEYDOWN));
            Assert.Null(RecordingHook.GetActionText(0x0200));
        }
    }
}
