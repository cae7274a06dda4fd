using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using IBAppClasses;
using TormeTix.RalnoLin.Devices;

namespace TormeTix.RalnoLin.Devices
{
    /// <summary>
    /// These methods don't require Demand permissions to execute
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class SafeNativeMethods
    {
        /// <summary>
        /// This method is used to initialize the DLL, has to be the first call
        /// </summary>
        /// <param name="info">DeviceInfo - serial number and pc name by value</param>
        /// <returns>native object pointer - opaque pointer</returns>
        [DllImport("hpdmr112.dll", BestFitMapping = false, CharSet = CharSet.Unicode, EntryPoint = "CreateDeviceManagerFactoryClass", ThrowOnUnmappableChar = true)]
        internal static extern IntPtr CreateDeviceManagerFactoryClass(DeviceInfo info);


        /// <summary>
        /// Frees the native object memory when a device manager object is no longer required
        /// </summary>
        /// <param name="pDeviceManagerClassObject">device manager native object pointer</param>
        [DllImport("hpdmr112.dll", EntryPoint = "DisposeDeviceManagerFactoryClass")]
        internal static extern void DisposeDeviceManagerFactoryClass(IntPtr pDeviceManagerClassObject);


        /// <summary>
        /// To set the default communication protocol,as the printer cam support multiple protocols at a time
        /// mach to the valid protocol received form the setconnections method for the specific device
        /// </summary>
        /// <param name="pDeviceManagerFactoryObject">device manager native object pointer</param>
        /// <param name="eProtocolType">device protocol type</param>
        /// <returns>IOResults</returns>
        [DllImport("hpdmr112.dll", EntryPoint = "CallSetDeviceManagerProtocol")]
        internal static extern LoyaltyError CallSetDeviceManagerProtocol(IntPtr pDeviceManagerFactoryObject, EProtocolType eProtocolType);

        /// <summary>
        /// Provides printer model, serial number, firmware version, platform, pc name
        /// </summary>
        /// <param name="pDeviceManagerFactoryObject">device manager native object pointer</param>
        /// <param name="ptr">IntPtr to Buffer for JSON string, will be cast to native JSON Char* on NIX - Do not dereference</param>
        /// <param name="cuiNeeded">Size of the buffer needed for JSON parsing</param>
        /// <returns>LOYALTYRESULT</returns>
        [DllImport("hpdmr112.dll",BestFitMapping = false, CharSet = CharSet.Ansi, EntryPoint = "CallGetPrinterInfo", ThrowOnUnmappableChar = true)]
        internal static extern LoyaltyError CallGetPrinterInfo(IntPtr pDeviceManagerFactoryObject, IntPtr ptr, ref uint cuiNeeded);


        /// <summary>
        /// get connection status
        /// </summary>
        /// <param name="pDeviceManagerFactoryObject">device manager native object pointer</param>
        /// <returns>IOResults</returns>
        [DllImport("hpdmr112.dll", EntryPoint = "IsDeviceConnected")]
        internal static extern LoyaltyError IsDeviceConnected(IntPtr pDeviceManagerFactoryObject);

        /// <summary>
        /// Get limited supply info for a particular color
        /// </summary>
        /// <param name="pDeviceManagerFactoryObject">device manager native object pointer</param>
        /// <param name="eColor">Supplies Color type</param>
        /// <param name="ptr">IntPtr to Buffer for JSON string, will be cast to native JSON Char* on NIX - Do not dereference</param>
        /// <param name="cuiNeeded">Size of the buffer needed for JSON data</param>
        /// <returns>IOResults</returns>
        [DllImport("hpdmr112.dll", EntryPoint = "CallGetSupplyInfo")]
        internal static extern LoyaltyError CallGetSupplyInfo(IntPtr pDeviceManagerFactoryObject, ESupplyColor eColor, IntPtr ptr, ref uint cuiNeeded);

        /// <summary>
        /// Get all supplies info - gets minimum info about the supplies from the printer
        /// SupplyColor - Black, Cyan, Magenta, Yellow, CypherKey, Liquid, Unknown 
        /// Life - Values 0 - 100
        /// Condition - Installed, Missing, VeryLow, Low, Full
        ///  
        /// </summary>
        /// <param name="pDeviceManagerFactoryObject">device manager native object pointer</param>
        /// <param name="ptr">IntPtr to Buffer for JSON string, will be cast to native JSON Char* on NIX - Do not dereference</param>
        /// <param name="cuiNeeded">Size of the buffer needed for JSON data</param>
        /// <returns>IOResults</returns>
        [DllImport("hpdmr112.dll", EntryPoint = "CallGetSuppliesInfo")]
        internal static extern LoyaltyError CallGetSuppliesInfo(IntPtr pDeviceManagerFactoryObject, IntPtr ptr, ref uint cuiNeeded, ref uint cReturned);


        /// <summary>
        /// Gets Firmware Version
        /// </summary>
        /// <param name="pDeviceManagerClassObject">device manager native object pointer</param>
        /// <param name="fwVersion">String Builder which will hold the Firmware Version</param>
        /// <returns>LoyaltyError</returns>
        [DllImport("hpdmr112.dll", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        internal static extern LoyaltyError GetFirmwareVersion(IntPtr pDeviceManagerClassObject, StringBuilder fwVersion);

        /// <summary>
        /// Gets Mac Address
        /// </summary>
        /// <param name="pDeviceManagerClassObject">device manager native object pointer</param>
        /// <param name="macAddress">String Builder which will hold the Mac Address</param>
        /// <returns>LoyaltyError</returns>
        [DllImport("hpdmr112.dll", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        internal static extern LoyaltyError GetMacAddress(IntPtr pDeviceManagerClassObject, StringBuilder macAddress);

        /// <summary>
        /// This method is used to initialize the DLL, This method should be the first call
        /// before start calling any method in the dll
        /// </summary> 
        /// <param name="strPrinterName">Printer name</param>
        /// <returns>native object pointer - opaque pointer</returns>
        [DllImport("hpcsu112.dll", BestFitMapping = false, CharSet = CharSet.Unicode, EntryPoint = "CreateCommSWUpdaterFactoryClass", ThrowOnUnmappableChar = true)]
        internal static extern IntPtr CreateCommSWUpdaterFactoryClass(string strPrinterName);


        /// <summary>
        /// Frees the native object memory when a device manager object is no longer required
        /// </summary>
        /// <param name="pCommSWUpdaterClassObject">device manager native object pointer</param>

        [DllImport("hpcsu112.dll", EntryPoint = "DisposeCommSWUpdaterFactoryClass")]
        internal static extern void DisposeCommSWUpdaterFactoryClass(IntPtr pCommSWUpdaterClassObject);
       
        /// <summary>
        /// To set the default communication protocol,as the printer cam support multiple protocols at a time
        /// mach to the valid protocol received form the setconnections method for the specific device
        /// </summary>
        /// <param name="pCommSWUpdaterFactorysObject">updater native object pointer</param>
        /// <param name="eProtocolType">device protocol type</param>        

        [DllImport("hpcsu112.dll", EntryPoint = "SetCommSWUpdateProtocol")]
        internal static extern void SetCommSWUpdateProtocol(IntPtr pCommSWUpdaterFactorysObject, EProtocolType eProtocolType);

        /// <summary>
        /// Marks the Completeion of the update - Needed for updater factories that support swu_format_1
        /// </summary>
        /// <param name="pCommSWUpdaterClassObject"></param>
        /// <returns>IOResults</returns>

        [DllImport("hpcsu112.dll", EntryPoint = "CompleteCommunicationSWUpdate")]
        internal static extern LoyaltyError CompleteCommunicationSWUpdate(IntPtr pCommSWUpdaterFactorysObject);

        /// <summary>
        /// Posts the update - Needed for updater factories that support legacy_format type
        /// </summary>
        /// <param name="pFWUpdaterClassObject">device manager native object pointer</param>
        /// <returns>IOResults</returns>
        [DllImport("hpcsu112.dll", EntryPoint = "CommunicationSWUpdatePost")]
        internal static extern LoyaltyError CommunicationSWUpdatePost(IntPtr pCommSWUpdaterFactorysObject);

         ////Communication SWU ends

        //FWU starts
        [DllImport("hpfwu112.dll", BestFitMapping = false, CharSet = CharSet.Unicode, EntryPoint = "CreateFWUpdaterFactoryClass", ThrowOnUnmappableChar = true)]
        internal static extern IntPtr CreateFWUpdaterFactoryClass(string printerName, EfwType eFWType, string fwFilePath);


        /// <summary>
        /// Frees the native object memory when a device manager object is no longer required
        /// </summary>
        /// <param name="pFWUpdaterClassObject">device manager native object pointer</param>

        [DllImport("hpfwu112.dll", EntryPoint = "DisposeFWUpdaterFactoryClass")]
        internal static extern void DisposeFWUpdaterFactoryClass(IntPtr pFWUpdaterClassObject);

        /// <summary>
        /// Marks the Completeion of the update - Needed for updater factories that support swu_format_1
        /// </summary>
        /// <param name="pFWUpdaterClassObject">device manager native object pointer</param>
        /// <returns>IOResults</returns>

        [DllImport("hpfwu112.dll", EntryPoint = "CompleteFWUpdate")]
        internal static extern LoyaltyError CompleteFWUpdate(IntPtr pFWUpdaterClassObject);

        /// <summary>
        /// Posts the update - Needed for updater factories that support legacy_format type
        /// </summary>
        /// <param name="pFWUpdaterClassObject">device manager native object pointer</param>
        /// <returns>IOResults</returns>
        [DllImport("hpfwu112.dll", EntryPoint = "FWUpdatePost")]
        internal static extern LoyaltyError FWUpdatePost(IntPtr pFWUpdaterClassObject);
        ////FWU ends

        //SoftWare Update  starts
        [DllImport("hpswu112.dll")]
        internal static extern IntPtr CreateSWUpdaterFactoryClass();

        [DllImport("hpswu112.dll", EntryPoint = "DisposeSWUpdaterFactoryClass")]
        internal static extern void DisposeSWUpdaterFactoryClass(IntPtr pSWUpdaterClassObject);
        ////SWU ends

        // ddy apis can be invoked before creating deviceManagerfactoryclass
        /// <summary>
        /// Returns the list of devices like printers or scanners.
        /// </summary>
        /// <param name="ptr">ptr Buffer for JSON string, will be cast to native JSON Char* on NIX - Do not dereference</param>
        /// <param name="cuiNeeded">size of the buffer to be allocated for data</param>
        /// <param name="cReturned">out param to return list count (ie, number of devices returned</param>
        /// <returns>Result of IO Operation</returns>
        [DllImport("hpddy112.dll", EntryPoint = "GetDeviceList")]
        internal static extern LoyaltyError GetDeviceList(IntPtr ptr, ref uint cuiNeeded, ref uint cReturned);

        [DllImport("hpddy112.dll", EntryPoint = "GetNumberOfDevices")]
        internal static extern LoyaltyError GetNumberOfDevices(ref uint numDevices);
    }

}
