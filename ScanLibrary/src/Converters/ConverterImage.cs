using System;
using System.Windows.Data;

namespace ScanLibrary.Converters
{
    /// <summary>
    /// Binding value from model to Image in DataTemplate (in XAML)
    /// </summary>
    public class ConverterImage : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //convert from name of button to ImageSource to this button .. icon of button
            string URL = "../Images/" + value.ToString() + ".png";
            
            return URL;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
