using System;
using System.Collections.Generic;
using System.ComponentModel;
using NortaZo.TC.Globals;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// The audit log: entries are written, searched (user "*", service type -1, phrase, device and object "*" mean any)
    /// and read a page at a time, most recent first or oldest first.
    /// </summary>
    public partial interface IAuditDal
    {
        bool CreateAuditLogAction(DateTime date, TordavexModule module, string userName, string message, ref string errorMessage);
        bool GetPageCountTimePeriod(int count, string userName, int serviceType, DateTime startDate, DateTime endDate, string phrase,
            ref int pageCount, ref DateTime firstDate, ref DateTime lastDate, ref string errorMessage);
        bool GetPageCountTimePeriodWithDeviceOption(int count, string userName, int serviceType, DateTime startDate, DateTime endDate, string phrase,
            string deviceSearch, string objectSearch, ref int pageCount, ref DateTime firstDate, ref DateTime lastDate, ref string errorMessage);
        bool ReadAuditLogData(int count, string userName, int serviceType, DateTime startDate, DateTime endDate, string phrase,
            bool mostRecentFirst, bool next, int refAuditId, DateTime refDate, int jumpToPage, ref BindingList<AuditLogReportObject> reportList, ref string errorMessage);
        bool ReadAuditLogDataWithDeviceOption(int count, string userName, int serviceType, DateTime startDate, DateTime endDate, string phrase,
            string deviceSearch, string objectSearch, bool mostRecentFirst, bool next, int refAuditId, DateTime refDate, int jumpToPage,
            ref BindingList<AuditLogReportObject> reportList, ref string errorMessage);
    }

    public partial interface IReportData
    {
        /// <summary>The audit report of all entries; withDetails adds each entry's details after it.</summary>
        ReportingDataset.AuditReportDataTable ReadGetAuditReportData(bool withDetails);

        /// <summary>The audit report of the entries from startDate to endDate.</summary>
        ReportingDataset.AuditReportDataTable ReadGetAuditReportData1(DateTime startDate, DateTime endDate, bool withDetails);
    }

    public partial interface ISecurityData
    {
        /// <summary>Adds every web user (id, user name) to users.</summary>
        void getUserList(Dictionary<int, string> users);
    }
}
