using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace pelneTix
{
    /// <summary>
    /// Usage is as follows for each image
    /// 1) in the XAML Window header add below as a reference: xmlns:local="clr-namespace:pelneTix"
    /// 2) in the XAML Window Resources add below: <local:WPFBitmapConverter x:Key="WPFBitmapConverter"/>
    /// 3) within the image XAML tag add the folloiwng: Source="{Binding icon, Mode=OneTime, Converter={StaticResource WPFBitmapConverter}}"
    /// </summary>
    public class WPFBitmapConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            BitmapImage biImg = null;

            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            try
            {
                System.Drawing.Image img = (System.Drawing.Image)value;
                ((System.Drawing.Bitmap)value).Save(ms, new System.Drawing.Imaging.ImageFormat(img.RawFormat.Guid));
                biImg = new BitmapImage();
                biImg.BeginInit();
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                biImg.StreamSource = ms;
                biImg.EndInit();
            }
            catch (Exception)
            {
                throw;
            }

            return biImg;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
