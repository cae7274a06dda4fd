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
        private eDayNames _dayname;

        public Day() { }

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
        
        public Day(int i)
        {
            _dayname = Utilities.convertDayNumberToDay(i);
        }

        public Day(DayOfWeek day) : this(day.ToString()) { }

        public string name {
            get { return this._dayname.ToString(); }
            set {
                string wId = value.ToLower();
                if (wId.Contains(eDayNames.mon.ToString().ToLower()))
                    this._dayname = eDayNames.mon;
                if (wId.Contains(eDayNames.tue.ToString().ToLower()))
                    this._dayname = eDayNames.tue;
                if (wId.Contains(eDayNames.wed.ToString().ToLower()))
                    this._dayname = eDayNames.wed;
                if (wId.Contains(eDayNames.thu.ToString().ToLower()))
                    this._dayname = eDayNames.thu;
                if (wId.Contains(eDayNames.fri.ToString().ToLower()))
                    this._dayname = eDayNames.fri;
                if (wId.Contains(eDayNames.sat.ToString().ToLower()))
                    this._dayname = eDayNames.sat;
                if (wId.Contains(eDayNames.sun.ToString().ToLower()))
                    this._dayname = eDayNames.sun;
            } 
        }

        public string Longname
        {
            get { 
                string ett = this._dayname.ToString();
                string toReturn = ett;
                if (ett.Contains(eDayNames.mon.ToString().ToLower())){
                    toReturn = ResourceAppTrac.day_mon;
                }
                if (ett.Contains(eDayNames.tue.ToString().ToLower())){
                    toReturn = ResourceAppTrac.day_tue;
                }
                if (ett.Contains(eDayNames.wed.ToString().ToLower())){
                    toReturn = ResourceAppTrac.day_wed;
                }
                if (ett.Contains(eDayNames.thu.ToString().ToLower())){
                    toReturn = ResourceAppTrac.day_thu;
                }
                if (ett.Contains(eDayNames.fri.ToString().ToLower())){
                    toReturn = ResourceAppTrac.day_fri;
                }
                if (ett.Contains(eDayNames.sat.ToString().ToLower())){
                    toReturn = ResourceAppTrac.day_sat;
                }
                if (ett.Contains(eDayNames.sun.ToString().ToLower())){
                    toReturn = ResourceAppTrac.day_sun;
                }
                return toReturn;
                
            }
        }

        public string Longname_Plural
        {
            get {
                string ett = this._dayname.ToString();
                string toReturn = ett;
                if (ett.Contains(eDayNames.mon.ToString().ToLower()))
                {
                    toReturn = ResourceAppTrac.day_mons;
                }
                if (ett.Contains(eDayNames.tue.ToString().ToLower()))
                {
                    toReturn = ResourceAppTrac.day_tues;
                }
                if (ett.Contains(eDayNames.wed.ToString().ToLower()))
                {
                    toReturn = ResourceAppTrac.day_weds;
                }
                if (ett.Contains(eDayNames.thu.ToString().ToLower()))
                {
                    toReturn = ResourceAppTrac.day_thus;
                }
                if (ett.Contains(eDayNames.fri.ToString().ToLower()))
                {
                    toReturn = ResourceAppTrac.day_fris;
                }
                if (ett.Contains(eDayNames.sat.ToString().ToLower()))
                {
                    toReturn = ResourceAppTrac.day_sats;
                }
                if (ett.Contains(eDayNames.sun.ToString().ToLower()))
                {
                    toReturn = ResourceAppTrac.day_suns;
                }
                return toReturn;
                
            }
        }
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
