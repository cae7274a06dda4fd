/*
 * A collection of CRMItem objects; getCRMItems ignores this instance's contents and returns a new
 * list loaded by CRMListDAC.
 */
using System.Collections.ObjectModel;

using System.Xml.Serialization;

using TormeTix.Common;


namespace braleLix
{
    public class CRMList : Collection<CRMItem>
    {
        public CRMList()
        {

        }

        public CRMList getCRMItems()
        {
            CRMListDAC CRMListDACObj = new CRMListDAC();

            return CRMListDACObj.getCRMList();
        }

    }
}
