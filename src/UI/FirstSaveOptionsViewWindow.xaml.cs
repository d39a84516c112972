/*
 * Shows the first-save options dialog. The template path and convert flag go to a
 * FirstSaveOptionsViewModel bound as DataContext, and any close request from it ends the dialog
 * with DialogResult true.
 */
#region Usings

using System;
using Docu_Generator.ViewModel;

#endregion

namespace Docu_Generator.UI
{
    public partial class FirstSaveOptionsViewWindow
    {
        private readonly FirstSaveOptionsViewModel viewModel;

        public FirstSaveOptionsViewWindow(string templatePath = null, bool isConvert = false)
        {
            this.InitializeComponent();

            this.viewModel = new FirstSaveOptionsViewModel(templatePath, isConvert);

            this.DataContext = this.viewModel;
            this.viewModel.RequestClose += (s, a) =>
                                           {
                                               this.DialogResult = true;
                                               this.Close();
                                           };
        }

        #region Methods
        private void FirstSaveOptionsView_OnContentRendered(object sender, EventArgs e)
        {
            this.Activate();          

            // Setting Topmost true and then false brings the window in front of others once,
            // without keeping it always on top.
            this.Topmost = true;  // important
            this.Focus();         // important
            this.Topmost = false; 
        }
        #endregion Methods
    }
}
