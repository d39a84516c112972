/*
 * Backs a yes/no confirmation for deleting a screenshot. Its two commands raise the YesClicked or
 * NoClicked event, which the owner subscribes to, and ClearEvents drops all subscribers so a
 * reused instance does not call old handlers.
 */
using Docu_Generator.Tools;
using System;

namespace Docu_Generator.ViewModel
{
  public class DeleteScreenshotConfirmViewModel : ViewModelBase
  {
    private RelayCommand deleteScreenshotCommand;
    private RelayCommand cancelDeleteScreenshotCommand;

    public event System.Action YesClicked;

    public event System.Action NoClicked;

    public System.Windows.Input.ICommand DeleteScreenshotCommand
    {
      get
      {
        if (this.deleteScreenshotCommand == null)
        {
          this.deleteScreenshotCommand = new RelayCommand(
              param => this.YesClickedExecute(),
              param => true);
        }
        return this.deleteScreenshotCommand;
      }
    }

    public System.Windows.Input.ICommand CancelDeleteScreenshotCommand
    {
      get
      {
        if (this.cancelDeleteScreenshotCommand == null)
        {
          this.cancelDeleteScreenshotCommand = new RelayCommand(
              param => this.NoClickedExecute(),
              param => true);
        }
        return this.cancelDeleteScreenshotCommand;
      }
    }

    /// <summary>
    /// Drops every handler on both events, so later clicks do nothing until new handlers are
    /// attached.
    /// </summary>
    public void ClearEvents()
    {
      this.YesClicked = null;
      this.NoClicked = null;
    }

    private void YesClickedExecute()
    {
      // With no subscriber, the command does nothing.
      if (YesClicked != null) 
      {
        this.YesClicked();
      }
    }

    private void NoClickedExecute()
    {
      if (NoClicked != null)
      {
        this.NoClicked();
      }
    }     
  }
}
