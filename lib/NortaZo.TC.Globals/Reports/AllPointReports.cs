using System;

namespace NortaZo.TC.Globals
{
    /// <summary>
    /// Where the all-point snapshot of a protocol data service stands.
    /// </summary>
    public enum AllPointReportState
    {
        Nonexistant = 0,
        None = 1,
        Creating = 2,
        Ready = 3,
        Created = 4,
        Error = 5
    }

    /// <summary>
    /// Asks the System Monitor to take the all-point snapshot of the protocol data service <see cref="ProtocolServiceID"/> now.
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestAllPointsReport : Request
    {
        public TORDAVEXRequestAllPointsReport(int serviceID, int protocolServiceID)
            : base(serviceID)
        {
            ProtocolServiceID = protocolServiceID;
        }

        public int ProtocolServiceID { get; }
    }

    /// <summary>
    /// Asks the System Monitor to stop the snapshot it is taking of the protocol data service <see cref="ProtocolServiceID"/>.
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestCancelAllPointsReport : Request
    {
        public TORDAVEXRequestCancelAllPointsReport(int serviceID, int protocolServiceID)
            : base(serviceID)
        {
            ProtocolServiceID = protocolServiceID;
        }

        public int ProtocolServiceID { get; }
    }

    /// <summary>
    /// When the snapshot of the protocol data service <see cref="ServiceID"/> is taken; hour 0-23.
    /// </summary>
    [Serializable]
    public abstract class TORDAVEXReportSchedule
    {
        protected TORDAVEXReportSchedule(int serviceID, int hour, int minute)
        {
            ServiceID = serviceID;
            Hour = hour;
            Minute = minute;
        }

        public int ServiceID { get; }

        public int Hour { get; }

        public int Minute { get; }
    }

    [Serializable]
    public class TORDAVEXReportWeeklySchedule : TORDAVEXReportSchedule
    {
        public TORDAVEXReportWeeklySchedule(int serviceID, int hour, int minute, DayOfWeek dayOfWeek)
            : base(serviceID, hour, minute)
        {
            DayOfWeek = dayOfWeek;
        }

        public DayOfWeek DayOfWeek { get; }
    }

    [Serializable]
    public class TORDAVEXReportMonthlySchedule : TORDAVEXReportSchedule
    {
        public TORDAVEXReportMonthlySchedule(int serviceID, int hour, int minute, int dayOfMonth)
            : base(serviceID, hour, minute)
        {
            DayOfMonth = dayOfMonth;
        }

        public int DayOfMonth { get; }
    }

    /// <summary>
    /// Asks the System Monitor to take snapshots on the schedule given (replacing the service's schedule).
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestReportSchedule : Request
    {
        public TORDAVEXRequestReportSchedule(int serviceID, TORDAVEXReportSchedule schedule)
            : base(serviceID)
        {
            Schedule = schedule;
        }

        public TORDAVEXReportSchedule Schedule { get; }
    }

    /// <summary>
    /// Asks the System Monitor to take no more scheduled snapshots of the protocol data service <see cref="ProtocolServiceID"/>.
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestClearReportSchedule : Request
    {
        public TORDAVEXRequestClearReportSchedule(int serviceID, int protocolServiceID)
            : base(serviceID)
        {
            ProtocolServiceID = protocolServiceID;
        }

        public int ProtocolServiceID { get; }
    }
}
