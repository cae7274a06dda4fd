/*
 * A collection of Day objects that can render its days as text and put them in order. Adding an
 * eDayNames wraps the name in a new Day. Sorting and membership tests compare the numbers
 * Utilities.convertRoverDayToNumber gives for each day's name, so two Day objects with names that
 * map to the same number count as the same day.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using braleLixResources;

namespace braleLix
{
    public class Days : Collection<Day>
    {
        public Days()
        {
        }

        //Returns the array of all 7 days of the week.  Used in the GUI for start days.
        public static Days InitWithAllDays()
        {
            // The collection initializer calls the Add(eDayNames) overload below, so each name
            // becomes a Day, with Sunday first.
            Days days = new Days
                {
                    
                    eDayNames.sun,
                    eDayNames.mon,
                    eDayNames.tue,
                    eDayNames.wed,
                    eDayNames.thu,
                    eDayNames.fri,
                    eDayNames.sat
                };
            return days;
        }

        public void Add(eDayNames eday)
        {
            base.Add(new Day(eday));
        }

        public override String ToString()
        {
            String astring = "";
            // A comma follows each name and the last one is cut off, so two days give first,second
            // and an empty list gives an empty string.
            for (int i = 0; i < Count; i++)
                astring += this[i].name + ",";
            
            if (astring.Length > 0)
                astring = astring.Substring(0, astring.Length-1);
            return astring;
        }

        public String ToString_longNames(bool usePluralValue = false, bool formatWithLineBreak=false)
        {
            String astring = "";

            int cnt = this.Count();
            // The loop writes every name but the last, with a comma after each except the one just
            // before the last: A, B, C builds "A, B", then " and " and C give "A, B and C". With
            // line breaks on, the break comes after the third name and its comma, so five days
            // give "A, B, C, " then "D and E".
            for (int i = 0; i < cnt - 1; i++)
            {
                astring += (usePluralValue ? this[i].Longname_Plural : this[i].Longname);
                if (i != cnt - 2) astring += ", ";

                if (formatWithLineBreak && i == 2 && cnt>=3) 
                    astring += Environment.NewLine;
            }

            if (this.Count() > 1)
            {
                astring += " " + ResourceAppTrac.and + " ";
            }
            // A single day skips both the loop and the "and". An empty list returns here, before
            // the last index (-1) would be read.
            if (this.Count() == 0)
                return astring;
            astring += (usePluralValue ? this[this.Count() - 1].Longname_Plural : this[this.Count() - 1].Longname);

            return astring;
        }

        public Days Sort()
        {
            // The result holds new Day objects built from the numbers, in ascending order, with
            // duplicates kept.
            int[] dayArray = toSortedIntArray();

            Days sortedDays = new Days();

            foreach (int iDay in dayArray)
            {
                sortedDays.Add(new Day(iDay));
            }

            return sortedDays;
        }


       
        public int[] toSortedIntArray()
        {


            int[] dayArray = new int[this.Count];
            int cnt = 0;

            foreach (Day d in this)
            {
                int i = Utilities.convertRoverDayToNumber(d.name);
                dayArray[cnt] = i;
                cnt += 1;
            }

            Array.Sort(dayArray);
            return dayArray;
        }

        public bool ContainsDay(Day findday)
        {
            int findDayNumber = Utilities.convertRoverDayToNumber(findday.name);
	        foreach ( Day d in this)
	        {
		        int dayNumber = Utilities.convertRoverDayToNumber(d.name);
		        if (dayNumber == findDayNumber) 
                    return true;
	        }

         return false;        
        }
    }


}
