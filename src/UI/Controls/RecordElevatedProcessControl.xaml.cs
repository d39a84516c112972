/*
 * Only loads this control's XAML. Its behaviour is defined entirely in markup.
 */
using System.Windows.Controls;

namespace Docu_Generator.UI.Controls
{
    public partial class RecordElevatedProcessControl : UserControl
    {
        public RecordElevatedProcessControl()
        {
            InitializeComponent();
        }
    }
}
