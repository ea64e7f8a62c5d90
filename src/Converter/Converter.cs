/*
 * Holds three one-way WPF binding converters. ImageConverter maps a location keyword to a packaged
 * icon, TotalSizeFormatConverter turns a byte count into KB, MB or GB text, and
 * ValueToVisibilityConverter turns "Unknown" or an int code into a Visibility. Each one swallows
 * conversion exceptions and returns null or a fallback, so a bad value never throws into the
 * binding.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media.Imaging;

namespace FilrPropertySheet.Converter
{
    [ValueConversion(typeof(object), typeof(BitmapImage))]
    public class ImageConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// A non-string value fails the cast, which is caught, so null is returned. A null value or
        /// an unmatched keyword leaves imageName empty, and null is returned as well.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BitmapImage img = null;
            try
            {

                string strValue = (string)value;
                string imageName = string.Empty;
                if ("my_files" == strValue)
                {
                    imageName = "/FilrPropertySheet;component/Images/FilrInfo_MyFiles.png";
                }
                else if ("shared_with_me" == strValue)
                {
                    imageName = "/FilrPropertySheet;component/Images/FilrInfo_SharedWithMe.png";
                }
                else if ("net_folders" == strValue)
                {
                    imageName = "/FilrPropertySheet;component/Images/FilrInfo_NetFolder.png";
                }
                else if ("public_folders" == strValue)
                {
                    imageName = "/FilrPropertySheet;component/Images/FilrInfo_Public.png";
                }
                else if ("home_folder" == strValue)
                {
                    imageName = "/FilrPropertySheet;component/Images/FilrInfo_Home.png";
                }

                if (!string.IsNullOrEmpty(imageName))
                {
                    // This uses the WPF component path form: the image is a resource compiled into
                    // the FilrPropertySheet assembly, not a file on disk.
                    Uri uri = new Uri(imageName, UriKind.Relative);
                    img = new BitmapImage(uri);
                }
            }
            catch (Exception)
            {
            }
            return img;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }


    public class TotalSizeFormatConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// A null value makes value.Equals throw, which is caught and gives null. For example,
        /// 5,242,880 gives kb 5120, which is over 1024, so mb is 5 and the result is "5.00 " plus
        /// the MB label. The limits are strict, so exactly 1,048,576 bytes gives kb 1024 and shows
        /// as "1024.00" KB. A value of 512 shows as "0.50" KB, because there is no byte unit.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value.Equals("Unknown"))
                {
                    return null;
                }
                double size = System.Convert.ToDouble(value, culture);

                double kb = size / 1024;
                if (kb > 1024)
                {
                    double mb = kb / 1024;
                    if (mb > 1024)
                    {
                        double gb = mb / 1024;
                        return gb.ToString("0.00") + " " + Properties.Resources.SizeInGB;
                    }
                    return mb.ToString("0.00") + " " + Properties.Resources.SizeInMB;
                }
                return kb.ToString("0.00") + " " + Properties.Resources.SizeInKB;
            }
            catch (Exception)
            {
                return null;
            }
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }

    public class ValueToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// A string "Unknown" gives Hidden, which keeps its layout space, and any other string
        /// gives Visible. A null string throws on Equals, falls through to the int cast, fails
        /// again and ends Collapsed.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string strValue = (string)value;
                return strValue.Equals("Unknown") ? Visibility.Hidden : Visibility.Visible;
            }
            catch (Exception)
            {
                try
                {
                    // This is an unboxing cast, so only a boxed int passes it. Any other type,
                    // such as long or ulong, throws and ends in the Collapsed fallback.
                    int val = (int)value;
                    if (val == 4)
                    {
                        return Visibility.Collapsed;
                    }
                    else
                    {
                        return Visibility.Visible;
                    }
                }
                catch (Exception)
                {
                    return Visibility.Collapsed;
                }

            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Visible maps back to true, and Hidden or Collapsed map to false. A value that is not
            // a Visibility throws InvalidCastException, and nothing here catches it.
            Visibility val = (Visibility)value;
            return val == Visibility.Visible;
        }

        #endregion
    }
}
