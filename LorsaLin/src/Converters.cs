/*
 * Turns bound values into what the pages show: booleans, opacities, grid sizes, colours and
 * Italian state labels, plus date and time text through string and int extensions. Each converter
 * derives from OneWayConverter, which supplies the shared ConvertBack, so values only flow from
 * the source to the view. The converters share no state, and none of them reads targetType,
 * parameter or culture: each result depends on the value alone.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using DalraRel;

namespace LorsaLin
{
    /// <summary>
    /// The value converters the pages declare. None converts back.
    /// </summary>
    public abstract class OneWayConverter : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// Any binding that pushes a value from the view back to its source (TwoWay or
        /// OneWayToSource mode) reaches here and throws, so these converters suit only OneWay
        /// bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class InverseBoolConverter : OneWayConverter
    {
        /// <summary>
        /// Anything that is not a boxed true maps to true: null, false and a non-bool such as the
        /// string "true" all give true, and only a boxed true gives false.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    /// <summary>
    /// An empty string counts as null.
    /// </summary>
    public class ObjIsNullToBoolConverter : OneWayConverter
    {
        /// <summary>
        /// The as-cast yields null for a non-string, so only a real empty string counts as null
        /// here; a blank " " or the number 0 counts as set.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value == null || value as string == "";
    }

    public class ObjNotNullToBoolConverter : OneWayConverter
    {
        /// <summary>
        /// Exact negation of ObjIsNullToBoolConverter; keep the two tests identical when changing
        /// either one.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value == null || value as string == "");
    }

    /// <summary>
    /// True for a positive quantity.
    /// </summary>
    public class DoubleToBoolConverter : OneWayConverter
    {
        /// <summary>
        /// System.Convert is written in full because the method named Convert hides the class. A
        /// string is parsed with the current culture, and a value that is not IConvertible throws
        /// InvalidCastException. Zero and negatives give false; 0.001 gives true.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null && System.Convert.ToDouble(value) > 0;
    }

    public class IntToBoolConverter : OneWayConverter
    {
        /// <summary>
        /// ToInt64 rounds a fractional value to the nearest integer, halves to even, before the
        /// test: 0.4 gives 0 and false, 0.5 gives 0 and false, 0.6 gives 1 and true.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null && System.Convert.ToInt64(value) > 0;
    }

    public class IntInvToBoolConverter : OneWayConverter
    {
        /// <summary>
        /// This is the complement of IntToBoolConverter for every value that converts: null, 0 and
        /// -3 give true, and 2 gives false.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value == null || System.Convert.ToInt64(value) <= 0;
    }

    /// <summary>
    /// A yyyyMMdd number as a date text.
    /// </summary>
    public class OutDateConverter : OneWayConverter
    {
        /// <summary>
        /// The value becomes text first, so a number and its string give the same date text; null
        /// stays null, and the bound text shows nothing.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value?.ToString().ToDateString();
    }

    /// <summary>
    /// A HHmmss number as an hh:mm text.
    /// </summary>
    public class OutTimeConverter : OneWayConverter
    {
        /// <summary>
        /// An int goes to the int overload of ToTimeString. Any other value, such as a long or a
        /// string, goes through its text, and null gives null.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is int time ? time.ToTimeString() : value?.ToString().ToTimeString();
    }

    /// <summary>
    /// The colours of the state legend: completed green, to do gray, in progress yellow.
    /// </summary>
    public class DocStateToColorConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The nullable as-cast gives null for a null value, so null and any value that no case
            // names fall to Transparent.
            switch (value as EN_DOC_STATE?)
            {
                case EN_DOC_STATE.CONF: return Color.Green;
                case EN_DOC_STATE.LOCK: return Color.Gray;
                case EN_DOC_STATE.TODO: return Color.Yellow;
                default: return Color.Transparent;
            }
        }
    }

    /// <summary>
    /// LOCKED_BY_ME has no case here and gets Transparent, while RowStateToDescriptionConverter
    /// gives it a label.
    /// </summary>
    public class RowStateToColorConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as EN_ROW_STATE?)
            {
                // The colour is parsed from ColorUtility's hex string by Color.FromHex on every
                // call.
                case EN_ROW_STATE.CONF: return Color.FromHex(ColorUtility.ConfirmHex);
                case EN_ROW_STATE.TODO: return Color.Yellow;
                case EN_ROW_STATE.DONE: return Color.Gray;
                case EN_ROW_STATE.LOCKED: return Color.FromHex(ColorUtility.UndoHex);
                default: return Color.Transparent;
            }
        }
    }

    public class RowStateToDescriptionConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as EN_ROW_STATE?)
            {
                case EN_ROW_STATE.CONF: return "Confermata";
                case EN_ROW_STATE.TODO: return "Da confermare";
                case EN_ROW_STATE.DONE: return "Chiusa";
                case EN_ROW_STATE.LOCKED: return "Bloccata";
                case EN_ROW_STATE.LOCKED_BY_ME: return "Bloccata da me";
                // Null and every state with no case read "Nuova".
                default: return "Nuova";
            }
        }
    }

    public class EnabledToOpacityConverter : OneWayConverter
    {
        /// <summary>
        /// Only a boxed false dims the element to half opacity; null or a non-bool keeps full
        /// opacity 1.0.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b && !b ? 0.5 : 1.0;
    }

    public class EnabledToGridLengthConverter : OneWayConverter
    {
        /// <summary>
        /// A false value collapses the row or column to zero size. Anything else, null included,
        /// takes a star share of the remaining space.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b && !b ? new GridLength(0) : GridLength.Star;
    }
}
