/*
 * Tests DeviceController against the connected queue PDF and an absent one: printer info, supply
 * levels, MAC address, communication-software and firmware updates, and the device list. The
 * absent printer must answer with empty values and failures instead of throwing. GetUSB_INFO is
 * checked against a USB folder tree built under the test home, with the static USB.Root redirected
 * there and restored afterwards.
 */
using System.IO;
using System.Linq;
using hp_USB;
using IBAppClasses;
using TormeTix.RalnoLin.Devices;
using Xunit;

namespace braleLix.Tests
{
    /// <summary>
    /// The device DLLs' stand-in (stubs/hpdevice) simulates one connected printer, the queue PDF.
    /// </summary>
    public class DeviceTests : TestHome
    {
        /// <summary>
        /// Every single-printer controller in these tests uses the HPLedm1Protocol protocol type.
        /// </summary>
        private static DeviceController Printer(string name)
        {
            return new DeviceController(name, EProtocolType.HPLedm1Protocol);
        }

        [Fact]
        public void TheConnectedPrinterGivesItsInfoAndSupplies()
        {
            using (DeviceController printer = Printer("PDF"))
            {
                Assert.True(printer.IsDeviceConnected());
                PrinterInfo info = printer.GetPrinterInfo();
                Assert.NotEmpty(info.PrinterModelName);
                Assert.NotEmpty(info.PrinterSerialNumber);
                // Supplies are listed in the order black, cyan, magenta, yellow.
                Assert.Equal(new[] { ESupplyColor.Black, ESupplyColor.Cyan, ESupplyColor.Magenta, ESupplyColor.Yellow },
                    printer.GetSuppliesInfoList().Select(s => s.SupplyType).ToArray());
                SupplyInfo cyan = printer.GetSupplyInfo(ESupplyColor.Cyan);
                Assert.Equal(ESupplyColor.Cyan, cyan.SupplyType);
                // CL, the level of one supply, must lie from 0 to 100 inclusive.
                Assert.InRange(cyan.CL, 0, 100);
                Assert.NotEmpty(printer.GetMacAddressFromDevice());
            }
        }

        [Fact]
        public void UpdatesRunOnTheConnectedPrinter()
        {
            // The firmware file holds the version text followed by a newline. After the update,
            // GetFWVersionFromDevice must return that text without the newline.
            string firmware = Path.Combine(Home, "firmware.bin");
            File.WriteAllText(firmware, "FW-9.9.9\n");
            using (DeviceController printer = Printer("PDF"))
            {
                Assert.Equal(LoyaltyError.ErrorSuccess, printer.UpdateDeviceCommunicationSW());
                // An update from a file that does not exist must fail; the real file then
                // succeeds.
                Assert.Equal(LoyaltyError.ErrorFail, printer.UpdateDeviceFW("PDF", EfwType.HPHostBasedFW, Path.Combine(Home, "none.bin")));
                Assert.Equal(LoyaltyError.ErrorSuccess, printer.UpdateDeviceFW("PDF", EfwType.HPHostBasedFW, firmware));
                Assert.Equal("FW-9.9.9", printer.GetFWVersionFromDevice());
            }
        }

        [Fact]
        public void TheDeviceListHoldsTheConnectedPrinter()
        {
            // Built without a printer name, the controller covers the device list rather than a
            // single queue.
            using (DeviceController devices = new DeviceController())
            {
                Assert.Equal(1, devices.GetNumberOfDevices());
                Assert.Equal("PDF", devices.GetSupportedDeviceList().Single().PrinterName);
            }
        }

        [Fact]
        public void AnAbsentPrinterAnswersNothing()
        {
            // Each query on a queue that is not connected returns an empty or null value, and the
            // update reports failure.
            using (DeviceController printer = Printer("Absent"))
            {
                Assert.False(printer.IsDeviceConnected());
                Assert.Null(printer.GetPrinterInfo().PrinterModelName);
                Assert.Empty(printer.GetSuppliesInfoList());
                Assert.Equal("", printer.GetFWVersionFromDevice());
                Assert.Equal(LoyaltyError.ErrorFail, printer.UpdateDeviceCommunicationSW());
            }
        }

        [Fact]
        public void AUsbDeviceIsFoundByItsProductName()
        {
            // USB.Root is static, so it is saved here and restored in the finally block, leaving
            // other tests with the original root.
            string root = USB.Root;
            USB.Root = Path.Combine(Home, "usb");
            try
            {
                // Builds the folders as Linux sysfs names them: a root controller usb1, a hub 1-2
                // with device class 09 under it, and device 1-2.1 on the hub's port. Each
                // attribute is a file that holds its value.
                WriteUsb("usb1", "product=Host Controller", "maxchild=2");
                WriteUsb("1-2", "product=Hub", "bDeviceClass=09", "maxchild=1");
                WriteUsb("1-2.1", "manufacturer=HP", "product=DeskJet 3630", "serial=CN123");
                string manufacturer = "", product = "", serial = "";

                Assert.True(new GetUSB_INFO().GetUSB_Info("DeskJet 3630", ref manufacturer, ref product, ref serial));
                Assert.Equal("HP/DeskJet 3630/CN123", manufacturer + "/" + product + "/" + serial);
                // The product name must match exactly: another model fails, and so does a longer
                // name that contains the product.
                Assert.False(new GetUSB_INFO().GetUSB_Info("LaserJet", ref manufacturer, ref product, ref serial));
                Assert.False(new GetUSB_INFO().GetUSB_Info("HP DeskJet 3630 series", ref manufacturer, ref product, ref serial));
            }
            finally
            {
                USB.Root = root;
            }
        }

        /// <summary>
        /// Each "name=value" argument becomes a file called name holding value and a newline. Only
        /// the text between the first and second '=' is kept as the value.
        /// </summary>
        private void WriteUsb(string device, params string[] files)
        {
            string folder = Directory.CreateDirectory(Path.Combine(USB.Root, device)).FullName;
            foreach (string file in files)
                File.WriteAllText(Path.Combine(folder, file.Split('=')[0]), file.Split('=')[1] + "\n");
        }
    }
}
