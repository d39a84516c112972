/*
 * Shows a rich-text editor for one screenshot's annotation. The constructor wraps the screenshot
 * item in an EditAnnotationViewModel, binds it, subscribes to its close request and then loads the
 * stored annotation as RTF into the RichTextBox. A close request from the view model ends the
 * window through DialogResult or Close. Closing removes the window from the static editor list
 * kept on RecordScenarioViewModel.
 */
using System.ComponentModel;
using Docu_Generator.Common;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using Docu_Generator.ViewModel;

namespace Docu_Generator.UI
{
    public partial class EditAnnotationViewWindow
    {
        private readonly EditAnnotationViewModel viewModel;

        public EditAnnotationViewWindow(ScreenshotItemViewModel item)
        {
            this.InitializeComponent();

            this.viewModel = new EditAnnotationViewModel(item);

            this.DataContext = this.viewModel;
            this.viewModel.RequestClose += this.ViewModelRequestClose;

            this.LoadDocument();
        }

        private void LoadDocument()
        {
            // The range spans the whole document, so Load replaces any existing content rather
            // than inserting at a position.
            FlowDocument doc = this.richTextBox.Document;
            var range = new TextRange(doc.ContentStart, doc.ContentEnd);

            try
            {
                // The annotation string is turned into UTF-8 bytes and parsed as RTF. A null
                // annotation makes GetBytes throw ArgumentNullException, which derives from
                // ArgumentException, so the filter below catches it too.
                range.Load(new MemoryStream(Encoding.UTF8.GetBytes(this.viewModel.Annotation)), DataFormats.Rtf);

            }
            catch (Exception ex) when (ex is XamlParseException || ex is ArgumentException)
            {
                // Text that does not parse as RTF (plain text gives an ArgumentException) is
                // replaced with an empty default RTF document and loaded again, so the stored
                // annotation is overwritten.
                this.viewModel.Annotation = @"{\rtf1\ansi\ansicpg1252\uc1\htmautsp\deff2{\fonttbl{\f0\fcharset0 Times New Roman;}{\f2\fcharset0 Segoe UI;}}{\colortbl\red0\green0\blue0;\red255\green255\blue255;}\loch\hich\dbch\pard\plain\ltrpar\itap0{\lang1033\fs18\f2\cf0 \cf0\ql{\f2 \li0\ri0\sa0\sb0\fi0\ql\par}}}";
                range.Load(new MemoryStream(Encoding.UTF8.GetBytes(this.viewModel.Annotation)), DataFormats.Rtf);
            }

            // Scrolling and moving the caret to the end let the user carry on typing after the
            // existing text.
            this.richTextBox.ScrollToEnd();
            this.richTextBox.CaretPosition = this.richTextBox.Document.ContentEnd;
            
        }

        private void ViewModelRequestClose(object sender, System.EventArgs e)
        {
            // Only EditAnnotationArgs carries the cancel flag; a close request with any other or
            // null arguments leaves the window open.
            var args = e as EditAnnotationArgs;
            if (args == null)
            {
                return;
            }

            // Setting DialogResult throws unless the window was shown with ShowDialog; a window
            // shown with Show just closes.
            try
            {
                // IsCancel true yields DialogResult false, which the caller of ShowDialog can
                // test.
                DialogResult = !args.IsCancel;
            }
            catch (InvalidOperationException)
            {
                this.Close();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (RecordScenarioViewModel.AnotationWindow != null)
            {
                // The window is removed only if it is in the list; the list stays null until an
                // editor is first opened from a screenshot item.
                var item = RecordScenarioViewModel.AnotationWindow.FirstOrDefault(window => window.Equals(this));
                if (item != null)
                {
                    RecordScenarioViewModel.AnotationWindow.Remove(this);
                }
            }
            base.OnClosing(e);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            this.Activate();
            this.richTextBox.Focus();
        }
    }
}
