/*
 * Shared helpers that pick a culture from the browser's first preferred language and supply the
 * permission-denied texts shown above a login prompt.
 */
using System;
using System.Web;
using System.Globalization;

namespace NortaZo.TC.WebPortal
{
  static public class Common
  {
    static public CultureInfo GetBrowserCulture(HttpRequest request)
    {
      // en-US is the fallback whenever the browser gives nothing usable.
      CultureInfo define = new CultureInfo("en-US");
      try
      {
        // A neutral tag such as "fr" becomes a specific culture such as fr-FR; an unknown tag or a
        // missing language list throws, and the catch keeps the en-US default.
        if(request.UserLanguages.Length > 0)
        {
          define = CultureInfo.CreateSpecificCulture(request.UserLanguages[0]);
        }
      }
      catch(Exception)
      {
      }
      return define;
    }

    public static string ModulePermissionDeniedMsg
    {
      // The {0} placeholder must be filled with String.Format, for example with the name of the
      // module being accessed.
      get { return "Permission denied attempting to access the {0}. Please enter your credentials below and log in."; }
    }

    public static string LinkPermissionDeniedMsg
    {
      get { return "Permission denied attempting to follow this link. Please enter your credentials below and log in."; }
    }

    public static string SitePermissionDeniedMsg
    {
      get { return "Permission denied. You must log in to access this site. Please enter your credentials below and log in."; }
    }
  }
}
