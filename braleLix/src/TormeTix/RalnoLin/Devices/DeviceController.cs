/*
 * Wraps native device-manager, communication-software updater, software updater and firmware
 * updater objects to read printer details, firmware version, MAC address, supply data and
 * attached-device lists, and to run communication-software and firmware updates. The per-printer
 * queries each create a native device-manager object from the stored printer name, IP address and
 * protocol, make their native calls, copy any result out of an unmanaged buffer into a managed
 * object, and release the native object before returning. Buffer sizes come either from
 * Marshal.SizeOf on the result type or from a first native call with a null buffer that reports
 * the length it needs. Each native handle is kept in a field where IntPtr.Zero means none is held,
 * so Dispose and the finalizer can release whatever a failed call left behind. In most methods
 * exceptions are passed to the named exception policy and rethrown, and any that are not
 * DeviceControllerException are wrapped in one.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Permissions;
using System.Globalization;
using System.Windows.Forms;
using IBAppClasses;

namespace TormeTix.RalnoLin.Devices
{
    /// <summary> 
    /// Supported device types for which device/supplies info is obtained
    /// </summary> 
    public class DeviceController : IDisposable
    {

        /// <summary>
        /// Capacity of the StringBuilder buffers that the native side writes the firmware version
        /// and MAC address strings into.
        /// </summary>
        private const int devControllerLen = 260;

        //variable handles
        private IntPtr m_pNativeDeviceManagerObj = IntPtr.Zero;
        /// <summary>
        /// Like the device-manager handle above, each of these handles is IntPtr.Zero when no
        /// native object is held. The public methods create a handle, use it and release it in the
        /// same call, so a non-zero value left here after a call means that call threw part-way and
        /// Dispose must release it.
        /// </summary>
        private IntPtr m_pNativeCommSWUpdaterObj = IntPtr.Zero;
        private IntPtr m_pNativeSWUpdaterObj = IntPtr.Zero;
        private IntPtr m_pNativeFWUpdaterObj = IntPtr.Zero;
        /// <summary>
        /// All four Write*Logs helpers below send their text through this logger, which is created
        /// with the source name "DeviceController".
        /// </summary>
        private IBALogger ibaLogger = new IBALogger("DeviceController");

        /// <summary>
        /// Stays null unless the three-argument constructor or the IPAddress setter supplies it. It
        /// is read only when a device-manager object is built, so a new value takes effect on the
        /// next query.
        /// </summary>
        private string ipAddress = null;
        public string IPAddress
        {
            get
            {
                return ipAddress;
            }
            set
            {
                ipAddress = value;
            }
        }


        /// <summary>
        /// Passed to the native side when the device-manager and communication-software updater
        /// objects are created. UpdateDeviceFW takes its own printer name and does not read this
        /// field.
        /// </summary>
        private string m_strPrinterName;
        /// <summary>Name of the Printer</summary>
        public string PrinterName
        {
            get
            {
                return m_strPrinterName;
            }
            set
            {
                m_strPrinterName = value;
            }
        }

        /// <summary>
        /// Sent to each device-manager and communication-software updater object right after it is
        /// created, so a change applies from the next query onward.
        /// </summary>
        private EProtocolType m_eProtocolType;
        /// <summary>Protocol Type of the Device</summary>  
        public EProtocolType ProtocolType
        {
            get
            {
                return m_eProtocolType;
            }
            set
            {
                m_eProtocolType = value;
            }
        }
        /// <summary>
        /// Constructor of DeviceController
        /// </summary>
        /// <param name="protocolType">Protocol Type</param>
        /// <param name="printerName">Printer Name</param>
        public DeviceController(string printerName, EProtocolType protocolType)
        {
            // No native objects are created here. Each query builds the ones it needs from the
            // fields set below at the time it runs.
            WriteStatusLogs("Entering the Constructor of DeviceController");
            WriteDetailLogs("PrinterName = " + printerName + " Protocol Type  = " + protocolType.ToString());
            // The protocol and name stored here are what later native calls receive unless the
            // properties are changed afterward.
            m_eProtocolType = protocolType;
            m_strPrinterName = printerName;
            WriteStatusLogs("Exiting the Constructor of DeviceController");
        }

        /// <summary>
        /// Constructor of DeviceController
        /// </summary>
        /// <param name="protocolType">Protocol Type</param>
        /// <param name="printerName">Printer Name</param>
        public DeviceController(string printerName, EProtocolType protocolType, string ipAddr)
        {
            WriteStatusLogs("Entering the Constructor of DeviceController");
            WriteDetailLogs("PrinterName = " + printerName + " Protocol Type  = " + protocolType.ToString());
            m_eProtocolType = protocolType;
            m_strPrinterName = printerName;
            // Of the three constructors, only this one sets the IP address; the others leave it
            // null.
            ipAddress = ipAddr;
            WriteStatusLogs("Exiting the Constructor of DeviceController");
        }

        /// <summary>
        /// Constructor of DeviceController
        /// </summary>
        public DeviceController()
        {
            // Defaults to the unknown protocol and an empty printer name. The native calls receive
            // exactly these values unless PrinterName and ProtocolType are set before a query.
            try
            {
                WriteStatusLogs("Entering the Constructor of DeviceController");
                m_eProtocolType = EProtocolType.HPUnknownProtocol;
                m_strPrinterName = String.Empty;
            }
            catch (DeviceControllerException ex)
            {
                // In this and the other catch pairs of the class, a DeviceControllerException goes
                // through the policy and is rethrown unchanged. Any other exception is wrapped, so
                // callers of most methods only have to catch DeviceControllerException.
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw new DeviceControllerException("DeviceController Exception thrown", ex);
            }
        }

        /// <summary>
        /// Dispose the acquired resources from agent
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) does the release work and logs its own entry and exit, so one call
            // writes both pairs of status lines. SuppressFinalize then stops the finalizer from
            // running Dispose(false) a second time.
            try
            {
                WriteStatusLogs("Entering DeviceController :: Dispose() ");
                Dispose(true);
                GC.SuppressFinalize(this);
                WriteStatusLogs("Exiting DeviceController :: Dispose() ");
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
        }
        /// <summary>
        /// Write error level logs
        /// </summary>
        /// <param name="message">Message that shoud print as logs</param>
        private void WriteErrorLogs(string message)
        {
            // The bare rethrow passes a logging failure on unchanged. It therefore surfaces in the
            // calling method, inside that method's own catch handling when it has one.
            try
            {
                ibaLogger.WriteErrorLogs(message);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Write warning level logs
        /// </summary>
        /// <param name="message">Message that shoud print as logs</param>
        private void WriteWarningLogs(string message)
        {
            try
            {
                ibaLogger.WriteWarningLogs(message);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Write detail level logs
        /// </summary>
        /// <param name="message">Message that shoud print as logs</param>
        private void WriteDetailLogs(string message)
        {
            try
            {
                ibaLogger.WriteDetailLogs(message);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Write status level logs
        /// </summary>
        /// <param name="message">Message that shoud print as logs</param>
        private void WriteStatusLogs(string message)
        {
            try
            {
                ibaLogger.WriteStatusLogs(message);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Releases the unmanaged resources used by DeviceController and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Releases the four native handles in this order: communication-software updater,
            // device manager, firmware updater and software updater. Each handle is zeroed after
            // it is released, so a repeated call skips it. The disposing flag is not consulted, so
            // the same steps run from Dispose() and from the finalizer.
            try
            {
                WriteStatusLogs("Entering DeviceController :: Dispose() ");
                // The zero check skips handles that were never created or were already released by
                // the method that used them.
                if (m_pNativeCommSWUpdaterObj != IntPtr.Zero)
                {
                    SafeNativeMethods.DisposeCommSWUpdaterFactoryClass(m_pNativeCommSWUpdaterObj);
                    m_pNativeCommSWUpdaterObj = IntPtr.Zero;
                }

                if (m_pNativeDeviceManagerObj != IntPtr.Zero)
                {
                    SafeNativeMethods.DisposeDeviceManagerFactoryClass(m_pNativeDeviceManagerObj);
                    m_pNativeDeviceManagerObj = IntPtr.Zero;
                }

                if (m_pNativeFWUpdaterObj != IntPtr.Zero)
                {
                    SafeNativeMethods.DisposeFWUpdaterFactoryClass(m_pNativeFWUpdaterObj);
                    m_pNativeFWUpdaterObj = IntPtr.Zero;
                }
                if (m_pNativeSWUpdaterObj != IntPtr.Zero)
                {
                    SafeNativeMethods.DisposeSWUpdaterFactoryClass(m_pNativeSWUpdaterObj);
                    m_pNativeSWUpdaterObj = IntPtr.Zero;
                }
                WriteStatusLogs("Exiting  DeviceController :: Dispose() ");
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
        }

        /// <summary>
        /// This method gets the instance of ComChannelMgrFactory native object
        /// </summary>
        /// <returns>LoyaltyError</returns>        
        private LoyaltyError GetCommunicatioLayerDeviceManagerObject()
        {
            // Starts as ErrorFail. If native creation returns IntPtr.Zero, the protocol is never
            // set and ErrorFail is returned with the field still zero.
            LoyaltyError eStatus = LoyaltyError.ErrorFail;
            try
            {
                WriteStatusLogs("Entering DeviceController  ::  GetCommunicatioLayerDeviceManagerObject() ");
                // DeviceInfo carries the current printer name and IP address, which may be null,
                // to the native factory.
                DeviceInfo deviceInfo = new DeviceInfo();
                deviceInfo.PrinterName = m_strPrinterName;
                deviceInfo.PrinterIPAddress = ipAddress;

                // The new handle is stored in the shared field, where the calling query reads it.
                // That caller is responsible for releasing it.
                m_pNativeDeviceManagerObj = SafeNativeMethods.CreateDeviceManagerFactoryClass(deviceInfo);

                if (m_pNativeDeviceManagerObj != IntPtr.Zero)
                {
                    WriteStatusLogs("Succesfully created DeviceManagerFactoryObject");
                    // The method returns the result of setting the protocol. If creation succeeds
                    // but this call fails, the handle is still stored. Callers must test the
                    // field, not only this status, to know whether there is something to release.
                    eStatus = SafeNativeMethods.CallSetDeviceManagerProtocol(m_pNativeDeviceManagerObj, m_eProtocolType);
                }
                WriteStatusLogs("Exiting DeviceController :: GetCommunicatioLayerDeviceManagerObject()");
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw new DeviceControllerException("DeviceController Exception thrown", ex);
            }
            return eStatus;
        }

        /// <summary>
        /// This method gets the instance of SWUpdaterFactory native object
        /// </summary>
        /// <returns>Nothing</returns>
        private void GetCommunicatioLayerSWUpdaterObject()
        {
            try
            {
                WriteStatusLogs("Entering DeviceController :: GetCommunicatioLayerSWUpdaterObject() ");
                // The handle is stored without a zero check. It is released only by Dispose(bool).
                m_pNativeSWUpdaterObj = SafeNativeMethods.CreateSWUpdaterFactoryClass();
                WriteStatusLogs("Exiting DeviceController :: GetCommunicatioLayerSWUpdaterObject() ");
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw new DeviceControllerException("DeviceController Exception thrown", ex);
            }
        }

        /// <summary>This method gets the instance of CommSWUpdaterFactory native object</summary>
        private void GetCommunicatioLayerCommunicationSWUpdaterObject()
        {
            try
            {
                WriteStatusLogs("Entering DeviceController :: GetCommunicatioLayerCommunicationSWUpdaterObject() ");
                // The factory gets the current printer name. The protocol is set only when
                // creation returned a non-zero handle.
                m_pNativeCommSWUpdaterObj = SafeNativeMethods.CreateCommSWUpdaterFactoryClass(m_strPrinterName);
                if (m_pNativeCommSWUpdaterObj != IntPtr.Zero)
                {
                    WriteStatusLogs("succesfully created the CommSwUpdaterFactory object");
                    SafeNativeMethods.SetCommSWUpdateProtocol(m_pNativeCommSWUpdaterObj, m_eProtocolType);
                }
                WriteStatusLogs("Exiting DeviceController :: GetCommunicatioLayerCommunicationSWUpdaterObject() ");
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw new DeviceControllerException("DeviceController Exception thrown", ex);
            }
        }

        /// <summary>This method gets the instance of FWUpdaterFactory native object for full and partial FW updates</summary>
        private void GetCommunicatioLayerFWObject(string printerName, EfwType fwType, string fwPath)
        {
            try
            {
                WriteStatusLogs("Entering DeviceController :: GetCommunicatioLayerFWObject() for " + printerName);
                // An existing handle is reused as it is, and the new printerName, fwType and
                // fwPath are not passed to it. UpdateDeviceFW releases the handle when it returns
                // normally, so reuse happens only after an earlier call threw between creation and
                // release.
                if (m_pNativeFWUpdaterObj == IntPtr.Zero)
                {
                    m_pNativeFWUpdaterObj = SafeNativeMethods.CreateFWUpdaterFactoryClass(printerName, fwType, fwPath);
                }
                WriteStatusLogs("Exiting DeviceController :: GetCommunicatioLayerFWObject() ");
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw new DeviceControllerException("DeviceController Exception thrown", ex);
            }
        }

        // use C# destructor syntax for finalization code.
        /// <summary>
        /// Finalizes an instance of the DeviceController class.
        /// </summary>
        ~DeviceController()
        {
            // Runs only for instances that were not disposed, because Dispose() suppresses
            // finalization. A DeviceControllerException from Dispose(false) is handled here and
            // not rethrown. Any other exception is handled and then rethrown.
            try
            {
                Dispose(false);
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
        }
        /// <summary>
        /// This method gets the printer information
        /// </summary>
        /// <returns>PrinterInfo struct</returns>       
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public PrinterInfo GetPrinterInfo()
        {
            // Returns a default PrinterInfo unless every step succeeds: the device manager is
            // created, the buffer is allocated, and the native call returns zero status with a
            // non-zero length.
            PrinterInfo _PrinterInfo = new PrinterInfo();
            LoyaltyError eStatus = LoyaltyError.ErrorFail;
            IntPtr unmgPtr = IntPtr.Zero;
            try
            {
                WriteStatusLogs("Entering DeviceController :: GetPrinterInfo()");
                //set args
                uint nLenPrinInfo = 0;
                // Any status except ErrorFail lets the query go ahead. For example, a protocol
                // call that returns ErrorPrinter still reaches CallGetPrinterInfo, as long as a
                // handle was created.
                LoyaltyError status = GetCommunicatioLayerDeviceManagerObject();
                if (LoyaltyError.ErrorFail != status)
                {
                    // The buffer is sized to the unmanaged layout of PrinterInfo, with no size
                    // query first. The length is passed by reference, so the native call can
                    // report the length it actually used.
                    nLenPrinInfo = (uint)Marshal.SizeOf(_PrinterInfo);
                    unmgPtr = Marshal.AllocHGlobal((int)nLenPrinInfo);
                    if (unmgPtr != IntPtr.Zero)
                    {
                        //get actual struct
                        eStatus = SafeNativeMethods.CallGetPrinterInfo(m_pNativeDeviceManagerObj, unmgPtr, ref nLenPrinInfo);
                        // The enum is compared with literal zero, which the code treats as
                        // success. A zero reported length is also treated as failure even when the
                        // status is zero.
                        if (eStatus == 0 && nLenPrinInfo > 0)
                        {
                            // The struct is copied out first, and then the buffer is freed and the
                            // pointer zeroed. Without the zeroing, the finally block would free
                            // the same buffer a second time.
                            _PrinterInfo = (PrinterInfo)Marshal.PtrToStructure(unmgPtr, typeof(PrinterInfo));
                            Marshal.FreeHGlobal(unmgPtr);
                            unmgPtr = IntPtr.Zero;
                           
                            WriteDetailLogs("***********************************************************");
                            WriteDetailLogs("[START] PRINTER INFORMATION ");
                            WriteDetailLogs("PRINTER MODEL NAME  = " + _PrinterInfo.PrinterModelName);
                            WriteDetailLogs("PRINTER SERIAL NUMBER = " + _PrinterInfo.PrinterSerialNumber);
                            WriteDetailLogs("FIRMWARE VERSION  = " + _PrinterInfo.FirmwareVersion);
                            WriteDetailLogs("FIRMWARE TYPE = " + _PrinterInfo.FirmwareType);
                            WriteDetailLogs("[END] PRINTER INFORMATION ");
                            WriteDetailLogs("***********************************************************");

                            WriteDetailLogs("Succesfully retrieved PrinterInfo");
                        }
                    }
                }
                // The device-manager handle is released on every path that reaches this line,
                // whether or not the query succeeded. If an exception comes first, the handle
                // stays in the field until Dispose.
                if (m_pNativeDeviceManagerObj != IntPtr.Zero)
                {
                    SafeNativeMethods.DisposeDeviceManagerFactoryClass(m_pNativeDeviceManagerObj);
                    m_pNativeDeviceManagerObj = IntPtr.Zero;
                }
                WriteStatusLogs("Exiting DeviceController :: GetPrinterInfo()");
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                // The policy's Boolean result is not used to decide anything. It only becomes part
                // of the wrapping exception's message.
                bool bRethrow = ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw new DeviceControllerException("DeviceController Exception thrown with value: " + bRethrow, ex);
            }
            finally
            {
                // Frees the buffer on paths where it was allocated but not copied, such as a
                // non-zero native status or an exception thrown after the allocation.
                if (unmgPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(unmgPtr);
                }
            }
            return _PrinterInfo;
        }
        /// <summary>
        /// This method gets the FW of the device
        /// </summary>
        /// <returns>string - FW Version Number</returns>
        public string GetFWVersionFromDevice()
        {
            // Returns an empty string unless the device manager is created, its protocol status is
            // zero, and GetFirmwareVersion also returns zero.
            string strFwVersion = String.Empty;
            LoyaltyError eStatus = LoyaltyError.ErrorFail;
            try
            {
                WriteStatusLogs("Entering DeviceController :: GetFWVersionFromDevice() ");
                eStatus = GetCommunicatioLayerDeviceManagerObject();

                // If creation returned IntPtr.Zero, nothing is queried or released, and the empty
                // string is returned.
                if (m_pNativeDeviceManagerObj != IntPtr.Zero)
                {
                    if (eStatus == 0)
                    {
                        // Through P/Invoke marshalling the StringBuilder acts as a writable
                        // character buffer of this capacity. Its contents become the result only
                        // on a zero return.
                        StringBuilder p_Fwversion = new StringBuilder(devControllerLen);
                        if (SafeNativeMethods.GetFirmwareVersion(m_pNativeDeviceManagerObj, p_Fwversion) == 0)
                        {
                            WriteStatusLogs("FWVersion retrieved successfully");
                            strFwVersion = p_Fwversion.ToString();
                            WriteDetailLogs("Retrieved Firmware Version :" + strFwVersion);
                        }
                    }
                    else
                    {
                        // Of the non-zero protocol statuses, only ErrorPrinter throws.
                        // ErrorSoftware only logs a warning, and any other value falls through to
                        // the release below with the empty string.
                        if (eStatus == LoyaltyError.ErrorPrinter)
                        {
                            WriteWarningLogs("Printer Error has occured.");
                            throw new PrinterErrorException("Printer Error Exception thrown");
                        }
                        else if (eStatus == LoyaltyError.ErrorSoftware)
                        {
                            WriteWarningLogs("Load library of fxcompchannel is failed.Need to update the communication software");
                           strFwVersion=String.Empty;
                        }
                    }

                    SafeNativeMethods.DisposeDeviceManagerFactoryClass(m_pNativeDeviceManagerObj);
                    m_pNativeDeviceManagerObj = IntPtr.Zero;
                }
                WriteStatusLogs("Exiting DeviceController :: GetFWVersionFromDevice() ");
            }
            catch (PrinterErrorException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                // The handle is still set at this point, because the throw skipped the normal
                // release path.
                SafeNativeMethods.DisposeDeviceManagerFactoryClass(m_pNativeDeviceManagerObj);
                m_pNativeDeviceManagerObj = IntPtr.Zero;
                throw;
            }
            catch (FWIODeviceControllerException ex)
            {
                // These specific catch clauses are checked before the DeviceControllerException
                // and Exception clauses, so their types get the handling here. A
                // FWIODeviceControllerException is replaced by a new instance built from its
                // message alone, without going through the exception policy.
                throw new FWIODeviceControllerException(ex.Message);
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                bool bRethrow = ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw new DeviceControllerException("DeviceController Exception thrown with value: " + bRethrow, ex);
            }
            return strFwVersion;
        }
        /// <summary>
        /// This method gets Mac Address From the Printer
        /// </summary>
        /// <returns>String</returns>
        public string GetMacAddressFromDevice()
        {
            // Works like GetFWVersionFromDevice but has no per-status branches. Any non-zero
            // status from either native call just leaves the result empty.
            string strMacAddress = String.Empty;
            LoyaltyError eStatus = LoyaltyError.ErrorFail;
            try
            {
                WriteStatusLogs("Entering DeviceController :: GetMacAddressFromDevice() ");
                eStatus = GetCommunicatioLayerDeviceManagerObject();

                if (m_pNativeDeviceManagerObj != IntPtr.Zero)
                {
                    if (eStatus == 0)
                    {
                        StringBuilder p_MacAddress = new StringBuilder(devControllerLen);
                        // A zero return is the only case in which the buffer text is used. The
                        // handle is released below either way.
                        if (SafeNativeMethods.GetMacAddress(m_pNativeDeviceManagerObj, p_MacAddress) == 0)
                        {
                            WriteStatusLogs("macAddr retrieved successfully");
                            strMacAddress = p_MacAddress.ToString();
                            WriteDetailLogs("Retrieved MAC Address :" + strMacAddress);
                        }
                    }
                    SafeNativeMethods.DisposeDeviceManagerFactoryClass(m_pNativeDeviceManagerObj);
                    m_pNativeDeviceManagerObj = IntPtr.Zero;
                }
                WriteStatusLogs("Exiting DeviceController :: GetMacAddressFromDevice() ");
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw new DeviceControllerException("DeviceController Exception thrown", ex);
            }
            return strMacAddress;
        }
        /// <summary>
        /// This method gets the supply info of the Printer
        /// </summary>
        /// <param name="color">Supply Color</param>
        /// <returns>Supply Info struct</returns>      
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public SupplyInfo GetSupplyInfo(ESupplyColor color)
        {
            // Returns a default SupplyInfo on any failure. The status from creating the device
            // manager is not kept, so only a non-zero handle is needed to go ahead.
            SupplyInfo _SupplyInfo = new SupplyInfo();
            LoyaltyError eStatus = LoyaltyError.ErrorFail;
            IntPtr unmgPtr = IntPtr.Zero;
            try
            {
                WriteStatusLogs("Entering DeviceController :: GetSupplyInfo() ");

                uint len = 0;
                GetCommunicatioLayerDeviceManagerObject();

                if (m_pNativeDeviceManagerObj != IntPtr.Zero)
                {
                    // First call of a two-call pattern: a null buffer and a length of 0 ask the
                    // native side for the size it needs. The code goes on only when the status is
                    // InsufficientBuffer and the reported length is non-zero. For example, a
                    // reported length of 200 leads to a 200-byte allocation and a second call that
                    // fills it.
                    eStatus = SafeNativeMethods.CallGetSupplyInfo(m_pNativeDeviceManagerObj, color, IntPtr.Zero, ref len);
                    if (eStatus == LoyaltyError.InsufficientBuffer && len > 0)
                    {
                        unmgPtr = Marshal.AllocHGlobal((int)len);
                        if (unmgPtr != IntPtr.Zero)
                        {
                            // The second call gets the buffer together with the length from the
                            // first call. On a zero status, PtrToStructure reads one SupplyInfo
                            // from the start of the buffer.
                            eStatus = SafeNativeMethods.CallGetSupplyInfo(m_pNativeDeviceManagerObj, color, unmgPtr, ref len);
                            if (eStatus == 0)
                            {
                                _SupplyInfo = (SupplyInfo)Marshal.PtrToStructure(unmgPtr, typeof(SupplyInfo));
                                // The buffer is freed and zeroed right after the copy, so the
                                // finally block does not free it again.
                                Marshal.FreeHGlobal(unmgPtr);
                                unmgPtr = IntPtr.Zero;

                                WriteDetailLogs("***********************************************************");
                                // Detail logs for the chosen color. The labels are followed
                                // directly by the field values with no separator.
                                WriteDetailLogs("[START] SUPPLY INFORMATION FOR " + color.ToString() + "CARTRIDGE");
                                WriteDetailLogs(" CARTRIDGE STATUS" + _SupplyInfo.CartridgeStatus);
                                WriteDetailLogs(" CL" + _SupplyInfo.CL);
                                WriteDetailLogs(" CMD" + _SupplyInfo.Cmd);
                                WriteDetailLogs(" CMI" + _SupplyInfo.CMI);
                                WriteDetailLogs(" CSN" + _SupplyInfo.CSN);
                                WriteDetailLogs(" SKU" + _SupplyInfo.Sku);
                                WriteDetailLogs(" SUPPLY DESCRIPTION" + _SupplyInfo.SupplyDescription);
                                WriteDetailLogs(" SUPPLY TYPE" + _SupplyInfo.SupplyType);
                                WriteDetailLogs(" WSAD" + _SupplyInfo.WSAD);
                                WriteDetailLogs(" YIELD" + _SupplyInfo.Yield);
                                WriteDetailLogs(" YIELD UNIT" + _SupplyInfo.YieldUnit);
                                WriteDetailLogs("[END] SUPPLY INFORMATION FOR " + color.ToString() + "CARTRIDGE");
                                WriteDetailLogs("***********************************************************");

                                WriteDetailLogs(" Succesfully retrieved SupplyInfo for " + color.ToString());
                            }
                        }
                    }
                    // Released whether or not supply data was read. This runs only when a handle
                    // exists.
                    SafeNativeMethods.DisposeDeviceManagerFactoryClass(m_pNativeDeviceManagerObj);
                    m_pNativeDeviceManagerObj = IntPtr.Zero;
                }
                WriteStatusLogs("Exiting DeviceController :: GetSupplyInfo() ");
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw new DeviceControllerException("DeviceController Exception thrown", ex);
            }
            finally
            {
                if (unmgPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(unmgPtr);
                }
            }
            return _SupplyInfo;
        }
        /// <summary>This method gets the list of supported devices which are connected to the PC</summary>
        /// <returns>Device List</returns>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public ReadOnlyCollection<Device> GetSupportedDeviceList()
        {
            // Lists the attached devices through a static native call, without creating a
            // device-manager object. Returns an empty collection when the size query, the
            // allocation or the second call fails.
            IntPtr unmgPtr = IntPtr.Zero;
            LoyaltyError eStatus = LoyaltyError.ErrorFail;
            List<Device> devList = new List<Device>();
            ReadOnlyCollection<Device> _DeviceList = null;
            try
            {
                WriteStatusLogs("Entering DeviceController :: GetSupportedDeviceList() ");

                uint len = 0;
                uint devCount = 0;
                // Size query: with a null buffer, the native side reports the needed length and
                // device count by reference. The code goes on only when the status is
                // InsufficientBuffer and the length is non-zero.
                eStatus = SafeNativeMethods.GetDeviceList(IntPtr.Zero, ref len, ref devCount);
                if (eStatus == LoyaltyError.InsufficientBuffer && len > 0)
                {
                    unmgPtr = Marshal.AllocHGlobal((int)len);
                    if (unmgPtr != IntPtr.Zero)
                    {
                        eStatus = SafeNativeMethods.GetDeviceList(unmgPtr, ref len, ref devCount);
                        if (eStatus == 0)
                        {
                            Device _Device = null;
                            // Walks the buffer as devCount records of Device laid out back to
                            // back, with the address held as a 64-bit integer so the arithmetic
                            // works in 32-bit and 64-bit processes. For example, with devCount 3
                            // and a record size of 100, the reads start at offsets 0, 100 and 200.
                            Int64 lpDev = unmgPtr.ToInt64();
                            Type type = typeof(Device);
                            int sz = Marshal.SizeOf(type);

                            for (int i = 0; i < devCount; i++)
                            {
                                eStatus = LoyaltyError.ErrorSuccess;
                                _Device = (Device)Marshal.PtrToStructure(new IntPtr(lpDev), type);
                                lpDev += sz;
                                devList.Add(_Device);
                            }

                            // The buffer is freed as soon as all records have been copied into
                            // managed Device objects. The pointer is zeroed so the finally block
                            // skips it.
                            Marshal.FreeHGlobal(unmgPtr);
                            unmgPtr = IntPtr.Zero;

                            WriteDetailLogs("Successfully retrieved " + devList.Count.ToString(CultureInfo.InvariantCulture) + " Devices");
                        }
                    }
                }
                WriteStatusLogs("Exiting DeviceController :: GetSupportedDeviceList() ");
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw new DeviceControllerException("DeviceController Exception thrown", ex);
            }
            finally
            {
                // The collection is built in finally, around whatever devList holds at that point.
                // It is returned only when no exception is propagating, and it is empty unless the
                // second native call succeeded.
                _DeviceList = new ReadOnlyCollection<Device>(devList);
                if (unmgPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(unmgPtr);
                }
            }
            return _DeviceList;
        }
        /// <summary>
        /// This method gets the number of supported devices attached to the pc
        /// </summary>
        /// <returns>int</returns>
        public int GetNumberOfDevices()
        {
            // The native status is not examined. The method returns whatever count the native call
            // leaves in the variable, which stays 0 if nothing is written.
            try
            {
                uint count = 0;
                WriteStatusLogs("Entering DeviceController :: GetNumberOfDevices() ");
                SafeNativeMethods.GetNumberOfDevices(ref count);
                WriteDetailLogs("Number of devices count = " + count);
                WriteStatusLogs("Exiting DeviceController :: GetNumberOfDevices() ");
                // The cast from uint to int is unchecked by default, so a count above int.MaxValue
                // would come back negative.
                return (int)count;
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw new DeviceControllerException("DeviceController Exception thrown", ex);
            }
        }

        /// <summary>This method gets the list of Supply Statuses</summary>        
        /// <returns>Supplies Status List</returns>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public ReadOnlyCollection<SupplyInfo> GetSuppliesInfoList()
        {
            // Returns an empty collection unless the device manager is created, the buffer is
            // allocated, and CallGetSuppliesInfo returns zero status with a non-zero length.
            SupplyInfo _SupplyInfo = new SupplyInfo();
            LoyaltyError eStatus = LoyaltyError.ErrorFail;
            IntPtr unmgPtr = IntPtr.Zero;
            List<SupplyInfo> _SupplyInfoList = new List<SupplyInfo>();
            ReadOnlyCollection<SupplyInfo> _ReadOnlySupplyInfo = null;

            try
            {
                WriteStatusLogs("Entering DeviceController :: GetSuppliesInfoList() ");
                uint nCount = 0;
                uint len = 0;
                // Unlike GetSupplyInfo, there is no size query. The buffer is sized up front for
                // four records, so with a record size of 500 bytes, len would be 2000. Both len
                // and nCount go to the native call by reference, and the loop then reads the count
                // it reports.
                nCount = 4;
                len = (uint)Marshal.SizeOf(_SupplyInfo);
                len *= nCount;

                GetCommunicatioLayerDeviceManagerObject();
                if (m_pNativeDeviceManagerObj != IntPtr.Zero)
                {
                    unmgPtr = Marshal.AllocHGlobal((int)len);
                    if (unmgPtr != IntPtr.Zero)
                    {
                        eStatus = SafeNativeMethods.CallGetSuppliesInfo(m_pNativeDeviceManagerObj, unmgPtr, ref len, ref nCount);
                        if (eStatus == 0 && len > 0)
                        {
                            // SupplyInfo can be set to null here, so it is a reference type. Each
                            // PtrToStructure call therefore creates a new managed object that the
                            // list keeps.
                            SupplyInfo _supplyInfoPtr = null;
                            Int64 lpData = unmgPtr.ToInt64();
                            Type type = typeof(SupplyInfo);
                            int sz = Marshal.SizeOf(type);
                            for (int i = 0; i < nCount; i++)
                            {
                                eStatus = LoyaltyError.ErrorSuccess;

                                WriteDetailLogs("***********************************************************");
                                WriteDetailLogs("[START] SUPPLY INFORMATION FOR CARTRIDGE " + (i + 1).ToString());


                                // Each record is read at the current address, and then the address
                                // moves on by the unmanaged size of SupplyInfo. Records are
                                // assumed to be contiguous and as many as nCount.
                                _supplyInfoPtr = (SupplyInfo)Marshal.PtrToStructure(new IntPtr(lpData), type);
                                WriteDetailLogs("CARTRIDGE STATUS " + _supplyInfoPtr.CartridgeStatus);
                                WriteDetailLogs("CL = " + _supplyInfoPtr.CL);
                                WriteDetailLogs("CMD = " + _supplyInfoPtr.Cmd);
                                WriteDetailLogs("CMI = " + _supplyInfoPtr.CMI);
                                WriteDetailLogs("CSN = " + _supplyInfoPtr.CSN);
                                WriteDetailLogs("Sku = " + _supplyInfoPtr.Sku);
                                WriteDetailLogs("SUPPLY DESCRIPTION = " + _supplyInfoPtr.SupplyDescription);
                                WriteDetailLogs("SUPPLY TYPE = " + _supplyInfoPtr.SupplyType);
                                WriteDetailLogs("WSAD = " + _supplyInfoPtr.WSAD);
                                WriteDetailLogs("YIELD VALUE= " + _supplyInfoPtr.Yield);
                                WriteDetailLogs("YIELD UNIT = " + _supplyInfoPtr.YieldUnit);

                                WriteDetailLogs("[END] SUPPLY INFORMATION FOR CARTRIDGE " + (i + 1).ToString());
                                WriteDetailLogs("***********************************************************");

                                lpData += sz;
                                // Adds only non-null objects, so the returned list never holds
                                // null entries.
                                if (_supplyInfoPtr != null)
                                {
                                    _SupplyInfoList.Add(_supplyInfoPtr);
                                }
                            }
                            Marshal.FreeHGlobal(unmgPtr);
                            unmgPtr = IntPtr.Zero;
                            WriteDetailLogs("Successfully retrieved " + _SupplyInfoList.Count.ToString(CultureInfo.InvariantCulture) + " Cartridges");
                        }
                    }
                    // Released whenever a handle was created, whether or not any records were
                    // read.
                    SafeNativeMethods.DisposeDeviceManagerFactoryClass(m_pNativeDeviceManagerObj);
                    m_pNativeDeviceManagerObj = IntPtr.Zero;
                }
                WriteStatusLogs("Exiting DeviceController :: GetSuppliesInfoList() ");
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw new DeviceControllerException("DeviceController Exception thrown", ex);
            }
            finally
            {
                // Built in finally around the current list. The collection is returned only when
                // no exception is propagating.
                _ReadOnlySupplyInfo = new ReadOnlyCollection<SupplyInfo>(_SupplyInfoList);
                if (unmgPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(unmgPtr);
                }
            }
            return _ReadOnlySupplyInfo;
        }
        /// <summary>
        /// This method returns true if the device is connected to the PC
        /// </summary>
        /// <returns>bool</returns>
        public bool IsDeviceConnected()
        {
            // True only when the native connection check returns ErrorSuccess. If the
            // device-manager handle cannot be created, eStatus stays ErrorFail and the method
            // returns false.
            LoyaltyError eStatus = LoyaltyError.ErrorFail;
            bool bStatus = false;
            try
            {
                WriteStatusLogs("Entering DeviceController :: IsDeviceConnected() ");
                GetCommunicatioLayerDeviceManagerObject();
                if (m_pNativeDeviceManagerObj != IntPtr.Zero)
                {
                    eStatus = SafeNativeMethods.IsDeviceConnected(m_pNativeDeviceManagerObj);
                    // The handle is released right after the single check. A later call builds a
                    // fresh one.
                    SafeNativeMethods.DisposeDeviceManagerFactoryClass(m_pNativeDeviceManagerObj);
                    m_pNativeDeviceManagerObj = IntPtr.Zero;
                }
                WriteStatusLogs("Exiting DeviceController :: IsDeviceConnected() ");
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw new DeviceControllerException("DeviceController Exception thrown", ex);
            }
            // Evaluated only after the try block completes without throwing, so an exception never
            // produces a true or false result.
            if (eStatus == LoyaltyError.ErrorSuccess)
            {
                bStatus = true;
            }
            return bStatus;
        }

        /// <summary>This method updates the communication software</summary>
        /// <returns>LoyaltyError</returns>
        public LoyaltyError UpdateDeviceCommunicationSW()
        {
            // Returns ErrorFail when the updater object cannot be created. Otherwise it returns
            // the status of CompleteCommunicationSWUpdate, whatever that status is.
            LoyaltyError eStatus = LoyaltyError.ErrorFail;
            try
            {
                WriteStatusLogs("Entering DeviceController :: UpdateDeviceCommunicationSW() ");
                // The updater is built from the stored printer name, with the stored protocol
                // applied. A DeviceControllerException thrown while building it propagates after
                // the policy has handled it.
                GetCommunicatioLayerCommunicationSWUpdaterObject();

                if (m_pNativeCommSWUpdaterObj != IntPtr.Zero)
                {
                    eStatus = SafeNativeMethods.CompleteCommunicationSWUpdate(m_pNativeCommSWUpdaterObj);
                    // The updater handle is released right after the update runs, whether the
                    // update succeeded or not.
                    SafeNativeMethods.DisposeCommSWUpdaterFactoryClass(m_pNativeCommSWUpdaterObj);
                    m_pNativeCommSWUpdaterObj = IntPtr.Zero;
                }
                WriteDetailLogs("UpdateDeviceCommunicationSW status = " + (eStatus).ToString());
                WriteStatusLogs("Exiting DeviceController :: UpdateDeviceCommunicationSW() ");
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw new DeviceControllerException("DeviceController Exception thrown", ex);
            }
            return eStatus;
        }

        /// <summary>This method updates Firmware on the given device</summary>
        /// <returns>LoyaltyError</returns>
        public LoyaltyError UpdateDeviceFW(string printerName, EfwType fwType, string fwPath)
        {
            // Returns ErrorFail when no updater handle exists after creation. Otherwise it returns
            // the status of the last native step that ran.
            LoyaltyError eStatus = LoyaltyError.ErrorFail;
            try
            {
                WriteStatusLogs("Entering DeviceController :: UpdateDeviceFW() ");

                // The updater uses the printerName argument, not the stored printer name, together
                // with the firmware type and path.
                GetCommunicatioLayerFWObject(printerName, fwType, fwPath);

                if (m_pNativeFWUpdaterObj != IntPtr.Zero)
                {
                    // Two steps run in order. FWUpdatePost runs only when CompleteFWUpdate returns
                    // zero, so a failed update returns that step's status and skips the post step.
                    eStatus = SafeNativeMethods.CompleteFWUpdate(m_pNativeFWUpdaterObj);

                    if (eStatus == 0)
                    {
                        eStatus = SafeNativeMethods.FWUpdatePost(m_pNativeFWUpdaterObj);
                    }
                    // The updater handle is released after the steps, so the next UpdateDeviceFW
                    // creates a new one with its own arguments.
                    SafeNativeMethods.DisposeFWUpdaterFactoryClass(m_pNativeFWUpdaterObj);
                    m_pNativeFWUpdaterObj = IntPtr.Zero;
                }
                WriteDetailLogs("UpdateDeviceFW status = " + (eStatus).ToString());
                WriteStatusLogs("Exiting DeviceController :: UpdateDeviceFW() ");
            }
            catch (DeviceControllerException ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex, "IBApp Exception Policy");
                throw new DeviceControllerException("DeviceController Exception thrown", ex);
            }
            return eStatus;
        }


    }
}
