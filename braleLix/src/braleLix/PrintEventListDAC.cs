/*
 * Reads the event log file again on each call. It takes every event element at any depth and keeps
 * those whose appEvent and status text equals the enum's ToString value; ALL skips that filter.
 * The survivors are deserialized into PrintEvent objects in file order. The query is deferred, so
 * filtering, and any exception it throws, happens inside getEventsFromXList. A failure is logged
 * and gives an empty list, or the events converted before the failure.
 */
using braleLix;
using braleLixResources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace braleLix
{
    class PrintEventListDAC

    {

        internal PrintEventList getEvents(int startcount, int count, PrintAppEvent appEvent, Status status)
        {

            PrintEventList eventlist = new PrintEventList();

            // (1) Get the event log path:
            try
            {


                String eventlogPath = Utilities.getEventLogPath();
                XDocument xdoc = XDocument.Load(eventlogPath);

                var eventList = from el in xdoc.Descendants("event") select el;


                // Filter by printevent type

                if (appEvent != PrintAppEvent.ALL)
                    eventList = eventList.Where(x => x.Element("appEvent").Value == appEvent.ToString());

                if (status != Status.ALL)
                    eventList = eventList.Where(x => x.Element("status").Value == status.ToString());

                // Paging uses each event's index in the filtered sequence: startcount 10 and count
                // 5 keep filtered items 10 to 14. A count of zero or less keeps none.
                eventList = eventList.Where((el, idx) => idx >= startcount && idx < startcount + count);


                eventlist = getEventsFromXList(eventList);

            }
            catch (Exception e)
            { // log any exception that happen here
                Utilities.LogException("Failed to get Events", e);
            }
            return eventlist;
        }

        internal PrintEventList getEvents(PrintAppEvent appEvent, Status status)
        {


            PrintEventList eventlist = new PrintEventList();

            // (1) Get the event log path:
            try
            {


                String eventlogPath = Utilities.getEventLogPath();
                XDocument xdoc = XDocument.Load(eventlogPath);

                var eventList = from el in xdoc.Descendants("event") select el;


                // Filter by printevent type

                if (appEvent != PrintAppEvent.ALL)
                    eventList = eventList.Where(x => x.Element("appEvent").Value == appEvent.ToString());

                if (status != Status.ALL)
                    eventList = eventList.Where(x => x.Element("status").Value == status.ToString());



                eventlist = getEventsFromXList(eventList);

            }
            catch (Exception e)
            { // log any exception that happen here
                Utilities.LogException("Failed to get Events", e);
            }
            return eventlist;
        }

        private PrintEventList getEventsFromXList(IEnumerable<XElement> xEventList)
        {
            PrintEventList eventlist = new PrintEventList();

            try
            {
                // Count() runs the deferred query once and the foreach runs it again, so the
                // file's elements are filtered twice.
                if (xEventList != null && xEventList.Count() > 0)
                {

                    // (2) Create a PrintEventList from the filtered list:
                    foreach (XElement xEvent in xEventList)
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(PrintEvent));
                        // Each element is read on its own as an event root and deserialized with
                        // the PrintEvent XmlRoot mapping.
                        object deserializeObject = serializer.Deserialize(xEvent.CreateReader());
                        eventlist.Add((PrintEvent)deserializeObject);

                    }


                }

            }
            catch (Exception e)
            { // log any exception that happen here
                Utilities.LogException("Failed to get Events from xml element list", e);
            }

            return eventlist;

        }
    }
}
