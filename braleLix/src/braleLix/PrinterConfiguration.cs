/*
 * Gets a printer's driver name from the Windows spooler. The printer is opened for use, and
 * GetPrinter is called at level 2 twice: once with no buffer to learn the size, then with a buffer
 * of that size. The buffer is read as PRINTER_INFO_2. The finally block frees the buffer and
 * closes the handle on every path. Every failure, thrown or reported, gives an empty string.
 */
using System;
using System.Runtime.InteropServices;

namespace braleLix
{
    /// <summary>
    /// Reads a printer's configuration from the spooler (winspool).
    /// </summary>
    public class PrinterConfiguration
    {
        /// <summary>
        /// The spooler's access right for using a printer, the least that OpenPrinter needs here.
        /// </summary>
        private const int PRINTER_ACCESS_USE = 0x8;

        [DllImport("winspool.drv", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, ref PRINTER_DEFAULTS pDefault);

        [DllImport("winspool.drv", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern bool GetPrinter(IntPtr hPrinter, int dwLevel, IntPtr pPrinter, int cbBuf, out int pcbNeeded);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// The driver name of a printer; empty when the spooler does not know it.
        /// </summary>
        public string GetPrinterDriverName(string printerName)
        {
            IntPtr hPrinter = IntPtr.Zero;
            IntPtr buffer = IntPtr.Zero;
            try
            {
                PRINTER_DEFAULTS defaults = new PRINTER_DEFAULTS();
                defaults.DesiredAccess = PRINTER_ACCESS_USE;
                if (!OpenPrinter(printerName, out hPrinter, ref defaults))
                    return "";
                int needed;
                // This call has no buffer, so it only reports the byte count needed in needed.
                GetPrinter(hPrinter, 2, IntPtr.Zero, 0, out needed);
                if (needed <= 0)
                    return "";
                buffer = Marshal.AllocHGlobal(needed);
                if (!GetPrinter(hPrinter, 2, buffer, needed, out needed))
                    return "";
                // PtrToStructure copies the strings into managed strings, so pDriverName stays
                // valid after the finally block frees the buffer.
                PRINTER_INFO_2 info = (PRINTER_INFO_2)Marshal.PtrToStructure(buffer, typeof(PRINTER_INFO_2));
                return info.pDriverName ?? "";
            }
            catch (Exception e)
            {
                Utilities.LogException("GetPrinterDriverName " + printerName, e);
                return "";
            }
            finally
            {
                if (buffer != IntPtr.Zero) Marshal.FreeHGlobal(buffer);
                if (hPrinter != IntPtr.Zero) ClosePrinter(hPrinter);
            }
        }
    }
}
