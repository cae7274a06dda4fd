/*
 * Turns a bound file path into a WPF image for one-way binding: Convert passes the value's text to
 * GetBackgroundImage, and ConvertBack returns null. GetBackgroundImage uses the file's embedded
 * thumbnail when it has one, and otherwise decodes the whole file at a reduced size.
 */
using System;
using System.Windows.Data;
using Microsoft.Win32;
using bpwResources;
using hpScheduleAPI;
using System.Windows.Threading;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;

namespace pelneTix
{
    public class BackgroundImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string pathurl = value.ToString();
            return GetBackgroundImage(pathurl);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        public BitmapSource GetBackgroundImage(string Location)
        {
            try
            {
                if (File.Exists(Location))
                {
                    // DelayCreation defers decoding until the frame is used; Thumbnail is null
                    // when the file carries no embedded thumbnail.
                    BitmapFrame bitmap = BitmapFrame.Create(new Uri(Location), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                    BitmapSource bitmapSource = bitmap.Thumbnail;
                    if (bitmapSource == null)
                    {
                        // load out of bounds image
                        BitmapImage bsobj = new BitmapImage();
                        bsobj.BeginInit();
                        // With both decode sizes set, the decoder produces a 600 by 280 bitmap
                        // whatever the source's aspect ratio, which keeps memory small for large
                        // files.
                        bsobj.DecodePixelWidth = 600;
                        bsobj.DecodePixelHeight = 280;
                        bsobj.CacheOption = BitmapCacheOption.None;
                        bsobj.UriSource = new Uri(Location);
                        bsobj.EndInit();
                        bitmap = null;
                        bitmapSource = null;
                        GC.Collect();
                        return bsobj;
                    }
                    else
                        return bitmapSource;
                }
                else
                    return null;
            }
            catch (Exception)
            {
                // A missing file or any failure while loading returns null, so the binding shows
                // no image instead of throwing.
                return null;
            }
        }


    }
}
