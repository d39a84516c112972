/*
 * Backs the dialog that adds or edits a screenshot's RTF annotation. The constructor chooses add
 * or edit mode by whether the item already has an annotation, and sets the title, the button
 * caption and the starting RTF to match. The add/save command receives the editor's FlowDocument
 * as its parameter, serializes it to RTF, writes the result back to the screenshot and asks the
 * view to close with IsCancel false. Cancel asks to close with IsCancel true and leaves the
 * screenshot unchanged.
 */
using Docu_Generator.Common;
using Docu_Generator.Localization;
using Docu_Generator.Tools;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using System.Windows.Threading;
using System.Drawing.Imaging;

namespace Docu_Generator.ViewModel
{
  public class EditAnnotationViewModel : ViewModelBase
  {
    private string annotation;
    private string title;
    private string addSaveButtonContent;
    private string imageSource;
    private ScreenshotItemViewModel currentScreenshot;
    private RelayCommand addSaveCommnad;
    private RelayCommand cancelCommnad;

    public EditAnnotationViewModel(ScreenshotItemViewModel item)
    {
      this.currentScreenshot = item;

      // A null or empty annotation selects add mode; any other text selects edit mode.
      if (string.IsNullOrEmpty(item.Annotation))
      {
        this.Title = TranslationManager.Instance.Translate("EditAnnotationView.AddTitle") as string;
        this.AddSaveButtonContent = TranslationManager.Instance.Translate("EditAnnotationView.AddButton") as string;
        // Seeds a blank RTF document so the bound editor always starts with valid RTF and default
        // formatting.
        this.Annotation = "{\\rtf1\\ansi\\ansicpg1252\\uc1\\htmautsp\\deff2{\\fonttbl{\\f0\\fcharset0 Times New Roman;}{\\f2\\fcharset0 Segoe UI;}}{\\colortbl\\red0\\green0\\blue0;\\red255\\green255\\blue255;}\\loch\\hich\\dbch\\pard\\plain\\ltrpar\\itap0{\\lang1033\\fs18\\f2\\cf0 \\cf0\\ql{\\f2 \\li0\\ri0\\sa0\\sb0\\fi0\\ql\\par}}}";
      }
      else
      {
        this.Title = TranslationManager.Instance.Translate("EditAnnotationView.EditTitle") as string;
        this.AddSaveButtonContent = TranslationManager.Instance.Translate("EditAnnotationView.SaveButton") as string;
        this.Annotation = item.Annotation;
      }

      // The image is bound as the item's source path string.
      this.ImageSource = item.Source;
    }
    
    public string Title
    {
      get { return this.title; }
      set
      {
        this.title = value;
        this.RaisePropertyChanged("Title");
      }
    }

    public string AddSaveButtonContent
    {
      get { return this.addSaveButtonContent; }
      set
      {
        this.addSaveButtonContent = value;
        this.RaisePropertyChanged("AddSaveButtonContent");
      }
    }

    public string Annotation
    {
      get { return this.annotation; }
      set
      {
        this.annotation = value;
        this.RaisePropertyChanged("Annotation");
      }
    }

    public string ImageSource
    {
      get { return this.imageSource; }
      set
      {
        this.imageSource = value;
        this.RaisePropertyChanged("ImageSource");
      }
    }

    public ScreenshotItemViewModel CurrentScreenshot
    {
      get { return this.currentScreenshot; }
    }

    public ICommand CancelCommand
    {
      get
      {
        if (this.cancelCommnad == null)
        {
          this.cancelCommnad = new RelayCommand(param =>
              this.CancelCommandExecute(),
          param => true);
        }
        return cancelCommnad;
      }
    }

    public ICommand AddSaveCommand
    {
      get
      {
        if (this.addSaveCommnad == null)
        {
          // Passed as a method group so the command parameter, the editor's FlowDocument, reaches
          // the handler. The cancel command ignores its parameter.
          this.addSaveCommnad = new RelayCommand(this.AddSaveCommnadExecute,
          param => true);
        }
        return addSaveCommnad;
      }
    }

    private void AddSaveCommnadExecute(object param)
    {
      FlowDocument flowDocument = param as FlowDocument;

      // A parameter that is null or not a FlowDocument ends the command without saving or closing.
      if (flowDocument == null)
      {
        return;
      }

      TextRange textRange = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
      MemoryStream stream = new MemoryStream();
      // Writes the whole document range from start to end into the stream as RTF.
      textRange.Save(stream, DataFormats.Rtf);
      // The stream's bytes are decoded as UTF-8 into the annotation string.
      this.Annotation = Encoding.UTF8.GetString(stream.ToArray());
      // The screenshot is changed only here, so cancelling leaves its annotation as it was.
      this.currentScreenshot.Annotation = this.Annotation;
      RaiseRequestClose(this, new EditAnnotationArgs { IsCancel = false });
    }

    private void CancelCommandExecute()
    {
      RaiseRequestClose(this, new EditAnnotationArgs { IsCancel = true });
    }
  }
}
