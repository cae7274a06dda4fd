/*
 * One entry of the print event log, serialized as an event element. WriteEntry fills every field,
 * stamps the time, and saves the entry through PrintEventDAC. getLastEvent and both getEvents
 * methods return new objects loaded by their DAC; they do not fill or read the instance they are
 * called on.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace braleLix
{
    [XmlRoot(ElementName = "event", Namespace = "")]
    public class PrintEvent
    {


        #region constructors
        public PrintEvent()
        {
        }
        #endregion
        #region public properties
        public PrintCategory category { get; set; }
        public PrintAppEvent appEvent { get; set; }
        public Status status { get; set; }
        public string printerName { get; set; }
        public string id { get; set; }
        /// <summary>
        /// Serialized as an xs:dateTime element.
        /// </summary>
        [XmlElement(DataType = "dateTime")]
        public DateTime timestamp { get; set; }
        #endregion
        #region public PrintEvent methods

        public void WriteEntry(string id, string printerName, Status entryType, PrintAppEvent appEvent, PrintCategory category)
        {
            this.id = id;
            this.printerName = printerName;
            this.status = entryType;
            this.appEvent = appEvent;
            this.category = category;
            // The timestamp comes from Utilities.Date_Now_Formatted rather than being passed in.
            this.timestamp =  Utilities.Date_Now_Formatted();

            PrintEventDAC dac = new PrintEventDAC();
            dac.save(this);
        }

        public PrintEvent getLastEvent(  )
        {
            PrintEventDAC dac = new PrintEventDAC();
            return dac.getLastEvent();

        }
        #endregion

    }//public class PrintEvent


    public class PrintEventList : Collection<PrintEvent >
    {
        public PrintEventList()
                {   }

        public  PrintEventList getEvents( PrintAppEvent appEvent = PrintAppEvent.ALL, Status status = Status.ALL)
        {
            PrintEventListDAC eventListDAC = new PrintEventListDAC();
            return eventListDAC.getEvents(appEvent, status);
        }


        /// <summary>
        /// Passes paging to PrintEventListDAC, which counts startcount from zero over the events
        /// left after the appEvent and status filters.
        /// </summary>
        public PrintEventList getEvents(int startcount, int count, PrintAppEvent appEvent = PrintAppEvent.ALL, Status status = Status.ALL)
        {
            PrintEventListDAC eventListDAC = new PrintEventListDAC();
            return eventListDAC.getEvents(startcount,count,appEvent, status);
        }

    }
}
