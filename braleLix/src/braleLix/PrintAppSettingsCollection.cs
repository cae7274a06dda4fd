/*
 * A list of PrintAppSettings, serialized as printApps, looked up by a linear scan that matches
 * printApp_ID with ordinal, case-sensitive string equality. Only the first match is ever read or
 * changed, so duplicate IDs after it are ignored. Readers return defaults for an unknown ID: not
 * favourite, no subscription, subscription on, which are the same defaults as the PrintAppSettings
 * constructor. Each setter changes the first match, or appends a new entry that holds the given
 * value plus defaults for its other fields.
 */
using System;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Markup;
using Microsoft.Win32;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;



namespace braleLix
{
    #region PrintAppSettingsCollection Class

    #region PrintAppSettingsCollection - Part I: The XML Collection of PrintAppSettings

    /// <summary>
    /// Describes an XML collection of PrintAppSettings objects
    /// </summary>
    [XmlRoot(ElementName = "printApps", Namespace = "")]
    public class PrintAppSettingsCollection: Collection<PrintAppSettings>
    {
        public PrintAppSettingsCollection()
        {
        }

        public PrintAppSettings GetPrintAppSettings(string printApp_ID)
        {
            // An unknown ID returns this new default object without adding it, so changes made to
            // it are not kept in the collection. A found ID returns the stored instance itself, so
            // changes made to it are kept.
            PrintAppSettings result = new PrintAppSettings(printApp_ID, false, false, true, DateTime.MinValue);
            try
            {
                foreach (PrintAppSettings printAppSetting in this)
                {
                    if (printAppSetting.printApp_ID == printApp_ID)
                    {
                        result = printAppSetting;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.LogException("GetPrintAppSettings", ex, "");
            }
            return result;
        }

        public void SetAsFavourite(string printApp_ID, bool bFavourite)
        {
            bool found = false;
            foreach (PrintAppSettings printAppSetting in this)
            {
                if (printAppSetting.printApp_ID == printApp_ID)
                {
                    printAppSetting.isFavourite = bFavourite;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                // The new entry has no subscription and its subscription on, so a later
                // hasSubscription call gives false for this ID.
                PrintAppSettings newSetting = new PrintAppSettings(printApp_ID, bFavourite, false, true, DateTime.MinValue);
                Add(newSetting);
            }
        }

        public bool isFavourite(string printApp_ID)
        {
            bool isFavourite = false;
            foreach (PrintAppSettings printAppSetting in this)
            {
                if (printAppSetting.printApp_ID == printApp_ID)
                {
                    isFavourite = printAppSetting.isFavourite;
                    break;
                }
            }
            return isFavourite;
        }

        public bool hasSubscription(string printApp_ID)
        {
            bool hasSubscription = false;
            foreach (PrintAppSettings printAppSetting in this)
            {
                if (printAppSetting.printApp_ID == printApp_ID)
                {
                    hasSubscription = printAppSetting.has_subscription;
                    break;
                }
            }
            return hasSubscription;
        }

        public void Set_hasSubscription(string printApp_ID, bool hasSubscription)
        {
            bool found = false;
            foreach (PrintAppSettings printAppSetting in this)
            {
                if (printAppSetting.printApp_ID == printApp_ID)
                {
                    printAppSetting.has_subscription = hasSubscription;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                PrintAppSettings newSetting = new PrintAppSettings(printApp_ID, false, hasSubscription, true, DateTime.MinValue);
                Add(newSetting);
            }
        }

        public bool isSubscriptionOn(string printApp_ID)
        {
            // This defaults to true, not false: an app with no saved entry counts as
            // subscribed-on, matching the constructor default.
            bool isSubscriptionOn = true;
            foreach (PrintAppSettings printAppSetting in this)
            {
                if (printAppSetting.printApp_ID == printApp_ID)
                {
                    isSubscriptionOn = printAppSetting.isSubscriptionOn;
                    break;
                }
            }
            return isSubscriptionOn;
        }

        public void SetSubscriptionOn(string printApp_ID, bool isSubscriptionOn)
        {
            bool found = false;
            foreach (PrintAppSettings printAppSetting in this)
            {
                if (printAppSetting.printApp_ID == printApp_ID)
                {
                    printAppSetting.isSubscriptionOn = isSubscriptionOn;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                // Unlike the other two setters, this one appends the entry with has_subscription
                // set to true.
                PrintAppSettings newSetting = new PrintAppSettings(printApp_ID, false, true, isSubscriptionOn, DateTime.MinValue);
                Add(newSetting);
            }
        }
    }

    #endregion PrintAppSettingsCollection - Part I: The XML Collection of PrintAppSettings

    #endregion PrintAppSettingsCollection Class
}
