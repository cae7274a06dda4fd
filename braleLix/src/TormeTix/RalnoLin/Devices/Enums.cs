using System;
using System.Linq;

namespace TormeTix.RalnoLin.Devices
{
    /// <summary>
    /// Errors from DLL
    /// </summary>
    public enum LoyaltyError
    {
        ErrorSuccess = 0,
        ErrorFail,
        InsufficientBuffer,
        ErrorNotImplemented,
        ErrorUnknown,
        ErrorSoftware,      // software error
        ErrorPrinter        // printer error
    }

    /// <summary>
    /// Firmware Type
    /// </summary>
    public enum EFirmWareType
    {
        NotApplicable = 0,
        Asian = 1,
        Western = 2
    }

    /// <summary>
    /// Ownership types
    /// </summary>
    public enum EOwnershipInfo
    {
        HPIBAppOwnership = 0,
        HPNPIOwnership = 1,
        HPNoOwnership = 2,
        HPUnknownOwnership = 3
    }

    /// <summary>
    /// Type of Printer connectivity
    /// </summary>
    public enum EConnectionType
    {
        ConnectionDirect = 0,
        ConnectionNetwork,
        ConnectionUnknown
    }

    /// <summary>
    /// Protocol type supported for a printer
    /// </summary>
    public enum EProtocolType
    {
        HPDot4Protocol = 0,
        HPLedm1Protocol,
        HPPlsxmlProtocol,
        HPSnmpProtocol,
        HPXDMProtocol,
        HPLedm2Protocol,
        HPMLedmProtocol,
        HPSimplePLSXMLProtocol,
        HPMLedm1Protocol,
        HPMLedm2Protocol,
        HPCLedm2Protocol,
        HPSnmp2Protocol,
        HPUnknownProtocol
    }

    public enum ECartridgeStatus
    {
        GenuineHP,                              //-The cartridges are in operational status, genuine. 
        NonHP,                                  // The cartridges are in operational status, but suspected counterfeit                            
        Used,                                   //* This cartridge is previously used, a new cartridge is needed ( CMRDeviceServer - HPM_SUPPLYSTATUS_NEARLYOUT )
        Unsupported,                            //* The cartridges might be genuine, but are not supported, these cartridges must be replaced.
        MissingCartridge,                       // Missing cartridges
        BadMemoryChip,                          //* The cartridges might be genuine, but, the memory chip does not work properly.
        MissingMemoryChip,                      //* There isn't a memory chip in the cartridge, or it is broken.
        CartridgeWrongSlot,                     //* The cartridge may be genuine, but, it is in a wrong slot.
        Incompatible,                           // The cartridge may be genuine, but, as the driver, firmware, or software version is too old, 
                                                //* then the new cartridge needs an updated version of the software to work properly.
        UnKnown
    }

    public enum ESupplyColor
    {
        Invalid,
        Black,
        Cyan,
        Magenta,
        Yellow 
    }

    public enum EfwType
    {
        HPHostBasedFW = 0,
        HPMarvelFW,
        HPLaserjetFW,
        HPUnknownFW
    }

    public enum EswType
    {
        SWUpdate = 0,
        CommunicationSWUpdate,
        FWUpdate
    }
}
