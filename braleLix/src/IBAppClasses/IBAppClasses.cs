using System;
using System.Runtime.InteropServices;
using TormeTix.RalnoLin.Devices;

namespace IBAppClasses
{
    /// <summary>
    /// The printer the device DLLs are to open, handed to them by value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DeviceInfo
    {
        public string PrinterName;
        public string PrinterIPAddress;
    }

    /// <summary>
    /// The printer's identity as the device manager fills it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class PrinterInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string PrinterModelName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string PrinterSerialNumber;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string FirmwareVersion;
        public EFirmWareType FirmwareType;
    }

    /// <summary>
    /// One cartridge as the device manager fills it; CL is its life left, 0 to 100.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class SupplyInfo
    {
        public ECartridgeStatus CartridgeStatus;
        public ESupplyColor SupplyType;
        public int CL;
        public int Yield;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string YieldUnit;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Cmd;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string CMI;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string CSN;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Sku;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string SupplyDescription;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string WSAD;
    }

    /// <summary>
    /// One supported device connected to the PC, as the device list gives it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class Device
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string PrinterName;
        public EConnectionType ConnectionType;
    }
}
