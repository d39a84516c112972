/*
 * Shows the save options dialog. The constructor takes isHtml first but passes templatePath first
 * to SaveOptionsViewModel, and any close request sets DialogResult true.
 */
using Docu_Generator.ViewModel;

namespace Docu_Generator.UI
{
	public partial class SaveOptionsViewWindow
	{
		private readonly SaveOptionsViewModel viewModel;

		public SaveOptionsViewWindow(bool isHtml = false, string templatePath = null)
		{
			this.InitializeComponent();

			this.viewModel = new SaveOptionsViewModel(templatePath, isHtml);
			this.DataContext = this.viewModel;
			this.viewModel.RequestClose += (s, a) =>
			{
				this.DialogResult = true;
				this.Close();
			};
		}
	}
}
