using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Docu_Generator.UI.Controls
{
    /// <summary>
    /// Shows an element when the value is false and collapses it when true.
    /// </summary>
    public class InverseBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isTrue && isTrue ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility visibility && visibility != Visibility.Visible;
        }
    }
}
