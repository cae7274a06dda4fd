/*
 * Walks every USB host controller and, recursively, every hub and port below it, building a
 * readable text report in AllUSB_Info. Along the way it remembers a connected device whose product
 * string contains the searched text. GetUSB_Info resets the report and the match before each walk.
 * ProcessHub appends port, hub and device sections, using the shared level field for indentation:
 * it raises level before each descent and lowers it after. If a match was found, its description
 * and a header go in front of the report, and the ref overload copies its manufacturer, product
 * and serial number out.
 */
using System;
using System.Linq;
using System.Text;

namespace hp_USB
{
  //Retrieve USB Device Info
  public class GetUSB_INFO
  {
    StringBuilder sb = new StringBuilder();
    /// <summary>
    /// HubCount and DevCount are only ever incremented, so they accumulate across calls on the same
    /// instance.
    /// </summary>
    int HubCount = 0;
    int DevCount = 0;
    String strSearchforDeviceProduct = "";
    String strDeviceFound = "";
    /// <summary>
    /// Current nesting depth; ProcessHub pads each report line with five spaces per level.
    /// </summary>
    int level = 0;
    private String AllUSB_Info;
    USB.USBDevice FoundUSBDevice = null;

    public bool GetUSB_Info(String str_SearchforDeviceProduct, ref String strRet_Manufacturer, ref String strRet_Product, ref String strRet_SerialNumber)
    {
      bool bRetVal = false;
      // Returns false and leaves the ref strings untouched when no device matches.
      USB.USBDevice current = GetUSB_Info(str_SearchforDeviceProduct);
      if (current != null)
      {
        strRet_Manufacturer = current.DeviceManufacturer;
        strRet_Product = current.Product;
        strRet_SerialNumber = current.SerialNumber;
        bRetVal = true;

      }
      return bRetVal;
    }

    public USB.USBDevice GetUSB_Info(String str_SearchforDeviceProduct)
    {
      // Per-call state is cleared here. level is not reset, but it returns to its starting value
      // after each walk because every increment is paired with a decrement.
      this.AllUSB_Info = "";
      this.strDeviceFound = "";
      this.FoundUSBDevice = null;

      this.strSearchforDeviceProduct = str_SearchforDeviceProduct;

      int j = 0;
      foreach (USB.USBController controller in USB.GetHostControllers())
      {
        this.sb.Length = 0;
        this.sb.AppendLine("Index=" + controller.Index);
        this.sb.AppendLine("DevicePath=" + controller.DevicePath);
        this.sb.AppendLine("DriverKey=" + controller.DriverKeyName);
        this.sb.AppendLine("Name=" + controller.Name);
        this.AllUSB_Info = this.AllUSB_Info + Environment.NewLine + Environment.NewLine;
        this.AllUSB_Info = AllUSB_Info + "************************" + Environment.NewLine;
        this.AllUSB_Info = this.AllUSB_Info + "HostController [" + j + "]" + Environment.NewLine;
        this.AllUSB_Info = AllUSB_Info + "************************" + Environment.NewLine;
        this.AllUSB_Info = this.AllUSB_Info + controller.ToString();

        USB.USBHub hub = controller.GetRootHub();
        this.AllUSB_Info = this.AllUSB_Info + Environment.NewLine + hub.ToString(0);
        this.level++;
        this.ProcessHub(hub);
        this.level--;
        j++;
      }
      // strDeviceFound is non-empty only if ProcessHub matched a device, and in that case the
      // found section is placed ahead of the report.
      if (this.strDeviceFound.Length > 0)
      {
        this.strDeviceFound = "** Found " + str_SearchforDeviceProduct + " *** " + Environment.NewLine + this.strDeviceFound + Environment.NewLine;
        this.AllUSB_Info = this.strDeviceFound + "----The following USB Devices were found----" + Environment.NewLine + this.AllUSB_Info;
      }
      else
      {
        this.AllUSB_Info = "---The following USB Devices were found---" + Environment.NewLine + this.AllUSB_Info;
      }
      return this.FoundUSBDevice;
    }

    private void ProcessHub(USB.USBHub Hub)
    {
      sb.Length = 0;
      string strPad = "";
      if (this.level > 0)
      {
        // For example, level 2 gives a pad of 10 spaces. The pad stays fixed for this hub even
        // though level changes while its ports are handled.
        strPad = strPad.PadLeft((this.level) * 5);
      }

      int i = 0;
      foreach (USB.USBPort port in Hub.GetPorts())
      {
        this.AllUSB_Info = this.AllUSB_Info + strPad + "---------------------------" + Environment.NewLine;
        this.AllUSB_Info = this.AllUSB_Info + strPad + "HUB => Found Port[" + i.ToString() + "]" + Environment.NewLine;
        this.AllUSB_Info = this.AllUSB_Info + port.ToString(this.level);


        if (port.IsHub)
        {
          USB.USBHub p = port.GetHub();
          this.level++;

          this.AllUSB_Info = this.AllUSB_Info + strPad + "Port[" + i.ToString() + "] is HUB" + Environment.NewLine;

          this.ProcessHub(p);
          this.level--;
          this.HubCount++;
        }
        else
        {
          if (port.IsDeviceConnected)
          {
            USB.USBDevice device = port.GetDevice();

            // A null product is treated as empty. An empty search string matches every connected
            // device, and a later match replaces an earlier one, so the last device visited wins.
            if ((device.DeviceProduct ?? "").Contains(strSearchforDeviceProduct))
            {
              FoundUSBDevice = device;
              this.strDeviceFound = FoundUSBDevice.ToString(0);
            }

            // Raised only while the device text is rendered, so that text is indented one step
            // deeper than its port.
            this.level++;

            this.AllUSB_Info = this.AllUSB_Info + strPad + "........................." + Environment.NewLine;
            this.AllUSB_Info = this.AllUSB_Info + strPad + "Connected Device for Port [" + i + "]" + Environment.NewLine;

            this.AllUSB_Info = this.AllUSB_Info + device.ToString(this.level);

            this.level--;
            this.DevCount++;
          }
        }
        i++;
      }
    }

  }
}
