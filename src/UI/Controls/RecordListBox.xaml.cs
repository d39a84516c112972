/*
 * Forwards presses on item borders to the sliding scroll viewer in the list box template, so
 * drag-scrolling can start over the items. It also notes which image was pressed and whether the
 * mouse moved afterwards.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Docu_Generator.Controls;

namespace Docu_Generator.UI.Controls
{
    /// <summary>
    /// Interaction logic for RecordListBox.xaml
    /// </summary>
    public partial class RecordListBox : UserControl
    {
        private object imageDown;
        private bool isimageMove;

        public RecordListBox()
        {
            InitializeComponent();
        }

        private void BorderMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The cast gives null if the template has no element named "scrollviewer" or that
            // element is a plain ScrollViewer. The press is then not forwarded.
            SlidingScrollViewer viewer = listBox.Template.FindName("scrollviewer", listBox) as SlidingScrollViewer;
            
            if (viewer != null)
            {
                viewer.MouseDown(e);
            }

            // Left unhandled so the press keeps routing to the list box and its items, for example
            // for selection.
            e.Handled = false;
        }

        private void ImageMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender == imageDown)
            {
                if (!isimageMove)
                {
                   
                }
            }
        }

        private void ImageMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press records the image and clears the moved flag. Any later move sets the flag,
            // which tells a press-and-release on one image apart from a drag.
            imageDown = sender;
            isimageMove = false;
        }

        private void ImageMouseMove(object sender, MouseEventArgs e)
        {
            isimageMove = true;
        }
    }
}
