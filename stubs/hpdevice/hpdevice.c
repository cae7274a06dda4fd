/*
 * Stand-in for the printer device DLLs hpdmr112 (device manager), hpcsu112 (communication
 * software update), hpfwu112 (firmware update) and hpddy112 (device discovery), which belong to
 * a device these machines lack; braleLix.dll.config maps each of them here. It simulates one
 * printer connected to the PC, the CUPS queue PDF, with four cartridges. A firmware update
 * reads the first line of the firmware file as the printer's new firmware version.
 * The structures are laid out as IBAppClasses marshals them.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { ErrorSuccess, ErrorFail, InsufficientBuffer };
enum { HPUnknownProtocol = 12 };
enum { GenuineHP = 0 };
enum { Invalid, Black, Cyan, Magenta, Yellow };
enum { Western = 2 };
enum { ConnectionDirect = 0 };

typedef unsigned short wchar16;
typedef struct { const wchar16 *PrinterName; const wchar16 *PrinterIPAddress; } DeviceInfo;
typedef struct { char PrinterModelName[64], PrinterSerialNumber[64], FirmwareVersion[64]; int FirmwareType; } PrinterInfo;
typedef struct {
    int CartridgeStatus, SupplyType, CL, Yield;
    char YieldUnit[64], Cmd[64], CMI[64], CSN[64], Sku[64], SupplyDescription[64], WSAD[64];
} SupplyInfo;
typedef struct { char PrinterName[64]; int ConnectionType; } Device;
typedef struct { int protocol; char firmwareFile[1024]; } Session;

static const char *PrinterName = "PDF";
static char Firmware[64] = "FW-1.0.0";

static int IsThePrinter(const wchar16 *name)
{
    const char *c = PrinterName;
    if (name == NULL) return 0;
    while (*c && *name == (unsigned char)*c) { name++; c++; }
    return *c == 0 && *name == 0;
}

static Session *Open(const wchar16 *name)
{
    return IsThePrinter(name) ? calloc(1, sizeof(Session)) : NULL;
}

/* A buffer too small (or none) is answered with the size it needs. */
static int Fits(void *buffer, unsigned int *size, unsigned int needed)
{
    int fits = buffer != NULL && *size >= needed;
    *size = needed;
    return fits;
}

static void FillSupply(SupplyInfo *s, int color)
{
    static const char *names[] = { "", "Black", "Cyan", "Magenta", "Yellow" };
    static const int life[] = { 0, 80, 55, 30, 10 };
    memset(s, 0, sizeof *s);
    s->CartridgeStatus = GenuineHP;
    s->SupplyType = color;
    s->CL = life[color];
    s->Yield = color == Black ? 600 : 400;
    strcpy(s->YieldUnit, "pages");
    snprintf(s->Cmd, sizeof s->Cmd, "cmd-%d", color);
    snprintf(s->CMI, sizeof s->CMI, "cmi-%d", color);
    snprintf(s->CSN, sizeof s->CSN, "CSN000%d", color);
    snprintf(s->Sku, sizeof s->Sku, "SKU-%s", names[color]);
    snprintf(s->SupplyDescription, sizeof s->SupplyDescription, "%s ink cartridge", names[color]);
    strcpy(s->WSAD, "none");
}

/* hpdmr112: device manager */
void *CreateDeviceManagerFactoryClass(DeviceInfo info) { return Open(info.PrinterName); }
void DisposeDeviceManagerFactoryClass(void *session) { free(session); }

int CallSetDeviceManagerProtocol(Session *session, int protocol)
{
    session->protocol = protocol;
    return protocol == HPUnknownProtocol ? ErrorFail : ErrorSuccess;
}

int CallGetPrinterInfo(Session *session, PrinterInfo *info, unsigned int *size)
{
    if (!Fits(info, size, sizeof *info)) return InsufficientBuffer;
    memset(info, 0, sizeof *info);
    strcpy(info->PrinterModelName, "Virtual PDF Printer");
    strcpy(info->PrinterSerialNumber, "VPDF0001");
    strcpy(info->FirmwareVersion, Firmware);
    info->FirmwareType = Western;
    return ErrorSuccess;
}

int IsDeviceConnected(Session *session) { return ErrorSuccess; }

int CallGetSupplyInfo(Session *session, int color, SupplyInfo *supply, unsigned int *size)
{
    if (color < Black || color > Yellow) return ErrorFail;
    if (!Fits(supply, size, sizeof *supply)) return InsufficientBuffer;
    FillSupply(supply, color);
    return ErrorSuccess;
}

int CallGetSuppliesInfo(Session *session, SupplyInfo *supplies, unsigned int *size, unsigned int *count)
{
    int color;
    *count = 4;
    if (!Fits(supplies, size, 4 * sizeof *supplies)) return InsufficientBuffer;
    for (color = Black; color <= Yellow; color++)
        FillSupply(&supplies[color - Black], color);
    return ErrorSuccess;
}

int GetFirmwareVersion(Session *session, char *version) { strcpy(version, Firmware); return ErrorSuccess; }
int GetMacAddress(Session *session, char *mac) { strcpy(mac, "02:00:00:00:50:44"); return ErrorSuccess; }

/* hpcsu112: communication software update */
void *CreateCommSWUpdaterFactoryClass(const wchar16 *printerName) { return Open(printerName); }
void DisposeCommSWUpdaterFactoryClass(void *session) { free(session); }
void SetCommSWUpdateProtocol(Session *session, int protocol) { session->protocol = protocol; }
int CompleteCommunicationSWUpdate(Session *session) { return session->protocol == HPUnknownProtocol ? ErrorFail : ErrorSuccess; }
int CommunicationSWUpdatePost(Session *session) { return ErrorSuccess; }

/* hpfwu112: firmware update */
void *CreateFWUpdaterFactoryClass(const wchar16 *printerName, int fwType, const wchar16 *fwFilePath)
{
    Session *session = Open(printerName);
    size_t i;
    if (session == NULL || fwFilePath == NULL) { free(session); return NULL; }
    for (i = 0; fwFilePath[i] && i < sizeof session->firmwareFile - 1; i++)
        session->firmwareFile[i] = (char)fwFilePath[i];
    return session;
}

void DisposeFWUpdaterFactoryClass(void *session) { free(session); }

int CompleteFWUpdate(Session *session)
{
    char line[64] = "";
    FILE *file = fopen(session->firmwareFile, "r");
    if (file == NULL) return ErrorFail;
    if (fgets(line, sizeof line, file) == NULL) line[0] = 0;
    fclose(file);
    line[strcspn(line, "\r\n")] = 0;
    if (line[0] == 0) return ErrorFail;
    strcpy(Firmware, line);
    return ErrorSuccess;
}

int FWUpdatePost(Session *session) { return ErrorSuccess; }

/* hpddy112: device discovery */
int GetDeviceList(Device *devices, unsigned int *size, unsigned int *count)
{
    *count = 1;
    if (!Fits(devices, size, sizeof *devices)) return InsufficientBuffer;
    memset(devices, 0, sizeof *devices);
    strcpy(devices->PrinterName, PrinterName);
    devices->ConnectionType = ConnectionDirect;
    return ErrorSuccess;
}

int GetNumberOfDevices(unsigned int *count) { *count = 1; return ErrorSuccess; }
