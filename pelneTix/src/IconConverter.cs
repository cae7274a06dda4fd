/*
 * Converts a bound value into a BitmapImage by treating its text as a URI; ConvertBack returns
 * null, so the binding is one-way.
 */
using System;
using bpwResources;
using System.Windows.Data;
using System.Windows.Controls;
using braleLix;
using System.Windows.Media.Imaging;

namespace pelneTix
{
    public class IconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string pathurl = value.ToString();
            return GetIcon(pathurl);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }


        public BitmapImage GetIcon(string Location)
        {
            // new Uri(string) needs an absolute URI; relative or malformed text throws
            // UriFormatException, which nothing here catches.
            Uri resourceUri = new Uri(Location);
            BitmapImage img = new BitmapImage(resourceUri);
            return img;
        }
    }
}
