/*
 * Turns a row's state value into a background colour for Xamarin.Forms bindings: null gives
 * transparent, a value that converts to 0 gets one shade, and any other value gets another.
 * Converting back is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using DalraRel;


namespace LorsaLin
{
    public class CliRowStateToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // The value is converted through its string form, so number and text values both
                // work; only a result of 0 picks the first colour.
                if(StringExtensions.ToInt(value.ToString(), true) == 0)
                {
                    return Color.FromHex("#CFE2CA");
                }
                else
                {
                    return Color.FromHex("#F1F8AA");
                }
            }

            return Color.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
