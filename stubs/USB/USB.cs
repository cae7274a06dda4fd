// Replacement for the Windows USB enumeration class (host controllers, hubs, ports, devices) that
// hp_USB.GetUSB_INFO walks: this one reads Linux sysfs. Root is settable so a run can give it a tree
// laid out as /sys/bus/usb/devices is: usbN for each bus's root hub, N-p, N-p.q ... for devices, and in
// each device folder the files manufacturer, product, serial, idVendor, idProduct, bDeviceClass, maxchild.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace hp_USB
{
    public static class USB
    {
        public static string Root = "/sys/bus/usb/devices";

        public static List<USBController> GetHostControllers()
        {
            if (!Directory.Exists(Root)) return new List<USBController>();
            return Directory.GetDirectories(Root).Select(Path.GetFileName)
                .Where(n => n.StartsWith("usb")).OrderBy(n => n, StringComparer.Ordinal)
                .Select((n, i) => new USBController(i, n)).ToList();
        }

        private static string Read(string device, string file)
        {
            string path = Path.Combine(Root, device, file);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
        }

        public class USBController
        {
            private readonly string _rootHub;
            internal USBController(int index, string rootHub) { Index = index; _rootHub = rootHub; }
            public int Index { get; private set; }
            public string DevicePath { get { return Path.Combine(Root, _rootHub); } }
            public string DriverKeyName { get { return _rootHub; } }
            public string Name { get { return Read(_rootHub, "product"); } }
            public USBHub GetRootHub() { return new USBHub(_rootHub); }
            public override string ToString() { return "Controller " + Index + ": " + Name + " (" + DevicePath + ")" + Environment.NewLine; }
        }

        public class USBHub
        {
            private readonly string _name;
            internal USBHub(string name) { _name = name; }

            public List<USBPort> GetPorts()
            {
                int ports;
                int.TryParse(Read(_name, "maxchild"), out ports);
                string prefix = _name.StartsWith("usb") ? _name.Substring(3) + "-" : _name + ".";
                return Enumerable.Range(1, ports).Select(p => new USBPort(p, prefix + p)).ToList();
            }

            public string ToString(int level) { return new string(' ', level * 5) + "Hub " + _name + " (" + Read(_name, "product") + ")" + Environment.NewLine; }
        }

        public class USBPort
        {
            private readonly string _device;
            internal USBPort(int number, string device) { PortNumber = number; _device = device; }
            public int PortNumber { get; private set; }
            public bool IsDeviceConnected { get { return Directory.Exists(Path.Combine(Root, _device)); } }
            public bool IsHub { get { return IsDeviceConnected && Read(_device, "bDeviceClass") == "09"; } }
            public USBHub GetHub() { return new USBHub(_device); }
            public USBDevice GetDevice() { return new USBDevice(_device); }
            public string ToString(int level) { return new string(' ', level * 5) + "Port " + PortNumber + (IsDeviceConnected ? ": " + _device : ": empty") + Environment.NewLine; }
        }

        public class USBDevice
        {
            private readonly string _device;
            internal USBDevice(string device) { _device = device; }
            public string DeviceManufacturer { get { return Read(_device, "manufacturer"); } }
            public string Product { get { return Read(_device, "product"); } }
            public string SerialNumber { get { return Read(_device, "serial"); } }
            // The product name, or the vendor and product ids of a device that reports none.
            public string DeviceProduct
            {
                get { return Product != "" ? Product : Read(_device, "idVendor") + ":" + Read(_device, "idProduct"); }
            }
            public string ToString(int level)
            {
                return new string(' ', level * 5) + DeviceManufacturer + " " + DeviceProduct + " serial " + SerialNumber + Environment.NewLine;
            }
        }
    }
}
