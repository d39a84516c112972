/*
 * Hosts the header and binds only its main menu control to a HelpButtonViewModel created with the
 * header. All other parts keep the inherited data context.
 */
using System.Windows;
using System.Windows.Controls;
using Docu_Generator.ViewModel;

namespace Docu_Generator.UI.Controls
{
    /// <summary>
    /// Interaction logic for HomeScreenHeader.xaml
    /// </summary>
    public partial class HomeScreenHeader : UserControl
    {
        private readonly HelpButtonViewModel viewModel = new HelpButtonViewModel();

        public HomeScreenHeader()
        {
            InitializeComponent();

            mainMenuControl.DataContext = viewModel;
        }
    }
}
