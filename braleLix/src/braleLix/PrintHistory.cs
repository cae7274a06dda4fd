/*
 * Builds display lists of print history by fetching PrintEvent records from PrintEventList,
 * filtered by app event, by status, or limited by a count. Each record is mapped to a
 * PrintHistoryItem. Every public factory delegates to convertToHistory, which adds the app title
 * from the catalog and a formatted date.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using braleLixResources;

namespace braleLix
{
  public class PrintHistory : Collection<PrintHistoryItem>
  {
    public static PrintHistory getMostRecent(int count, PrintAppEvent appevent)
    {

      // Passes 0 and count to the overload that limits the number of events, with every status
      // included.
      PrintEventList pList = new PrintEventList().getEvents(0, count,appevent,Status.ALL);

      return convertToHistory(pList);
    }

    public static PrintHistory getAll(PrintAppEvent appevent)
    {

      PrintEventList pList = new PrintEventList().getEvents(appevent, Status.ALL);

      return convertToHistory(pList);
    }

    public static PrintHistory getPrintHistoryByStatus(Status eStatus)
    {

      // Includes events of every app event type and filters only by eStatus.
      PrintEventList pList = new PrintEventList().getEvents(PrintAppEvent.ALL, eStatus);

      return convertToHistory(pList);



    }

    public static PrintHistory getPrintHistoryByStatus(int count,Status eStatus)
    {

      PrintEventList pList = new PrintEventList().getEvents(0,count,PrintAppEvent.ALL, eStatus);

      return convertToHistory(pList);



    }



    private static PrintHistory convertToHistory(PrintEventList pList)
    {
      PrintHistory ph = new PrintHistory();

      if(pList.Count() > 0)
      {
        foreach (PrintEvent p in pList)
        {
          PrintHistoryItem item = new PrintHistoryItem();
          item.appevent = p.appEvent;
          item.printername = p.printerName;
          // The date text is the long date, a comma, then the short time, both formatted in the
          // current culture.
          item.date = p.timestamp.ToLongDateString() + ", " + p.timestamp.ToShortTimeString();
          String id = p.id;

          // A new Catalog is created for each event. When it has no app for the id, title stays
          // null.
          PrintApp app = new Catalog().getApp(id);
          if(app != null)
          {
            item.title = app.title;
          }

          //if print status is SUBSCRIPT then set isSubscribedPrint property to true
          if(p.category == PrintCategory.SUBSCRIPTION)
          {
            item.isSubscribedPrint = true;
          }
          else
          {
            item.isSubscribedPrint = false;
          }

          ph.Add(item);
        }
      }

      return ph;
    }

  }

  /// <summary>
  /// One row of print history as shown to the user, holding already-formatted text rather than the
  /// raw timestamp.
  /// </summary>
  public class PrintHistoryItem
  {
    public PrintAppEvent appevent 
    { get; set; }

    /// <summary>
    /// true for subscribed prints, false for other prints
    /// </summary>
    public bool isSubscribedPrint
    {
      get;
      set;
    }

    public string printername
    { get; set; }

    public string title
    { get; set; }

    public string date
    { get; set; }

  }


}
