/*
 * Turns a Grid bound as the value into its ActualHeight minus 40, so a 300-unit Grid yields 260;
 * any non-Grid value fails the cast, and ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZALDETIA.SeldaVex.UI
{
    public class ProductTreeAndImageHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((Grid)value).ActualHeight - 40;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
