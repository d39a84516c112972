using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Docu_Generator.Converters
{
    /// <summary>
    /// Shows the caption icon only when there is a caption.
    /// </summary>
    public class HaveCaptionToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool hasCaption && hasCaption ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
