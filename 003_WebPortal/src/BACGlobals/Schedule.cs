/*
 * Holds one schedule entry as a plain data object: a period entry saying when it applies, a text
 * tag naming the kind of that period, a priority and a list of appointments. The constructor
 * copies its four arguments through the properties without checks, so every field default is
 * overwritten, even by null.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace NortaZo.TC.BACGlobals
{
    public class Schedule : IDtoScheduleBACnetPeriodEntry
    {
        /// <summary>
        /// The defaults are an empty date entry, "BACDate" and priority 1, but the only constructor
        /// replaces each of them.
        /// </summary>
        protected IDtoScheduleBACnetPeriodEntry m_datePeriodEntry = new ScheudleBACnetDate();
        protected string m_datePeriodType = "BACDate";
        protected byte m_priority = 1;
        protected List<AppointmentInfo> m_appointments = new List<AppointmentInfo>();

        public Schedule( IDtoScheduleBACnetPeriodEntry periodEntry, string datePeriodType, byte priority, List<AppointmentInfo> appointments )
        {
            this.PeriodEntry     = periodEntry;
            this.DatePeriodType  = datePeriodType;
            this.Priority        = priority;
            this.Appointments    = appointments;
        }

        public IDtoScheduleBACnetPeriodEntry PeriodEntry
        {
            get { return m_datePeriodEntry; }
            set { m_datePeriodEntry = value; }
        }

        public string DatePeriodType
        {
            get { return m_datePeriodType; }
            set { m_datePeriodType = value; }
        }

        public Byte Priority
        {
            get { return m_priority; }
            set { m_priority = value; }
        }

        public List<AppointmentInfo> Appointments
        {
            get {return m_appointments;}
            set {m_appointments = value;}
        }

    }
}
