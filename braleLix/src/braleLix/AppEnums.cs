/*
 * Defines the enumerations shared by the print application: events, categories, result statuses,
 * content sources and types, weekdays, log levels, sort orders, print app kinds and subscription
 * settings. It also declares the delegate that pushes status messages to the UI.
 */
using System;

namespace braleLix
{
    /// <summary>
    /// Values start at 1, so default(PrintAppEvent), which is 0, matches no named member.
    /// </summary>
    public enum PrintAppEvent
    {
        PRINT = 1,
        CANCELPRINT = 2,
        SKIPPRINT = 3,
        PRINTTESTPAGE = 4,
        ALL = 5,
        UNKNOWN = 6
    }

    public enum PrintCategory
    {
        PRINTAPP = 1,
        SUBSCRIPTION = 2,
        ERROR = 3,
        INFO = 4
    }

    /// <summary>
    /// FAILED is 0, so a default-initialised Status reads as failed.
    /// </summary>
    public enum Status
    {
        FAILED = 0,
        SUCCESS = 1,
        ERROR = 2,
        NONE = 3,
        ALL = 4,
        CANCELLED = 5,
        PRINTED = 6
    }

    /// <summary>
    /// Only the message is required; the remaining arguments default to false, null and false.
    /// </summary>
    public delegate void UpdateUI_Delegate(string message, bool AllProcessed = false, ROVER_RESULT networkconnectionStatus = null, bool HasExpired = false);

    [Serializable]
    public enum eContentLocationType
    {
        ROVER = 0,
        REMOTE = 1,
        LOCAL = 2
    }

    [Serializable]
    public enum eContentType
    {
        PDF = 0,
        MSWORD = 1,
        MSEXCEL = 2,
        MSPPT = 3,
        GRAPHIC = 4,
        HTML = 5
    }

    /// <summary>
    /// Numbering runs from sun = 0 to sat = 6, the same order as System.DayOfWeek, so a cast
    /// between the two keeps the day.
    /// </summary>
    public enum eDayNames
    {
        sun = 0,
        mon = 1,
        tue = 2,
        wed = 3,
        thu = 4,
        fri = 5,
        sat = 6
    }

    public enum eLogMessageType
    {
        Error = 0,
        Warning = 1,
        Info = 2,
        DEBUG = 3
    }

    public enum eMissedDeliveryAction
    {
        PrintAutomatically = 0,
        PrintWhenPrompted = 1,
        Skip = 2
    }

    public enum eOrderBy
    {
        eOrderBy_Date_Asc = 0,
        eOrderBy_Date_Desc = 1,
        eOrderBy_Alphabetically_Asc = 2,
        eOrderBy_Alphabetically_Des = 3,
        eOrderBy_SubscriptionDeliveryTime = 4,
        eOrderBy_Featured_Asc = 5,
        eOrderBy_Featured_Des = 6,
        eOrderBy_Popular_Asc = 7,
        eOrderBy_Popular_Des = 8
    }

    public enum ePrintAppType
    {
        ALL = 1,
        BRANDED = 2,
        ROVER = 3,
        PERSONAL = 4,
        eUnknown = 5
    }

    [Serializable]
    public enum eScheduledDeliveries_DefaultProcessing
    {
        Skip = 0,
        Print = 1
    }

    public enum eSubscriptionStatus
    {
        ACTIVE = 0,
        INACTIVE = 1
    }
}
