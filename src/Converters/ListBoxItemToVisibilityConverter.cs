using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Docu_Generator.Converters
{
    /// <summary>
    /// Gives the visibility of the list item's element, so its picture follows it.
    /// </summary>
    public class ListBoxItemToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as UIElement)?.Visibility ?? Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
