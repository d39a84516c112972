/*
 * Only loads this panel's XAML. All layout, bindings and behaviour come from that markup.
 */
using System.Windows.Controls;

namespace Docu_Generator.UI.Controls
{
    /// <summary>
    /// Interaction logic for RecordBottomButtonsPanel.xaml
    /// </summary>
    public partial class RecordBottomButtonsPanel : UserControl
    {
        public RecordBottomButtonsPanel()
        {
            InitializeComponent();
        }
    }
}
