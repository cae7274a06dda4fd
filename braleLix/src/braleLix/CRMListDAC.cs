/*
 * Reads every CRM_Item element anywhere in the file given by Utilities.getCRMFilePath and turns
 * each one into a CRMItem with XmlSerializer. The items go into a CRMList in the order they appear
 * in the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using braleLixResources;

namespace braleLix
{
    class CRMListDAC
    {
        internal CRMList getCRMList()
        {
            // Starts empty, so a missing or unreadable file gives an empty list, not null.
            CRMList retVal = new CRMList();
            try
            {
                string _xmlFile = Utilities.getCRMFilePath();
                XDocument outputdoc = XDocument.Load(_xmlFile);
                IEnumerable<XElement> crmlist =
                    from crm in outputdoc.Descendants("CRM_Item")
                    select crm;
                retVal = getCRMListFromXList(crmlist);
            }
            catch (System.Exception ex)
            {
                Utilities.LogException("getCRMList", ex);
            }


            return retVal;
        }


        private CRMList getCRMListFromXList(IEnumerable<XElement> xEventList)
        {
            CRMList retVal = new CRMList();
            try
            {
                // If one element fails to deserialize, the loop stops there and the items read
                // before it are still returned.
                if (xEventList != null && xEventList.Count() > 0)
                {
                    foreach (XElement node in xEventList)
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(CRMItem));
                        var evnt = serializer.Deserialize(node.CreateReader());
                        retVal.Add((CRMItem)evnt);
                    }
                }

            }
            catch (System.Exception ex)
            {
                Utilities.LogException("getCRMListFromXList", ex);
            }
            return retVal;
        }//end getCRMListFromXList()

    }//end class CRMListDAC
}
