using System;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.IO;
using braleLixResources;

namespace braleLix
{
    //See the class diagram in the PrintApp_xml_MAPPING.docx for a description on how this class functions
    //A set of stacked classes (with reference back to the parent) which uses serialization, deserialization and Linq to map between
    //objects and text/xml
    class CRMItemDAC
    {
        internal bool save(CRMItem crm)
        {
            bool bRet = false;
            try
            {
                //newest first: getLastCRMItem reads the first item
                string crmPath = Utilities.getCRMFilePath();
                XDocument xdoc = XDocument.Load(crmPath);
                xdoc.Element("CRM").AddFirst(createCRMItem(crm));
                xdoc.Save(crmPath);
                bRet = true;
            }
            catch (Exception e)
            {
                Utilities.LogException("CRMItemDAC:save", e);
            }
            return bRet;
        }


        private XElement createCRMItem(CRMItem crm)
        {
            XElement retVal = null;
            try
            {
                //Serialize our object into an XmlDocument
                XmlSerializer serializer = new XmlSerializer(typeof(CRMItem));
                StringBuilder sb = new StringBuilder();
                XmlWriter xmlwriter = XmlWriter.Create(sb);
                serializer.Serialize(xmlwriter, crm);
                xmlwriter.Flush();
                xmlwriter.Close();

                //remove the xml namespaces so we just have the columns/columns/scope (properties in our class)
                string xml = sb.ToString().Trim();
                int pos1 = xml.IndexOf("<CRM_Item");
                xml = xml.Substring(pos1);
                pos1 = xml.IndexOf(">");
                xml = "<CRM_Item>" + xml.Substring(pos1 + 1);

                //Load the crm into xml document for parsing using Linq
                System.IO.StringReader reader = new System.IO.StringReader(xml);
                XDocument doc = XDocument.Load(reader);

                retVal = doc.Element("CRM_Item");

            }
            catch (System.Exception ex)
            {
                Utilities.LogException("CRMItemDAC:createCRMItem", ex);
            }

            return retVal;
        }

        internal CRMItem getLastCRMItem()
        {
            CRMItem retVal = null;
            try
            {
                //Load the crmlist
                string _xmlFile = Utilities.getCRMFilePath();
                XmlDocument outputdoc = new XmlDocument();
                outputdoc.XmlResolver = null;
                outputdoc.Load(_xmlFile);
                XmlNode eventslist = outputdoc.SelectSingleNode("CRM").FirstChild;
                if (eventslist!=null)
                {
                    retVal = getCRMItemFromXmlNode(eventslist);
                }

            }
            catch (System.Exception ex)
            {   
                Utilities.LogException("CRMItemDAC:getLastCRMItem", ex); 
            }

            return retVal;
        }

        private CRMItem getCRMItemFromXmlNode(XmlNode node)
        {

            CRMItem retVal = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(CRMItem));
                var item = serializer.Deserialize(new XmlNodeReader(node));
                if (item != null)
                {
                    retVal = (CRMItem )item;
                }
            }
            catch (System.Exception ex)
            {
                Utilities.LogException("CRMItemDAC:getCRMItemFromXmlNode", ex);
            }
            return retVal;
        }
    

        public CRMItemDAC()
        {


        }

    }//end class CRMItemDAC
}
