using System.Windows;
using System.Windows.Controls;

namespace Docu_Generator.UI.Controls
{
    /// <summary>
    /// The picture of a screenshot in the record list; Hidden is the visibility it takes.
    /// </summary>
    public class RecordListBoxScreenshot : Image
    {
        public static readonly DependencyProperty HiddenProperty = DependencyProperty.Register(
            "Hidden",
            typeof(Visibility),
            typeof(RecordListBoxScreenshot),
            new PropertyMetadata(Visibility.Visible, (d, e) => ((UIElement)d).Visibility = (Visibility)e.NewValue));

        public Visibility Hidden
        {
            get { return (Visibility)this.GetValue(HiddenProperty); }
            set { this.SetValue(HiddenProperty, value); }
        }
    }
}
