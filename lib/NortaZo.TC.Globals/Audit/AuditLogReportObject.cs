using System;

namespace NortaZo.TC.Globals
{
    /// <summary>
    /// One row of the audit log viewer: an entry, or (IsChild) one of the details of the entry ParentId, which have Id -1.
    /// </summary>
    [Serializable]
    public class AuditLogReportObject
    {
        public int Id { get; set; }

        public int ParentId { get; set; }

        public bool IsChild { get; set; }

        public DateTime RowTimeStamp { get; set; }

        public string TimeStampString
        {
            get { return IsChild ? string.Empty : RowTimeStamp.ToString(); }
        }

        public string UserName { get; set; }

        /// <summary>The service the entry is about: "name (ID)".</summary>
        public string Service { get; set; }

        /// <summary>The module (TordavexModule) the entry comes from.</summary>
        public string ServiceType { get; set; }

        public string DeviceName { get; set; }

        public string ObjectName { get; set; }

        public string ActionString { get; set; }
    }
}
