/*
 * Two-way WPF converter that binds a subscription's schedule to day checkboxes and to hour and
 * minute combo boxes. Convert stores the bound Days list or print time in fields, and ConvertBack
 * edits those stored values. So for each binding, one instance must see Convert before
 * ConvertBack. The converter parameter names the day, or is "cmbHour" or "cmbMin".
 */
using braleLix;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace pelneTix
{
    public class SubScheduleTimeConverter : IValueConverter
    {
        /// <summary>
        /// Holds the same Days object that was bound in. ConvertBack changes it in place and
        /// returns it.
        /// </summary>
        private Days SchedDays;
        /// <summary>
        /// Stays DateTime.MinValue until a DateTime passes through Convert.
        /// </summary>
        private DateTime SchedPrintTime = DateTime.MinValue;
        /* For setting the UI */
        public object Convert(object value, Type targetType, Object parameter,
           System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                throw new System.InvalidOperationException("value Passed into SubScheduleTimeConverter.convert = NULL");
            }
            if (parameter == null)
            {
                throw new System.InvalidOperationException("Parameter Passed into SubScheduleTimeConverter.convert = NULL");
            }
            if (value is Days)
            {
                SchedDays = (Days)value;
                string day = parameter.ToString();
                // A checkbox is checked when its day name is in the list, compared
                // case-insensitively. For example, the parameter "monday" matches a Day named
                // "Monday".
                foreach (Day d in SchedDays)
                {
                    if (d.name.Equals(day, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }
            else if (value is DateTime)
            {
                // Parsing value.ToString() goes through the current culture's default text form,
                // which keeps whole seconds but drops fractions of a second.
                SchedPrintTime = DateTime.Parse(value.ToString());
                if (parameter != null)
                {
                    if (parameter.ToString() == "cmbHour")
                    {
                        // Padded to two digits, so hour 7 gives "07".
                        return SchedPrintTime.Hour.ToString().PadLeft(2, '0');
                    }
                    else if (parameter.ToString() == "cmbMin")
                    {
                        return SchedPrintTime.Minute.ToString().PadLeft(2, '0');
                    }
                }
                return "";
            }

            Type t = value.GetType();
            throw new System.InvalidOperationException("Unsupported type [" + t.Name + "]");
        }
        #region ConvertBack setting scheduling time
        // #1 sets the UI time we want to schedule from the combobox
        // #2 sets just the date portion of the UI back into scheduling
        public Object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value == null) { return null; }
            bool bFound = false;

            // If the day is present and checked, the list is unchanged; if present and unchecked,
            // the day is removed. A day not already in the list is added whatever the checkbox
            // value.
            if (targetType.Equals(typeof(Days)))
            {
                foreach (Day d in SchedDays)
                {
                    if (d.name.Equals(parameter.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        bFound = true;
                        if ((bool)value) // checkbox was checked
                        {
                            break;
                        }
                        else
                        {
                            SchedDays.Remove(d);
                            break;
                        }
                    }
                }
                if (!bFound)
                {
                    SchedDays.Add(new Day(parameter.ToString()));
                }
                return SchedDays;
            }
            else if (targetType.Equals(typeof(DateTime)))
            {
                DateTime dt = DateTime.MinValue;
                // The combo text is parsed as an integer, so "07" gives 7. Non-numeric text throws
                // a FormatException.
                int i = int.Parse(value.ToString());
                if (parameter.ToString() == "cmbHour")
                {
                    // Only the hour (or minute) is replaced, and the date and seconds of the
                    // stored time are kept. For example, a stored 09:30:00 with hour "14" becomes
                    // 14:30:00. Any other parameter leaves dt at MinValue, and that becomes the
                    // stored time.
                    dt = new DateTime(SchedPrintTime.Year, SchedPrintTime.Month, SchedPrintTime.Day, i, SchedPrintTime.Minute, SchedPrintTime.Second);
                }
                else if (parameter.ToString() == "cmbMin")
                {
                    dt = new DateTime(SchedPrintTime.Year, SchedPrintTime.Month, SchedPrintTime.Day, SchedPrintTime.Hour, i, SchedPrintTime.Second);
                }
                SchedPrintTime = dt;
                return SchedPrintTime;
            }

            Type t = value.GetType();
            throw new System.InvalidOperationException("Unsupported type [" + t.Name + "]");
        }
        #endregion
    }
}
