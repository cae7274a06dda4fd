/*
 * Carries an application error whose message is looked up from resources by key. It can also write
 * a log entry while it is being built. The overload that takes an inner exception passes the cause
 * to both the base class and the logger.
 */
using System;


namespace braleLix
{
  [Serializable]
  public class AppTrac_Exception : Exception
  {
    public AppTrac_Exception():base()
    {

    }
    public AppTrac_Exception(String key, String logfileText = "", String printappID = "")
      : base(Utilities.GetResourceString(key))
    {
      // Logging runs only when logfileText is non-empty, and any failure inside it is swallowed,
      // so the exception is still created.
      try
      {
        if (logfileText != "") { Utilities.LogException(logfileText, printappID); }
      }
      catch { }


    }
    public AppTrac_Exception(String key, Exception inner, String logfileText = "", String printappID = "")
      : base(Utilities.GetResourceString(key), inner)
    {
      try
      {
        if (logfileText != "") 

        { 
          Utilities.LogException(logfileText, inner, printappID); 
        }
      }
      catch { }
    }

    protected AppTrac_Exception(
     System.Runtime.Serialization.SerializationInfo info,
     System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }

  }
}
