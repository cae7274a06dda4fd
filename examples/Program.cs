/*
 * Runs one command, picked by the first argument, against the braleLix catalog, subscriptions,
 * settings, print history and device classes, writes what comes back to the console, and returns
 * the exit code. Where a verb changes a setting, the value shown afterwards comes from a new
 * Settings object rather than the one that was changed. Status is the progress callback handed to
 * catalog and print calls, and Report and the two Print overloads format results. The exit code is
 * 2 for an unknown verb, 1 where the verb checks a result and it failed, and otherwise 0.
 */
using System;
using System.Linq;
using braleLix;
using IBAppClasses;
using TormeTix.Common;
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
            // With no arguments the verb is empty and falls to the default case.
            string verb = args.Length > 0 ? args[0] : "";
            // Built before the switch, so even verbs that never use it, such as usb or common,
            // construct a Catalog.
            Catalog catalog = new Catalog();
            switch (verb)
            {
                case "download":
                    // The exit code is 0 only for ROVER_RESULT.OK; the listing afterwards runs
                    // whatever the result.
                    ROVER_RESULT result = catalog.DownloadCatalog("", Status);
                    Console.WriteLine("result: " + result + "; new catalog: " + catalog.IsNewUpdatedCatalog);
                    Print(catalog.getAllApps());
                    return result == ROVER_RESULT.OK ? 0 : 1;
                case "list":
                    // The optional second argument names an eOrderBy member in any letter case;
                    // without it the list is ordered by date ascending.
                    Print(catalog.getAllApps(args.Length > 1 ? Parse<eOrderBy>(args[1]) : eOrderBy.eOrderBy_Date_Asc));
                    return 0;
                case "show":
                    // A null from getApp is the not-found case, answered with exit code 1 before
                    // any member is read.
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
                    // Only the exact text "on" turns the flag on; anything else, even "On", turns
                    // it off.
                    catalog.updatePrintApp_IsFavourite(args[1], args[2] == "on");
                    Console.WriteLine(args[1] + " favourite: " + new Settings("").isFavourite(args[1]));
                    return 0;
                case "subscription":
                    // True is passed as the second argument; only the third follows args[2], as in
                    // favourite.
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
                    // Comma-separated day names go through Day's text constructor, so "Mon" or
                    // "monday" gives mon. The literal "none" is dropped, so "none" alone leaves
                    // days empty.
                    foreach (string day in args[2].Split(',').Where(d => d != "none"))
                        sub.days.Add(new Day(day));
                    sub.print_time = args[3];
                    sub.printer_name = args.Length > 4 ? args[4] : "";
                    // The result of save decides the exit code; hasSubscription is checked on a
                    // new Settings object.
                    bool saved = sub.save(catalog);
                    Console.WriteLine("saved: " + saved + "; subscribed: " + new Settings("").hasSubscription(args[1]));
                    return saved ? 0 : 1;
                case "due":
                    foreach (Subscription missed in new Subscriptions().GetMissedPrintableSubscriptions())
                        Console.WriteLine("missed\t" + missed.printApp_ID + "\tlast printed " + missed.date_lastPrinted);
                    // Passes null as the missed set, where deliver passes the missed subscriptions
                    // it has just printed.
                    foreach (Subscription prefetch in new Subscriptions().GetPrefetchable_Subscriptions(null))
                        Console.WriteLine("prefetch\t" + prefetch.printApp_ID + "\tat " + prefetch.print_time);
                    return 0;
                case "skip":
                    Subscriptions due = new Subscriptions().GetMissedPrintableSubscriptions();
                    // Count is read from the same collection after SkipSubscriptions has run on
                    // it.
                    due.SkipSubscriptions();
                    Console.WriteLine("skipped " + due.Count);
                    return 0;
                case "deliver":
                    // As the scheduler's ScheduledDelivery: print the missed subscriptions, prefetch the upcoming ones.
                    Subscriptions missedSubs = new Subscriptions().GetMissedPrintableSubscriptions();
                    // Each missed subscription is printed on the printer stored in it, through the
                    // app that getApp finds for that subscription.
                    foreach (Subscription missedSub in missedSubs)
                    {
                        Report(missedSub.printApp_ID, catalog.getApp(missedSub).printScheduled(missedSub, missedSub.printer_name, Status));
                    }
                    // deliver always exits 0: the Report codes from the first loop and the fetched
                    // flags from this one are printed, not returned.
                    foreach (Subscription prefetchSub in new Subscriptions().GetPrefetchable_Subscriptions(missedSubs))
                    {
                        string jobId = "", pdf = "";
                        // jobId and pdf start empty and are printed as PreFetchSubscriptionContent
                        // leaves them through ref.
                        bool fetched = catalog.getApp(prefetchSub).PreFetchSubscriptionContent(prefetchSub, ref jobId, ref pdf, Status);
                        Console.WriteLine("prefetched " + prefetchSub.printApp_ID + ": " + fetched + " " + jobId + " " + pdf);
                    }
                    return 0;
                case "print":
                    // As garteZa's print now: the print dialog asks for the printer.
                    return Report(args[1], catalog.getApp(args[1]).printNow(Status));
                case "printfile":
                    // Three arguments print the file through the publication's printFile; the cast
                    // throws InvalidCastException if getApp gives another kind of PrintApp.
                    if (args.Length < 4)
                        return Report(args[2], ((RoverPrintApp)catalog.getApp(args[1])).printFile(args[2], Status));
                    // As a scheduled print of local contents: no dialog, the given printer.
                    Contents contents = new Contents();
                    // A fourth argument wraps the file in one local PDF Content, with the file
                    // name given for both string arguments and the publication id last, and prints
                    // it without a dialog on the printer named by args[3].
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
                    // The exit code follows IsDeviceConnected, which is read first; the info,
                    // supply and update calls run either way.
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
                        // A third argument is a firmware file for UpdateDeviceFW, after which the
                        // version is read again.
                        if (args.Length > 2)
                            Console.WriteLine("firmware update: " + printer.UpdateDeviceFW(args[1], EfwType.HPHostBasedFW, args[2])
                                + ", now " + printer.GetFWVersionFromDevice());
                        return connected ? 0 : 1;
                    }
                case "usb":
                    if (args.Length > 2)
                        hp_USB.USB.Root = args[2];
                    string manufacturer = "", product = "", serial = "";
                    // found decides both the message and the exit code; the three strings are
                    // printed only when found.
                    bool found = new hp_USB.GetUSB_INFO().GetUSB_Info(args[1], ref manufacturer, ref product, ref serial);
                    Console.WriteLine(found ? "found: " + manufacturer + " " + product + " serial " + serial : "not found: " + args[1]);
                    return found ? 0 : 1;
                case "update":
                    Console.WriteLine("should update: " + catalog.Updater_ShouldIUpdateSoftware());
                    // Without an answer the verb only reports Updater_ShouldIUpdateSoftware and
                    // the stored version fields.
                    if (args.Length > 1)
                        Update(catalog, args[1]);
                    Settings updated = new Settings("");
                    Console.WriteLine("last checked " + updated.Version_LastChecked + ", current " + updated.Version_Current
                        + ", postponed " + updated.Update_Postponed);
                    return 0;
                case "history":
                    // Defaults to 10; a count that is not a number throws FormatException from
                    // int.Parse.
                    int count = args.Length > 1 ? int.Parse(args[1]) : 10;
                    Console.WriteLine("most recent:");
                    Print(PrintHistory.getMostRecent(count, PrintAppEvent.ALL));
                    Console.WriteLine("prints:");
                    Print(PrintHistory.getAll(PrintAppEvent.PRINT));
                    Console.WriteLine("errors:");
                    // braleLix.Status is written out in full because, inside this class, Status
                    // names the callback method.
                    Print(PrintHistory.getPrintHistoryByStatus(braleLix.Status.ERROR));
                    PrintEvent last = new PrintEvent().getLastEvent();
                    Console.WriteLine("last event: " + (last == null ? "none" : last.id + " " + last.appEvent + " " + last.status));
                    return 0;
                case "crm":
                    // With a printer name, a CRM record is built from it and written before the
                    // list; without one, the records are only listed.
                    if (args.Length > 1)
                    {
                        // As Printing.TEST records the printer it printed on.
                        CRMItem crm = new CRMItem();
                        crm.InitPrinterDetails(args[1]);
                        crm.WriteCRMData();
                    }
                    foreach (CRMItem item in new CRMList().getCRMItems())
                        Console.WriteLine(item.TimeLogged + "\t" + item.Printername + "\t" + item.Product_found + "\t" + item.language + "-" + item.country);
                    return 0;
                case "common":
                    // ConvertDecimalToHex runs twice, once for the plain hex and once to feed
                    // FormatToZeroPadding.
                    Console.WriteLine(args[1] + " in hex: " + TormeTixCommonMethods.ConvertDecimalToHex(args[1])
                        + ", padded " + TormeTixCommonMethods.FormatToZeroPadding(TormeTixCommonMethods.ConvertDecimalToHex(args[1])));
                    foreach (string line in SystemEnvironment.OnetimeSystemEnvironmentData.Concat(SystemEnvironment.ApplicationEnvironmentData))
                        Console.WriteLine(line);
                    return 0;
                case "cancel":
                    // The cast throws InvalidCastException for any other kind of PrintApp;
                    // RoverResult is read after the post.
                    RoverPrintApp rover = (RoverPrintApp)catalog.getApp(args[1]);
                    bool cancelled = rover.RoverPost_SubscriptionCancel(rover.GetSubscription());
                    Console.WriteLine("cancelled: " + cancelled + " [" + rover.RoverResult + "]");
                    return cancelled ? 0 : 1;
                default:
                    Console.Error.WriteLine("verbs: download | list [eOrderBy] | show <id> | type <ePrintAppType> | tag <tag> | tags"
                        + " | favourites | scheduled | favourite <id> on|off | subscription <id> on|off | missed <eMissedDeliveryAction>"
                        + " | subscribe <id> <days,...|none> <time> [printer] | due | deliver | skip | print <id> | printfile <id> <file> [printer] | cancel <id>"
                        + " | devices | device <printer> [firmware file] | usb <product> [sysfs root]"
                        + " | update [yes|no|later] | history [count] | crm [printer] | common <decimal>");
                    return 2;
            }
        }

        /// <summary>
        /// Shows the message, with the network status in brackets when it is not null; allProcessed
        /// and hasExpired are not used.
        /// </summary>
        private static void Status(string message, bool allProcessed, ROVER_RESULT networkStatus, bool hasExpired)
        {
            Console.WriteLine("status: " + message + (networkStatus == null ? "" : " [" + networkStatus + "]"));
        }

        // As the updater window's yes, no and later buttons.
        private static void Update(Catalog catalog, string answer)
        {
            // Only the branch for answers other than yes and no replaces this with
            // update_postponed_frequency; the final frequency is what the updater schedule is
            // created with.
            string frequency = catalog.update_Frequency;
            if (answer == "yes")
            {
                string package = catalog.Updater_DownloadUpdater(Status);
                Console.WriteLine("downloaded: " + package);
                // An empty package name returns at once, so neither Updater_UpdateSettings nor the
                // new schedule is made.
                if (package == "") return;
                catalog.Updater_UpdateSettings(true);
            }
            else if (answer == "no")
                catalog.Updater_UpdateSettings(false);
            else
            {
                // Any answer other than yes or no, not just later, is taken as a postponement and
                // saved.
                Settings settings = new Settings("");
                settings.Update_Postponed = true;
                settings.SaveSettings();
                frequency = catalog.update_postponed_frequency;
            }
            new WindowsScheduler().CreateWindowsScheduleForUpdater(frequency);
        }

        private static void Print(PrintHistory history)
        {
            // Tab-separated date, title, event and printer, with a subscription column only for
            // subscribed prints.
            foreach (PrintHistoryItem item in history)
                Console.WriteLine(item.date + "\t" + item.title + "\t" + item.appevent + "\t" + item.printername
                    + (item.isSubscribedPrint ? "\tsubscription" : ""));
        }

        private static int Report(string what, PrintJob_Status printed)
        {
            // serrmsg is added in brackets only when it is non-empty. Only braleLix.Status.ERROR
            // gives 1; every other status gives 0.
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
            // ignoreCase is true, so "eorderby_date_asc" also works; an unknown name throws
            // ArgumentException.
            return (T)Enum.Parse(typeof(T), name, true);
        }
    }
}
