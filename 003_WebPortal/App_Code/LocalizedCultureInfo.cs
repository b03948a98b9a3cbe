using System;
using System.Globalization;

namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// Dates as the user's browser culture writes them.
    /// </summary>
    public static class LocalizedCultureInfo
    {
        public static DateTime GetDateFromString(string date, CultureInfo culture)
        {
            return DateTime.Parse(date, culture);
        }
    }
}
