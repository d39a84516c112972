/*
 * Only loads this control's XAML. All layout, bindings and behaviour are declared in that markup,
 * with no code logic here.
 */
using System.Windows.Controls;

namespace Docu_Generator.UI.Controls
{
    /// <summary>
    /// Interaction logic for RecordDeleteScreenshotConfirmControl.xaml
    /// </summary>
    public partial class RecordDeleteScreenshotConfirmControl : UserControl
    {
        public RecordDeleteScreenshotConfirmControl()
        {
            InitializeComponent();
        }
    }
}
