/*
 * Carries the chosen effective date range to MySchedulePropertiesChangedEvent handlers.
 */
using System;
using System.Web;
using NortaZo.TC.BACGlobals;

namespace NortaZo.TC.WebPortal
{
    public class MySchedulePropertiesChangedEventArgs : EventArgs
    {
        public BACnetDateRange EffectivePeriod
        {
            get;
            set;
        }
    }
}
