/*
 * Only loads this control's XAML. All layout, bindings and behaviour come from that markup, not
 * from code.
 */
using System.Windows.Controls;

namespace Docu_Generator.UI.Controls
{
    /// <summary>
    /// Interaction logic for RecordCloseConfirmControl.xaml
    /// </summary>
    public partial class RecordCloseConfirmControl : UserControl
    {
        public RecordCloseConfirmControl()
        {
            InitializeComponent();
        }
    }
}
