/*
 * Reads a schedule's BacnetScheduleData object from ASP.NET session state, stored under the
 * schedule ID plus a fixed suffix. The out-parameter overload reports failure as false with a
 * message, and the single-argument overload calls it and turns any failure into an exception.
 */
using System;
using System.Web.SessionState;

using BacnetScheduleData = NortaZo.TC.WebPortal.ScheduleViewer.BacnetScheduleData;

namespace NortaZo.TC.WebPortal
{
    // Extension methods for HttpSessionState
    public static class SessionExtensions
    {

        public static Boolean GetScheduleData(this HttpSessionState session, string scheduleId, out BacnetScheduleData scheduleData, out string errorMessage)
        {
            try
            {
                // The as cast gives null both when the key is absent and when it holds some other
                // type, so both cases end with the not-found message.
                scheduleData = session[scheduleId + ".ScheduleViewerScheduleData"]
                    as BacnetScheduleData;
                if (scheduleData == null)
                {
                    errorMessage = "No data found for schedule ID " + scheduleId;
                    return false;
                }

                errorMessage = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                scheduleData = null;
                errorMessage = ex.ToString();
                return false;
            }
        }

        public static BacnetScheduleData GetScheduleData(this HttpSessionState session, string scheduleId)
        {
            string errorMessage = string.Empty;
            BacnetScheduleData scheduleData = null;

            // Throws a plain Exception carrying either the not-found text or the full text of the
            // exception caught by the first overload.
            if (!session.GetScheduleData(scheduleId, out scheduleData, out errorMessage))
                throw new Exception(errorMessage);

            return scheduleData;
        }
    }
}
