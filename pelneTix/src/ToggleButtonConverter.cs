/*
 * One-way converter for a bool binding. With the "toggleButtonSuspend" parameter it picks one of
 * two resource values; otherwise it returns the inverse of the bool.
 */
using System;
using System.Windows.Data;
using bpwResources;

namespace pelneTix
{
    public class ToggleButtonConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            if (value is bool)
            {
                if (parameter != null && parameter.ToString() == "toggleButtonSuspend")
                {
                    // true gives Resource.suspend and false gives Resource.suspend_on.
                    return (bool)value ? Resource.suspend : Resource.suspend_on;
                }
                else
                {
                    // For example, true becomes false. A null value returns null, and a non-bool
                    // value throws.
                    return !(bool)value;
                }
            }
            Type t = value.GetType();
            throw new System.InvalidOperationException("Unsupported type [" + t.Name + "]");
        }

        public object ConvertBack(object value, System.Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
