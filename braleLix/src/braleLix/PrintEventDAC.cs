/*
 * Keeps print events in an XML event log file and reads the newest one back. save serializes the
 * event, strips it down to a bare event element and inserts it as the first child of the log's
 * events root. Because of that, getLastEvent only has to read the first child and deserialize it.
 * Every method catches its own exceptions, logs them through Utilities and returns false or null
 * instead of throwing.
 */
using braleLixResources;
using System;
using System.Text;
using System.Xml.Linq;
using System.Xml;
using System.IO;
using System.Xml.Serialization;

namespace braleLix
{
    class PrintEventDAC

    {

        /// <summary>
        /// Returns true only when the whole load, insert and write-back succeeds; a missing file or
        /// a missing events root ends in the catch and returns false.
        /// </summary>
        internal bool save(PrintEvent printEvent)
        {
            bool success = false;



            try
            {

                XElement printEvntElement = createPrintEvent(printEvent);

                //Get the eventlog path:              
                String eventLogPath = Utilities.getEventLogPath();

                XDocument xdoc = XDocument.Load(eventLogPath);
                // AddFirst rather than Add keeps the newest event at the top, which getLastEvent
                // relies on.
                xdoc.Element("events").AddFirst(printEvntElement);

                xdoc.Save(eventLogPath);

                success = true;

            }
            catch (Exception e)
            {
                // log any exceptions here
                Utilities.LogException("Failed to save Print Event", e);
            }
            return success;
        }

        /// <summary>
        /// Returns null if serialization or parsing fails, after logging.
        /// </summary>
        private XElement createPrintEvent(PrintEvent printEvent)
        {
            XElement printEvntElement = null;
            try
            {

                XmlSerializer serializer = new XmlSerializer(typeof(PrintEvent));

                var builder = new StringBuilder();
                XmlWriter writer = XmlWriter.Create(builder);
                serializer.Serialize(writer, printEvent);
                writer.Flush();
                writer.Close();

                // Drops any XML declaration and replaces the opening event tag, including its
                // namespace attributes, with a plain one. For example, a string holding a
                // declaration followed by an event tag with xmlns attributes becomes just the
                // plain event tag and its children. If no "<event" is found, IndexOf gives -1 and
                // Substring throws.
                string xmlString = builder.ToString().Trim();
                int idxStart = xmlString.IndexOf("<event");
                xmlString = xmlString.Substring(idxStart);

                int idxEnd = xmlString.IndexOf(">");
                xmlString = "<event>" + xmlString.Substring(idxEnd + 1);

                StringReader reader = new StringReader(xmlString);

                // finally create the print event element:
                XDocument xdoc = XDocument.Load(reader);

                printEvntElement = xdoc.Element("event");
            }

            catch (Exception e)
            {
                // log any exceptions here
                Utilities.LogException("Failed to Create Print Event xml element", e);
            }


            return printEvntElement;

        }


        internal PrintEvent getLastEvent()
        {
            PrintEvent lastEvent = null;
            try
            {
                String eventlogPath = Utilities.getEventLogPath();
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(eventlogPath);

                // The first child is the most recently saved event, since save prepends.
                var node = xmldoc.SelectSingleNode("events").FirstChild;

                if (node != null)
                {

                    lastEvent = getEventFromXmlNode(node);
                }

            }
            catch (Exception e)
            {
                // log any exceptions here
                Utilities.LogException("Failed to get last event", e);
            }

            return lastEvent;
        }
        private PrintEvent getEventFromXmlNode(XmlNode node)
        {

            PrintEvent lastEvent = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(PrintEvent));
                // Throws if the node's name does not match what the serializer expects for
                // PrintEvent, which leads to a logged null.
                var deserializeObject = serializer.Deserialize(new XmlNodeReader(node));

                if (deserializeObject != null)
                {
                    lastEvent = (PrintEvent)deserializeObject;

                }
            }
            catch (Exception e)
            {
                // log any exceptions here
                Utilities.LogException("Failed to get event from XML Node", e);
            }

            return lastEvent;
        }


    }
}
