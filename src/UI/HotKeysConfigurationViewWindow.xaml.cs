/*
 * Shows the hot-key settings dialog bound to a new HotKeysConfigurationViewModel, whose close
 * request ends the dialog.
 */
using System;
using Docu_Generator.Common;
using Docu_Generator.ViewModel;

namespace Docu_Generator.UI
{
    public partial class HotKeysConfigurationViewWindow
    {
        private readonly HotKeysConfigurationViewModel viewModel;

        public HotKeysConfigurationViewWindow()
        {
            this.InitializeComponent();

            this.viewModel = new HotKeysConfigurationViewModel();

            this.DataContext = this.viewModel;
            this.viewModel.RequestClose += this.ViewModelRequestClose;
        }

        private void ViewModelRequestClose(object sender, System.EventArgs e)
        {
            var args = e as EditAnnotationArgs;
            if (args == null)
            {
                return;
            }

            // The close request reuses EditAnnotationArgs; IsCancel true sets DialogResult false,
            // and other argument types are ignored.
            DialogResult = !args.IsCancel;
        }
    }
}
