/*
 * Holds one reader's subscription record, serialized as an XML subscription element, and decides
 * from its weekdays and print hour when the next print falls. GetNextRunTime is the core: the
 * overdue check feeds it the last printed date, the prefetch check feeds it the current time, and
 * both then also require the subscription to be switched on in Settings and outside a suspend
 * span. After a run, the update methods stamp the last-run or last-printed date and save through
 * SubscriptionsDAC; a new last-printed date moves the next slot forward. save stores the record
 * first and only then creates the Windows scheduled tasks, one after another.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;

namespace braleLix
{
    /// <summary>
    /// Only printer_name, print_time, days and sections raise PropertyChanged. The other properties
    /// change without notifying bound views.
    /// </summary>
    [XmlRootAttribute("subscription", Namespace = "")]
    public class Subscription : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached, so setters are safe to call before any view
        /// binds.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #region Subscription-Elements
        [XmlElement("id")]
        public string subscription_ID { get; set; }

        [XmlElement("publication-id")]
        public string printApp_ID { get; set; }

        private string _printer_name;
        public string printer_name
        {
            get
            {
                return _printer_name;
            }
            set
            {
                _printer_name = value;
                NotifyPropertyChanged("printer_name");
            }
        }

        public bool isUploaded { get; set; }

        /// <summary>
        /// Holds the outcome of the last print attempt. Update_PrintedTimeAndStatus and
        /// SkipPrintsDue write it; Init starts it at NONE.
        /// </summary>
        public Status lastrun_status { get; set; }
        public eSubscriptionStatus subscription_status { get; set; }

        [XmlIgnore]
        private bool _bMissedRun;
        /// <summary>
        /// Read-only, and its backing field is only ever set to false in Init, so this always reads
        /// false here.
        /// </summary>
        public bool missed_lastrun
        {
            get { return this._bMissedRun; }
        }

        public string time_zone { get; set; }
        
        /// <summary>
        /// Holds either a bare hour such as "9", or a time such as "9:30". HowLongTillPrintTime and
        /// GetNextRunTime both handle the two forms, and any seconds are dropped.
        /// </summary>
        private string _print_time;
        public string print_time { 
            get { return this._print_time; }
            set { 
                this._print_time = value;
                NotifyPropertyChanged("print_time");
            }
        }

        /// <summary>
        /// DateTime.MinValue, whose year is 1, means unset. AreWeOnVacation tests the suspend date
        /// this way.
        /// </summary>
        [XmlElement("resume_date", DataType = "dateTime")]
        public DateTime date_resume { get; set; }
        [XmlElement("suspend_date", DataType = "dateTime")]
        public DateTime date_suspend { get; set; }
        [XmlElement("lastrun_date", DataType = "dateTime")]
        public DateTime date_lastRun { get; set; }

        /// <summary>
        /// This is the reference point for the overdue test. A value of MinValue makes
        /// GetNextRunTime start from today's midnight.
        /// </summary>
        [XmlElement("lastprinted_date", DataType = "dateTime")]
        public DateTime date_lastPrinted { get; set; }

        /// <summary>
        /// Weekdays to print on. GetNextRunTime indexes the first entry, so at least one day must
        /// be present; save refuses to store an empty list.
        /// </summary>
        private Days _days;
        [XmlArray("days")]
        [XmlArrayItem("day", typeof(Day))]
        public Days days
        {
            get { return this._days; }
            set { 
                this._days = value;
                NotifyPropertyChanged("days");
            }
        }

        private Sections _sections { get; set; }
        [XmlArray("sections")]
        [XmlArrayItem("section", typeof(Section))]
        public Sections sections
        {
            get { return this._sections; }
            set { 
                this._sections = value;
                NotifyPropertyChanged("sections");
            }
        }
        #endregion

        //private
        [XmlIgnore]
        private string windowsScheduleTaskName { get; set; }
        
        //dynamic properties
        [XmlIgnore]
        public bool TurnedOn { get { return new Settings("").isSubscriptionOn(this.printApp_ID); } }

        #region CTOR

        /// <summary>
        /// Runs Init first so every default is set, then overwrites the empty publication id that
        /// Init assigns.
        /// </summary>
        public Subscription(string printApp_ID)
        {
            Init();
            this.printApp_ID = printApp_ID;
        }

        /// <summary>
        /// The parameterless constructor that XmlSerializer needs to create the object before
        /// filling it from XML.
        /// </summary>
        public Subscription()
        {
            Init();
        }

        /// <summary>
        /// Resets to defaults. It does not set days or sections, so on a freshly built object those
        /// stay null until assigned or deserialized.
        /// </summary>
        public void Init()
        {
            this.subscription_ID = null;
            this.printApp_ID = "";
            
            this.lastrun_status = Status.NONE;
            this.subscription_status = eSubscriptionStatus.ACTIVE;                

            this._bMissedRun = false;
            // The default "9" takes the hour-only path when parsed, meaning 09:00.
            this.print_time = "9";
            this.time_zone = Utilities.Get_tzTimezone();

            // MinValue marks each of these dates as never set.
            this.date_resume = DateTime.MinValue;
            this.date_suspend = DateTime.MinValue;
            this.date_lastRun = DateTime.MinValue;
            this.date_lastPrinted = DateTime.MinValue; 
            
            this.windowsScheduleTaskName = "";
            this.days = new Days();
            this.sections = new Sections();
        }

        #endregion

        #region EXECUTE

        /// <summary>
        /// True only if the next slot after the last print has already passed, the subscription is
        /// turned on, and no suspend span covers today.
        /// </summary>
        public bool IsOverDueAndReadyForScheduledPrinting()
        {
            bool bReady = false;

            if (IsSubscriptionOverdue() && TurnedOn && AreWeOnVacation() == false)
            { bReady = true; }

            return bReady;
        }

        /// <summary>
        /// Unlike the overdue check, this does not look at the last print. It asks whether now lies
        /// in the prefetch window before the next slot counted from the current time.
        /// </summary>
        public bool IsPrefetchable_AndReadyForScheduledPrinting(TimeSpan preFetchTimeSpan)
        {
            bool bReady = false;

            if (IsSubscriptionReadyForPrefetch(preFetchTimeSpan) && TurnedOn && AreWeOnVacation() == false)
            { bReady = true; }

            return bReady;
        }

        /// <summary>
        /// Measures only today's print time against now; the weekdays are not consulted. At 08:15
        /// with print_time "9" it returns 45 minutes. At or after 09:00 it returns zero, and a
        /// print_time that cannot be parsed is logged and also gives zero.
        /// </summary>
        public TimeSpan HowLongTillPrintTime()
        {
            TimeSpan ts = new TimeSpan(0, 0, 0);
            try
            {
                DateTime dtNow = DateTime.Now;

                //get the time part of the scheduled print time
                TimeSpan sub_print_time;
                // "9" becomes "9:00:00", which parses as 9 hours. "9:30" already has a colon, so
                // TimeSpan.Parse reads it as hours and minutes.
                if (this.print_time.Contains(":"))
                    { sub_print_time = TimeSpan.Parse(this.print_time.ToString()); }
                else
                    { sub_print_time = TimeSpan.Parse(this.print_time.ToString() + ":00:00"); }

                // Seconds are set to zero, so a print_time that includes seconds is rounded down
                // to the minute.
                DateTime dt_print_time = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, sub_print_time.Hours, sub_print_time.Minutes, 0, 0);

                if (dtNow < dt_print_time)
                {
                    //its early so when is it time
                    ts = dt_print_time - dtNow;
                }
            }
            catch (Exception e)
            {
                Utilities.LogException("subscription:HowLongTillSubscriptionOverdue()", e, "");
            }
            return ts;
        }

        /// <summary>
        /// Example: if the last print was on a scheduled day after that day's print time, the next
        /// slot moves to the next scheduled day. The subscription becomes overdue once the clock
        /// passes that slot. A failed print leaves date_lastPrinted unchanged, so the subscription
        /// stays overdue.
        /// </summary>
        private bool IsSubscriptionOverdue()
        {
            bool bOverDue = false;

            DateTime dtNextRunTime = GetNextRunTime(this.date_lastPrinted);
            if (dtNextRunTime < DateTime.Now)
            { bOverDue = true; }

            return bOverDue;        
        }
        
        /// <summary>
        /// The window includes both ends. With a next slot at 09:00 and a 30-minute span, any time
        /// from 08:30 through 09:00 is ready. After 09:00, GetNextRunTime from now moves on to the
        /// following slot.
        /// </summary>
        private bool IsSubscriptionReadyForPrefetch(TimeSpan preFetchTimeSpan)
        {
            String sResult = "IsSubscriptionReadyForPrefetch : " + Environment.NewLine;
            bool bReady = false;

            DateTime dtNextRunTime = GetNextRunTime(DateTime.Now);
            DateTime dtPrefetchTime = dtNextRunTime - preFetchTimeSpan;
            DateTime dtOverdueTime = dtNextRunTime;
            sResult = "Prefetch Time = " + Utilities.ToString_withDay(dtPrefetchTime) + "  To  " + Utilities.ToString_withDay(dtOverdueTime);

            DateTime dtNow = DateTime.Now;
            if ((dtNow >= dtPrefetchTime) && (dtNow <= dtOverdueTime))
            { bReady = true; sResult += " => Ready to prefetch"; }
            else
            { sResult += " => NOT Ready to prefetch"; }

            Utilities.LogMessage(sResult, "", true);

            return bReady;

        }
        #endregion

        #region Subscription-Status

        /// <summary>
        /// Records that a run happened, whatever its result. hasSubscriptionRunInLastHour reads
        /// this stamp. Pass false to defer saving when the caller saves later.
        /// </summary>
        public void Update_LastRunDate(bool savelocally = true)
        {
            try
            {
                Utilities.DEBUG_MESSAGE("Subscription {" + this.printApp_ID + "} Update_LastRunDate() called");
                this.date_lastRun = Utilities.Date_Now_Formatted();
                if (savelocally == true)
                { SubscriptionsDAC.SaveSubscription(this); }
            }
            catch (Exception e)
            {
                Utilities.LogException("Update_LastRunDate", e, "");
            }
        }

        /// <summary>
        /// SUCCESS, CANCELLED and PRINTED all count as printed and advance date_lastPrinted. Any
        /// other status records FAILED and keeps the old date, so the overdue check will pick the
        /// subscription up again.
        /// </summary>
        public void Update_PrintedTimeAndStatus(PrintJob_Status printedJobstatus, bool savelocally = true)
        {
            try
            {
                Utilities.DEBUG_MESSAGE("Subscription {" + this.printApp_ID + "} Update_PrintedTimeAndStatus() called");
                if ((printedJobstatus.status == Status.SUCCESS) ||
                    (printedJobstatus.status == Status.CANCELLED) ||
                    (printedJobstatus.status == Status.PRINTED))
                {
                    this.date_lastPrinted = Utilities.Date_Now_Formatted();
                    this.lastrun_status = printedJobstatus.status;
                    Utilities.DEBUG_MESSAGE("Subscription {" + this.printApp_ID + "} Update => date_lastPrinted=" + Utilities.ToString_withDay(this.date_lastPrinted) + " Status=" + this.lastrun_status.ToString());

                    if (savelocally == true)
                    { SubscriptionsDAC.SaveSubscription(this); }
                }
                else
                {
                    Utilities.DEBUG_MESSAGE("Subscription {" + this.printApp_ID + "} Update => date_lastPrinted=" + Utilities.ToString_withDay(this.date_lastPrinted) + " Status=" + Status.FAILED);
                    this.lastrun_status = Status.FAILED ;
                    if (savelocally == true)
                    { SubscriptionsDAC.SaveSubscription(this); }
                }
            }
            catch (Exception e)
            {
                // Writes an ERROR print event before rethrowing, so the failure reaches the caller
                // and the event log both.
                PrintEvent printEvent = new PrintEvent();
                printEvent.WriteEntry(this.printApp_ID, printedJobstatus.PrinterName, Status.ERROR, PrintAppEvent.PRINT, PrintCategory.SUBSCRIPTION);
                throw e;
            }
        }

        #endregion

        #region CRUD
        /// <summary>
        /// Returns false without saving when no day is selected; a null days list throws and is
        /// caught below, also giving false. After a successful save, the result becomes the Windows
        /// task results. A failed logon task is only logged, and the returned value ends up as the
        /// updater task's result.
        /// </summary>
        public Boolean save(Catalog catalog)
        {
            bool bRetVal = false;
            try
            {
                // A missing catalog is replaced by a new one, so the catalog update below always
                // has an object to work on.
                if (catalog == null){
                    catalog = new Catalog();
                }

                //check that at least on DAY is selected for printing
                if (this.days.Count == 0) {
                    Utilities.LogException("Saving Subscription but no days were selected ", "");
                    return bRetVal;
                }

                // Sorting before saving keeps the stored day order fixed for later reads.
                this.days = this.days.Sort();
                this.time_zone = Utilities.Get_tzTimezone();
                bRetVal = SubscriptionsDAC.SaveSubscription(this);

                //on Success
                if (bRetVal == true)
                {
                    // Marks the publication as subscribed only after the record has been stored.
                    catalog.updatePrintApp_HasSubscription(this.printApp_ID, true, true);
                        WindowsScheduler scheduler = new WindowsScheduler();
                        bRetVal = scheduler.CreateWindowsSchedule(this);

                        if (bRetVal)
                        {
                            // Only runs if the subscription's own task was created; otherwise the
                            // failure is logged and false is returned.
                            bRetVal = scheduler.CreateWindowsScheduleForLogon();
                            if (!bRetVal) { Utilities.LogException("Problem creating scheduled windows LOGON Task", ""); }

                            String frequency = catalog.update_Frequency;

                            Settings settings = new Settings("");
                            // When updates are postponed in Settings, the updater task uses the
                            // catalog's postponed frequency instead of the normal one.
                            if (settings.Update_Postponed) { frequency = catalog.update_postponed_frequency; }

                            bRetVal = scheduler.CreateWindowsScheduleForUpdater(frequency);
                        }
                        else
                            Utilities.LogException("Problem creating scheduled windows Task", "");
                    }
                
            }
            catch (Exception e)
            {
                Utilities.LogException("subscriptions:save()", e, "");
            }
            return bRetVal;
        }

        /// <summary>
        /// Treats the due print as done without printing. Setting date_lastPrinted to now and the
        /// status to CANCELLED stops the overdue check until the next scheduled slot.
        /// </summary>
        public void SkipPrintsDue()
        {
            try
            {
                this.date_lastPrinted = Utilities.Date_Now_Formatted(); 
                this.lastrun_status = Status.CANCELLED;

                SubscriptionsDAC.SaveSubscription(this);
                PrintEvent printEvent = new PrintEvent();
                printEvent.WriteEntry(this.printApp_ID, this.printer_name, Status.SUCCESS, PrintAppEvent.SKIPPRINT, PrintCategory.SUBSCRIPTION);

            }
            catch (Exception e)
            {
                Utilities.LogException("XXX_SkipPrintsDue", e, "");
            }
        }


        #endregion

        #region indicators
        /// <summary>
        /// MinValue means never run, which counts as not recent.
        /// </summary>
        public bool hasSubscriptionRunInLastHour()
        {
            bool bsubscriptionRunRecently = false;

            DateTime lastRunTime = this.date_lastRun;
            if (lastRunTime > DateTime.MinValue)
            {
                TimeSpan tsTimeSinceLastRun = DateTime.Now - lastRunTime;

                // Both parts below one means less than an hour has passed. For example, 45 minutes
                // gives Days 0 and Hours 0, so the result is true, while 1 hour 10 minutes gives
                // Hours 1, so it is false.
                if (tsTimeSinceLastRun.Days < 1 && tsTimeSinceLastRun.Hours < 1)
                    { bsubscriptionRunRecently = true; }
            }
            return bsubscriptionRunRecently;
        }
        #endregion

        /// <summary>
        /// True only strictly between the suspend date and the resume date. With no suspend date,
        /// or a resume date left at MinValue, it is never true.
        /// </summary>
        public bool AreWeOnVacation()
        {
            bool bOnVacation = false;
            try
            {
                DateTime sDate = this.date_suspend;
                DateTime dtNow = Utilities.Date_Now_Formatted();

                // Year 1 is how DateTime.MinValue shows up, meaning no suspend date was set.
                if (sDate.Year != 1)
                {
                    if (dtNow > sDate && dtNow < this.date_resume)
                    { bOnVacation = true; }
                }

            }
            catch (Exception e)
            {
                Utilities.LogException("XXXX", e, "");
            }
            return bOnVacation;
        }

        #region print Times

        /// <summary>
        /// Returns the first scheduled slot at or after the given time. A slot later on the same
        /// day comes first; otherwise the search moves to the next selected weekday, wrapping
        /// around the week.
        /// </summary>
        public DateTime GetNextRunTime(DateTime dtPrintedTime)
        {
            DateTime dtNextRuntime = DateTime.MinValue;
            String sResult = "";
            
            // MinValue becomes today's midnight. Any slot today then satisfies the same-day check,
            // because midnight is before every print time.
            if (dtPrintedTime.Year == 1)
            { dtPrintedTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0, 0); }
            
            //get the time part of the scheduled print time
            TimeSpan sub_print_time;
            if (this.print_time.Contains(":"))
                { sub_print_time = TimeSpan.Parse(this.print_time.ToString()); }
            else
                { sub_print_time = TimeSpan.Parse(this.print_time.ToString() + ":00:00"); }

            sResult = "Get next Scheduled Print time for " + this.printApp_ID + "  " + Environment.NewLine;
            sResult = "{NOW= " + Utilities.ToString_withDay(DateTime.Now) + "}   " + Environment.NewLine;
            sResult += "Days Scheduled= " + this.days.Sort().ToString() + Environment.NewLine;
            sResult += "Time Scheduled= " + sub_print_time.ToString() + Environment.NewLine;

            sResult += "LastPrintedTime (From sub.xml) = " + Utilities.ToString_withDay(this.date_lastPrinted) + ";" + Environment.NewLine;
            sResult += "LastPrintedTime (passed in   ) = " + Utilities.ToString_withDay(dtPrintedTime) + ";" + Environment.NewLine;
            
            
            sResult += "Check if its due to run today" + Environment.NewLine;
            bool bfoundDayToday = false;
            // The weekday of the reference time decides both the same-day check and the starting
            // point of the forward search below.
            Day dtLastPrintedDay = Utilities.GetDayFromDate(dtPrintedTime);
            if (this.days.ContainsDay(dtLastPrintedDay))
            {
                // A reference time exactly at this slot still counts as due, so a print stamped at
                // 09:00:00 does not move the slot on by itself.
                DateTime ScheduledTodayTime = new DateTime(dtPrintedTime.Year, dtPrintedTime.Month, dtPrintedTime.Day, sub_print_time.Hours, sub_print_time.Minutes, 0, 0);
                sResult += "=> Schedule last printed on a " + dtLastPrintedDay.name.ToString() + ";  " + Environment.NewLine;
                sResult += "=> ScheduledTime_onLastPrintedDay =" + Utilities.ToString_withDay(ScheduledTodayTime) + Environment.NewLine;
                
                //subscription needs to run today?
                if (dtPrintedTime<=ScheduledTodayTime)
                {   //=> since print times <= the time today, that means it might be due to run today
                    sResult += "=> Last Printed Date (" + Utilities.ToString_withDay(dtPrintedTime) + ") is less than ScheduledTodayTime; " + Environment.NewLine +
                                "=>DUE TO RUN On " + Utilities.ToString_withDay(ScheduledTodayTime);
                    dtNextRuntime = ScheduledTodayTime;
                    bfoundDayToday = true;
                }
                else {sResult += "=> Last Printed Date (" + Utilities.ToString_withDay(dtPrintedTime) + ") is GREATER-EQUAL to ScheduledTodayTime (" +
                                    Utilities.ToString_withDay(ScheduledTodayTime) + Environment.NewLine +
                                    "=> NOT DUE TO Printed" + Environment.NewLine; //so it is NOT going to print today
                }
                
            }

            // Reached when the reference day is not selected, or when its slot is already past.
            if (bfoundDayToday == false)
            {
                sResult += "Not Due today so When?" + Environment.NewLine;
                //find the next day closest than today
                int nextDayNumber = -1;
                // Needs at least one selected day for the days[0] fallback below to exist.
                int[] days = this.days.toSortedIntArray();
                int dtLastNumber = Utilities.convertRoverDayToNumber(dtLastPrintedDay.name);

                // Takes the first selected day number after the reference day. If none is later in
                // the week, the first selected day is used instead.
                foreach (int nextDay in days)
                {
                    if (nextDay > dtLastNumber)
                    {
                        nextDayNumber = nextDay;
                        break;
                    }
                }

                if (nextDayNumber < 0)
                { nextDayNumber = days[0]; }

                // Example: the reference day is number 5 and days are {1, 3}. The search wraps to
                // 1, so 1 - 5 = -4, which becomes 7 - 5 + 1 = 3 days ahead. With a single selected
                // day equal to the reference day, the difference is 0, which becomes 7, a full
                // week.
                int daydiff = nextDayNumber - dtLastNumber;
                if (daydiff <= 0)
                { daydiff = (7 - dtLastNumber) + nextDayNumber; }


                // The date is reset to the print time before the day offset is added, so the
                // result always lands exactly on hh:mm:00.
                dtPrintedTime =  new DateTime(dtPrintedTime.Year, dtPrintedTime.Month, dtPrintedTime.Day, sub_print_time.Hours, sub_print_time.Minutes, 0, 0);
                dtNextRuntime = dtPrintedTime.AddDays(daydiff);

                sResult += " Last Printed Date (" + Utilities.ToString_withDay(dtPrintedTime) + ") " + Environment.NewLine;
                sResult += " dtNextRuntime     (" + Utilities.ToString_withDay(dtNextRuntime) + ") (daydiff=" + daydiff.ToString() + ")" + Environment.NewLine;
            }

            // The trace is logged each time this is called, including from the overdue and
            // prefetch checks.
            Utilities.LogMessage(sResult, "", true);
            return dtNextRuntime;
        }
        #endregion
    }
}
