using System;

namespace NortaZo.TC.Globals
{
    /// <summary>
    /// Asks the System Monitor to delete the audit log entries older than PurgeDateTime; answered by
    /// <see cref="TordavexResponsePurgeExportAuditLogStatus"/> telling what was in progress when it came.
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestPurgeAuditLog : Request
    {
        public TORDAVEXRequestPurgeAuditLog(int serviceID, DateTime purgeDateTime)
            : base(serviceID)
        {
            PurgeDateTime = purgeDateTime;
        }

        public DateTime PurgeDateTime { get; }
    }

    /// <summary>
    /// Asks the System Monitor to stop the purge in progress after its current step.
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestCancelPurgeAuditLog : Request
    {
        public TORDAVEXRequestCancelPurgeAuditLog(int serviceID)
            : base(serviceID)
        {
        }
    }

    /// <summary>
    /// Asks the System Monitor how the audit log purge and export stand.
    /// </summary>
    [Serializable]
    public class TordavexRequestGetPurgeExportAuditLogStatus : Request
    {
        public TordavexRequestGetPurgeExportAuditLogStatus(int serviceID)
            : base(serviceID)
        {
        }
    }

    /// <summary>
    /// Tells the System Monitor an audit log export is (still) running, so no purge starts meanwhile; answered by success,
    /// or by the status when a purge is in progress.
    /// </summary>
    [Serializable]
    public class TordavexRequestUpdateAuditLogExportTime : Request
    {
        public TordavexRequestUpdateAuditLogExportTime(int serviceID)
            : base(serviceID)
        {
        }
    }

    /// <summary>
    /// Tells the System Monitor the audit log export has ended.
    /// </summary>
    [Serializable]
    public class TordavexRequestResetAuditLogExportTime : Request
    {
        public TordavexRequestResetAuditLogExportTime(int serviceID)
            : base(serviceID)
        {
        }
    }

    [Serializable]
    public class TordavexResponsePurgeExportAuditLogStatus : TORDAVEXResponse
    {
        public TordavexResponsePurgeExportAuditLogStatus(Request clientRequest, bool isExportInProgress, bool isPurgeInProgress,
            string lastPurgeStatus, DateTime purgeDateTime, uint currentStep, uint totalSteps)
            : base(clientRequest)
        {
            IsExportInProgress = isExportInProgress;
            IsPurgeInProgress = isPurgeInProgress;
            LastPurgeStatus = lastPurgeStatus;
            PurgeDateTime = purgeDateTime;
            CurrentStep = currentStep;
            TotalSteps = totalSteps;
        }

        public bool IsExportInProgress { get; }

        public bool IsPurgeInProgress { get; }

        /// <summary>How the last purge ended, or how the one in progress stands.</summary>
        public string LastPurgeStatus { get; }

        /// <summary>The date the purge in progress deletes the entries before.</summary>
        public DateTime PurgeDateTime { get; }

        public uint CurrentStep { get; }

        public uint TotalSteps { get; }
    }
}
