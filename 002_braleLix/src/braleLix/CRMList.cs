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
            CRMList crmList = new CRMList();
            CRMListDAC CRMListDACObj = new CRMListDAC();

            crmList = (CRMListDACObj).getCRMList();

            return crmList;
        }

    }
}
