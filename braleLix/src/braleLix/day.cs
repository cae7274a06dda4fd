/*
 * Holds one weekday as an eDayNames value and converts it to and from text. Text, DayOfWeek values
 * and day numbers all end in the single _dayname field, and text is matched by finding a
 * three-letter member name anywhere in it. Reading back, name gives that short name, Longname and
 * Longname_Plural look up display words in ResourceAppTrac, and the IsA methods each test for one
 * day.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Threading;
using Microsoft.Win32;
using braleLixResources;

namespace braleLix
{
    [Serializable]
    public class Day
    {
        /// <summary>
        /// The only state: every constructor and the name setter write it and every getter reads
        /// it. The parameterless constructor leaves it at the enum's default.
        /// </summary>
        private eDayNames _dayname;

        /// <summary>
        /// Lets XmlSerializer create an empty Day and then set name. Through that serializer, name
        /// is the only member that round-trips, since _dayname is private and the other properties
        /// have no setter.
        /// </summary>
        public Day() { }

        /// <summary>
        /// Lower-cases the text and tests it against each short name from mon to sun, so "Thursday"
        /// becomes "thursday", contains "thu" and gives thu. The checks do not stop at a match, so
        /// the later of two names in that order wins, and text with none keeps the default. A null
        /// name throws NullReferenceException at ToLower.
        /// </summary>
        public Day(string name)
        {
            name = name.ToLower();
            if (name.Contains(eDayNames.mon.ToString().ToLower()))
                this._dayname = eDayNames.mon;
            if (name.Contains(eDayNames.tue.ToString().ToLower()))
                this._dayname = eDayNames.tue;
            if (name.Contains(eDayNames.wed.ToString().ToLower()))
                this._dayname = eDayNames.wed;
            if (name.Contains(eDayNames.thu.ToString().ToLower()))
                this._dayname = eDayNames.thu;
            if (name.Contains(eDayNames.fri.ToString().ToLower()))
                this._dayname = eDayNames.fri;
            if (name.Contains(eDayNames.sat.ToString().ToLower()))
                this._dayname = eDayNames.sat;
            if (name.Contains(eDayNames.sun.ToString().ToLower()))
                this._dayname = eDayNames.sun;
        }

        public Day(eDayNames eday)
        {
            this._dayname = eday;
        }
        
        /// <summary>
        /// Numbering is whatever Utilities.convertDayNumberToDay defines; nothing is checked here.
        /// </summary>
        public Day(int i)
        {
            _dayname = Utilities.convertDayNumberToDay(i);
        }

        /// <summary>
        /// Goes through the text constructor: DayOfWeek.Monday gives "Monday", which contains
        /// "mon", and each other value likewise contains its own short name.
        /// </summary>
        public Day(DayOfWeek day) : this(day.ToString()) { }

        public string name {
            get { return this._dayname.ToString(); }
            // Parses as the text constructor does, except that text matching no day keeps the
            // current value rather than the default.
            set {
                string dayName = value.ToLower();
                if (dayName.Contains(eDayNames.mon.ToString().ToLower()))
                    this._dayname = eDayNames.mon;
                if (dayName.Contains(eDayNames.tue.ToString().ToLower()))
                    this._dayname = eDayNames.tue;
                if (dayName.Contains(eDayNames.wed.ToString().ToLower()))
                    this._dayname = eDayNames.wed;
                if (dayName.Contains(eDayNames.thu.ToString().ToLower()))
                    this._dayname = eDayNames.thu;
                if (dayName.Contains(eDayNames.fri.ToString().ToLower()))
                    this._dayname = eDayNames.fri;
                if (dayName.Contains(eDayNames.sat.ToString().ToLower()))
                    this._dayname = eDayNames.sat;
                if (dayName.Contains(eDayNames.sun.ToString().ToLower()))
                    this._dayname = eDayNames.sun;
            } 
        }

        public string Longname
        {
            get { 
                // The member names are already lower case, so they match their lower-cased forms.
                // A _dayname that is no named member matches nothing, and its own ToString is
                // returned.
                string dayName = this._dayname.ToString();
                string toReturn = dayName;
                if (dayName.Contains(eDayNames.mon.ToString().ToLower())){
                    toReturn = ResourceAppTrac.day_mon;
                }
                if (dayName.Contains(eDayNames.tue.ToString().ToLower())){
                    toReturn = ResourceAppTrac.day_tue;
                }
                if (dayName.Contains(eDayNames.wed.ToString().ToLower())){
                    toReturn = ResourceAppTrac.day_wed;
                }
                if (dayName.Contains(eDayNames.thu.ToString().ToLower())){
                    toReturn = ResourceAppTrac.day_thu;
                }
                if (dayName.Contains(eDayNames.fri.ToString().ToLower())){
                    toReturn = ResourceAppTrac.day_fri;
                }
                if (dayName.Contains(eDayNames.sat.ToString().ToLower())){
                    toReturn = ResourceAppTrac.day_sat;
                }
                if (dayName.Contains(eDayNames.sun.ToString().ToLower())){
                    toReturn = ResourceAppTrac.day_sun;
                }
                return toReturn;
                
            }
        }

        public string Longname_Plural
        {
            get {
                // Same matching as Longname, picking the plural strings, such as day_mons for mon.
                string dayName = this._dayname.ToString();
                string toReturn = dayName;
                if (dayName.Contains(eDayNames.mon.ToString().ToLower()))
                {
                    toReturn = ResourceAppTrac.day_mons;
                }
                if (dayName.Contains(eDayNames.tue.ToString().ToLower()))
                {
                    toReturn = ResourceAppTrac.day_tues;
                }
                if (dayName.Contains(eDayNames.wed.ToString().ToLower()))
                {
                    toReturn = ResourceAppTrac.day_weds;
                }
                if (dayName.Contains(eDayNames.thu.ToString().ToLower()))
                {
                    toReturn = ResourceAppTrac.day_thus;
                }
                if (dayName.Contains(eDayNames.fri.ToString().ToLower()))
                {
                    toReturn = ResourceAppTrac.day_fris;
                }
                if (dayName.Contains(eDayNames.sat.ToString().ToLower()))
                {
                    toReturn = ResourceAppTrac.day_sats;
                }
                if (dayName.Contains(eDayNames.sun.ToString().ToLower()))
                {
                    toReturn = ResourceAppTrac.day_suns;
                }
                return toReturn;
                
            }
        }
        /// <summary>
        /// Each of these seven compares _dayname with one member, so at most one returns true for a
        /// given Day.
        /// </summary>
        public bool IsAMonday(){
            if (this._dayname == eDayNames.mon)
                return true;
            return false;
        }
        public bool IsATuesday(){
            if (this._dayname == eDayNames.tue)
                return true;
            return false;
        }
        public bool IsAWednesday(){
            if (this._dayname == eDayNames.wed)
                return true;
            return false;
        }
        public bool IsAThursday(){
            if (this._dayname == eDayNames.thu)
                return true;
            return false;
        }
        public bool IsAFriday(){
            if (this._dayname == eDayNames.fri)
                return true;
            return false;
        }
        public bool IsASaturday(){
            if (this._dayname == eDayNames.sat)
                return true;
            return false;
        }
        public bool IsASunday(){
            if (this._dayname == eDayNames.sun)
                return true;
            return false;
        }
    }
}
