/*
 * Gathers printer, print setting, locale and host details into one record and passes it to a
 * data-access object to save. The XmlSerializer attributes place the record under a CRM_Item root
 * with no namespace. The constructor fills in the host name and the regional language and country.
 * The printer name and model are filled by InitPrinterDetails, and the print settings by
 * initPrinterSettingDetails; until those are called they stay empty or null. WriteCRMData stamps
 * the local time just before saving.
 */
using System;

using System.Net;
using System.Xml.Serialization;



namespace braleLix
{
    [XmlRoot(ElementName="CRM_Item",Namespace="")]
    public class CRMItem
    {

        /// <summary>
        /// Several XML element names differ from the field names: Printername is written as
        /// PrinterName, SerialNumber_found as PrinterSerialNumber, PC_NAME_found as UserID and
        /// Manufacturer_found as PrinterManufacturer.
        /// </summary>
        [XmlElement("PrinterName")]
        public string Printername    = "";
        [XmlElement("PrinterSerialNumber")]
        public string SerialNumber_found     = "";
        [XmlElement("UserID")]
        public string PC_NAME_found          = "";
        [XmlElement("PrinterManufacturer")]
        public string Manufacturer_found     = "";
        /// <summary>
        /// Public members without attributes are serialized under their own names, such as
        /// Product_found and quality.
        /// </summary>
        public string Product_found          = "";
        public string quality { get; set; }
        public string duplex { get; set; }
        public string mediaSize { get; set; }
        public string color { get; set; }
        public string language { get; set; }
        public string country { get; set; }
        public string TimeLogged { get; set; }
         
        [XmlIgnore]
        private Printing printingInfo =  new Printing();
        [XmlIgnore]
        private hp_USB.GetUSB_INFO UsbInfo;

        public CRMItem()
        {
            UsbInfo = new hp_USB.GetUSB_INFO();
            Manufacturer_found = "";
            Product_found = "";
            SerialNumber_found = "";
            Printername = "";
            initPCName();
            initRegionalSettings();

        }

        /// <summary>
        /// An empty name selects the default printer and clears the manufacturer, model and serial
        /// number; in both cases the model is then looked up for the chosen name.
        /// </summary>
        public void InitPrinterDetails(String printername="")
        {
            Printername = printername;
            if (Printername == "")
            {
                Printername = Printing.GetDefaultPrinterName();
                Manufacturer_found = "";
                Product_found = "";
                SerialNumber_found = "";
            }
            Product_found = Printing.GetPrinterModel(Printername);  
        }
        public void initPrinterSettingDetails(String quality, String duplex, String mediaSize, String color)
        {
            this.quality = quality;
            this.duplex = duplex;
            this.mediaSize = mediaSize;
            this.color = color;
        }
         
        private  void initPCName()
        {
            try
            {
                // The plain host name is set first so it remains if the address lookup or reverse
                // lookup throws; on success it is replaced by the name resolved from the first
                // local address.
                PC_NAME_found = Dns.GetHostName();
                IPAddress[] localIPs = Dns.GetHostAddresses(Dns.GetHostName());
                 
                IPHostEntry hostEntry = Dns.GetHostEntry(localIPs[0]);
                PC_NAME_found = hostEntry.HostName;
            }
            catch (Exception ex)
            {
                Utilities.LogException("CRM:initPCName",ex,"");
            }
        }
        /// <summary>
        /// Each empty argument is replaced by the current regional value from Utilities; an
        /// exception is logged, and any field already set keeps its value.
        /// </summary>
        public void initRegionalSettings(String language="",String country = "")
        {
             
            try
            {
                this.language = language;
                if (language == "")
                {
                    this.language = Utilities.GetRegionalLanguage();
                }
            
                this.country = country;
                if (country == "")
                {
                    this.country = Utilities.GetRegionalCountry();
                }
            }
            catch(Exception ex)
            {
                  Utilities.LogException("CRM:initRegionalSettings",ex,"");
            }
        }

        private void FillPrinterSerialNumber()
        {
            try
            {
                // Fills the manufacturer, model and serial number fields through ref arguments.
                printingInfo.GetPrinterSerialAndModel(Printername ,ref Manufacturer_found,ref Product_found,ref SerialNumber_found);
            }
            catch (Exception ex)
            {
                Utilities.LogException("CRM:initRegionalSettings", ex, "");
            }
        }

        public void WriteCRMData()
        {
            CRMItemDAC CRMItemDACObj  = new CRMItemDAC();
            // The timestamp is the short date, a colon and the short time, both in the current
            // culture's format.
            TimeLogged = DateTime.Now.ToShortDateString() + ":" + DateTime.Now.ToShortTimeString();
            CRMItemDACObj.save(this);
        }


    }
}
