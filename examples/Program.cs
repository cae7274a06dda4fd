using System;
using System.Linq;
using braleLix;
using IBAppClasses;
using TormeTix.RalnoLin.Devices;

namespace example
{
    /// <summary>
    /// Calls the library as the programs do, one verb a job, and prints what it returns.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string verb = args.Length > 0 ? args[0] : "";
            Catalog catalog = new Catalog();
            switch (verb)
            {
                case "download":
                    ROVER_RESULT result = catalog.DownloadCatalog("", Status);
                    Console.WriteLine("result: " + result + "; new catalog: " + catalog.IsNewUpdatedCatalog);
                    Print(catalog.getAllApps());
                    return result == ROVER_RESULT.OK ? 0 : 1;
                case "list":
                    Print(catalog.getAllApps(args.Length > 1 ? Parse<eOrderBy>(args[1]) : eOrderBy.eOrderBy_Date_Asc));
                    return 0;
                case "show":
                    PrintApp app = catalog.getApp(args[1]);
                    if (app == null) { Console.WriteLine("no publication " + args[1]); return 1; }
                    Console.WriteLine(app.printApp_ID + ": " + app.title + " (" + app.printAppType + "), expires " + app.ExpiryDate.ToString("yyyy-MM-dd"));
                    Console.WriteLine("sections: " + string.Join(", ", app.sections.Select(s => s.section_ID)));
                    Console.WriteLine("tags: " + string.Join(", ", app.tags.Select(t => t.name)));
                    Console.WriteLine("icon: " + app.default_icon);
                    Console.WriteLine("samples: " + string.Join(", ", app.Print_Samples));
                    Console.WriteLine("splash: " + (app.BPW_Splash1 == null ? "none" : app.BPW_Splash1.Width + "x" + app.BPW_Splash1.Height));
                    return 0;
                case "type":
                    Print(catalog.getAppsByAppType(Parse<ePrintAppType>(args[1]), eOrderBy.eOrderBy_Alphabetically_Asc));
                    return 0;
                case "tag":
                    Print(catalog.getTaggedApps(args[1]));
                    return 0;
                case "tags":
                    Console.WriteLine(string.Join(", ", catalog.getAllTags().Select(t => t.name)));
                    return 0;
                case "favourites":
                    Print(catalog.getFavouriteApps(eOrderBy.eOrderBy_Alphabetically_Asc));
                    return 0;
                case "scheduled":
                    Print(catalog.getScheduledApps(eOrderBy.eOrderBy_Alphabetically_Asc));
                    return 0;
                case "favourite":
                    catalog.updatePrintApp_IsFavourite(args[1], args[2] == "on");
                    Console.WriteLine(args[1] + " favourite: " + new Settings("").isFavourite(args[1]));
                    return 0;
                case "subscription":
                    catalog.updatePrintApp_HasSubscription(args[1], true, args[2] == "on");
                    Console.WriteLine(args[1] + " subscription on: " + new Settings("").isSubscriptionOn(args[1]));
                    return 0;
                case "missed":
                    Settings settings = new Settings("");
                    settings.MissedDeliverAction = Parse<eMissedDeliveryAction>(args[1]);
                    settings.SaveSettings();
                    Console.WriteLine("missed delivery action: " + new Settings("").MissedDeliverAction);
                    return 0;
                case "subscribe":
                    Subscription sub = new Subscription(args[1]);
                    foreach (string day in args[2].Split(',').Where(d => d != "none"))
                        sub.days.Add(new Day(day));
                    sub.print_time = args[3];
                    sub.printer_name = args.Length > 4 ? args[4] : "";
                    bool saved = sub.save(catalog);
                    Console.WriteLine("saved: " + saved + "; subscribed: " + new Settings("").hasSubscription(args[1]));
                    return saved ? 0 : 1;
                case "due":
                    foreach (Subscription missed in new Subscriptions().GetMissedPrintableSubscriptions())
                        Console.WriteLine("missed\t" + missed.printApp_ID + "\tlast printed " + missed.date_lastPrinted);
                    foreach (Subscription prefetch in new Subscriptions().GetPrefetchable_Subscriptions(null))
                        Console.WriteLine("prefetch\t" + prefetch.printApp_ID + "\tat " + prefetch.print_time);
                    return 0;
                case "skip":
                    Subscriptions due = new Subscriptions().GetMissedPrintableSubscriptions();
                    due.SkipSubscriptions();
                    Console.WriteLine("skipped " + due.Count);
                    return 0;
                case "deliver":
                    // As the scheduler's ScheduledDelivery: print the missed subscriptions, prefetch the upcoming ones.
                    Subscriptions missedSubs = new Subscriptions().GetMissedPrintableSubscriptions();
                    foreach (Subscription missedSub in missedSubs)
                    {
                        Report(missedSub.printApp_ID, catalog.getApp(missedSub).printScheduled(missedSub, missedSub.printer_name, Status));
                    }
                    foreach (Subscription prefetchSub in new Subscriptions().GetPrefetchable_Subscriptions(missedSubs))
                    {
                        string jobId = "", pdf = "";
                        bool fetched = catalog.getApp(prefetchSub).PreFetchSubscriptionContent(prefetchSub, ref jobId, ref pdf, Status);
                        Console.WriteLine("prefetched " + prefetchSub.printApp_ID + ": " + fetched + " " + jobId + " " + pdf);
                    }
                    return 0;
                case "print":
                    // As garteZa's print now: the print dialog asks for the printer.
                    return Report(args[1], catalog.getApp(args[1]).printNow(Status));
                case "printfile":
                    if (args.Length < 4)
                        return Report(args[2], ((RoverPrintApp)catalog.getApp(args[1])).printFile(args[2], Status));
                    // As a scheduled print of local contents: no dialog, the given printer.
                    Contents contents = new Contents();
                    contents.Add(new Content(eContentType.PDF, args[2], args[2], eContentLocationType.LOCAL, args[1]));
                    return Report(args[2], contents.print_WithoutDialog(args[3]));
                case "devices":
                    using (DeviceController devices = new DeviceController())
                    {
                        Console.WriteLine("devices: " + devices.GetNumberOfDevices());
                        foreach (Device device in devices.GetSupportedDeviceList())
                            Console.WriteLine(device.PrinterName + "\t" + device.ConnectionType);
                    }
                    return 0;
                case "device":
                    using (DeviceController printer = new DeviceController(args[1], EProtocolType.HPLedm1Protocol))
                    {
                        bool connected = printer.IsDeviceConnected();
                        Console.WriteLine("connected: " + connected);
                        PrinterInfo info = printer.GetPrinterInfo();
                        Console.WriteLine("model: " + info.PrinterModelName + ", serial " + info.PrinterSerialNumber
                            + ", firmware " + info.FirmwareVersion + " (" + info.FirmwareType + ")");
                        foreach (SupplyInfo supply in printer.GetSuppliesInfoList())
                            Console.WriteLine("supply: " + supply.SupplyType + " " + supply.CL + "% " + supply.SupplyDescription
                                + ", " + supply.Sku + ", yield " + supply.Yield + " " + supply.YieldUnit + ", " + supply.CartridgeStatus);
                        Console.WriteLine("black: " + printer.GetSupplyInfo(ESupplyColor.Black).CL + "%");
                        Console.WriteLine("firmware: " + printer.GetFWVersionFromDevice() + ", MAC " + printer.GetMacAddressFromDevice());
                        Console.WriteLine("communication software update: " + printer.UpdateDeviceCommunicationSW());
                        if (args.Length > 2)
                            Console.WriteLine("firmware update: " + printer.UpdateDeviceFW(args[1], EfwType.HPHostBasedFW, args[2])
                                + ", now " + printer.GetFWVersionFromDevice());
                        return connected ? 0 : 1;
                    }
                case "usb":
                    if (args.Length > 2)
                        hp_USB.USB.Root = args[2];
                    string manufacturer = "", product = "", serial = "";
                    bool found = new hp_USB.GetUSB_INFO().GetUSB_Info(args[1], ref manufacturer, ref product, ref serial);
                    Console.WriteLine(found ? "found: " + manufacturer + " " + product + " serial " + serial : "not found: " + args[1]);
                    return found ? 0 : 1;
                case "cancel":
                    RoverPrintApp rover = (RoverPrintApp)catalog.getApp(args[1]);
                    bool cancelled = rover.RoverPost_SubscriptionCancel(rover.GetSubscription());
                    Console.WriteLine("cancelled: " + cancelled + " [" + rover.RoverResult + "]");
                    return cancelled ? 0 : 1;
                default:
                    Console.Error.WriteLine("verbs: download | list [eOrderBy] | show <id> | type <ePrintAppType> | tag <tag> | tags"
                        + " | favourites | scheduled | favourite <id> on|off | subscription <id> on|off | missed <eMissedDeliveryAction>"
                        + " | subscribe <id> <days,...|none> <time> [printer] | due | deliver | skip | print <id> | printfile <id> <file> [printer] | cancel <id>"
                        + " | devices | device <printer> [firmware file] | usb <product> [sysfs root]");
                    return 2;
            }
        }

        private static void Status(string message, bool allProcessed, ROVER_RESULT networkStatus, bool hasExpired)
        {
            Console.WriteLine("status: " + message + (networkStatus == null ? "" : " [" + networkStatus + "]"));
        }

        private static int Report(string what, PrintJob_Status printed)
        {
            Console.WriteLine("printed " + what + ": " + printed.status + ", " + printed.numPagesPrinted
                + " pages on " + printed.PrinterName + (printed.serrmsg == "" ? "" : " (" + printed.serrmsg + ")"));
            return printed.status == braleLix.Status.ERROR ? 1 : 0;
        }

        private static void Print(PrintApps apps)
        {
            foreach (PrintApp app in apps.printApps)
                Console.WriteLine(app.printApp_ID + "\t" + app.title);
        }

        private static T Parse<T>(string name)
        {
            return (T)Enum.Parse(typeof(T), name, true);
        }
    }
}
