/*
 * Writes and reads the audit log, whose top-level entries (parent_id null) carry their details as
 * child rows pointing to them. The page-count method and the page reader apply AUDIT_SEARCH with
 * the same seven arguments, so counts and pages agree. A page is fetched in two steps: first the
 * ids of its entries, then those entries with all their details, which auditRow turns into report
 * objects. The printed reports use auditReport and the same mapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using NortaZo.TC.Globals;

namespace NortaZo.TC.DAL
{
    public partial class SqlServerData2005 : IAuditDal
    {
        // The entries (p) that match the search @p0..@p6: user, service type, start, end, phrase, device, object.
        // Phrase, device and object match the entry or one of its details, in part and ignoring case.
        private const string AUDIT_SEARCH = " FROM audit_log p WHERE p.parent_id IS NULL AND (@p0 = '*' OR p.user_name ILIKE @p0)"
            + " AND (@p1 = -1 OR p.module = @p1) AND p.log_time BETWEEN @p2 AND @p3"
            + " AND EXISTS (SELECT 1 FROM audit_log c WHERE (c.id = p.id OR c.parent_id = p.id)"
            + " AND (@p4 = '*' OR c.message ILIKE '%' || @p4 || '%')"
            + " AND (@p5 = '*' OR c.device_name ILIKE '%' || @p5 || '%') AND (@p6 = '*' OR c.object_name ILIKE '%' || @p6 || '%'))";

        /// <summary>
        /// service reads "name (id)", and is null when the entry has no service, since the LEFT
        /// JOIN leaves s.name null and || then yields null.
        /// </summary>
        private const string AUDIT_ROW = "SELECT a.id, a.parent_id, a.log_time, a.module, a.user_name, a.device_name, a.object_name, a.message,"
            + " s.name || ' (' || s.id || ')' AS service FROM audit_log a LEFT JOIN service s ON s.id = a.service_id ";

        public bool CreateAuditLogAction(DateTime date, TordavexModule module, string userName, string message, ref string errorMessage)
        {
            try
            {
                // module is stored as its int value, and auditRow turns it back into a
                // TordavexModule.
                scalar("INSERT INTO audit_log (log_time, module, user_name, message) VALUES (@p0, @p1, @p2, @p3)", date, (int)module, userName, message);
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        public bool GetPageCountTimePeriod(int count, string userName, int serviceType, DateTime startDate, DateTime endDate, string phrase,
            ref int pageCount, ref DateTime firstDate, ref DateTime lastDate, ref string errorMessage)
        {
            return GetPageCountTimePeriodWithDeviceOption(count, userName, serviceType, startDate, endDate, phrase, "*", "*", ref pageCount, ref firstDate, ref lastDate, ref errorMessage);
        }

        /// <summary>
        /// The number of pages of count entries the search finds, and the time of its first and last entry.
        /// </summary>
        public bool GetPageCountTimePeriodWithDeviceOption(int count, string userName, int serviceType, DateTime startDate, DateTime endDate, string phrase,
            string deviceSearch, string objectSearch, ref int pageCount, ref DateTime firstDate, ref DateTime lastDate, ref string errorMessage)
        {
            try
            {
                DataTable result = new DataTable();
                fill(result, "SELECT count(*), min(p.log_time), max(p.log_time)" + AUDIT_SEARCH, userName, serviceType, startDate, endDate, phrase, deviceSearch, objectSearch);
                long entries = (long)result.Rows[0][0];
                // Rounds up: 45 entries at 20 a page give (45 + 19) / 20 = 3 pages. A count of 0
                // throws DivideByZeroException, which the catch turns into false.
                pageCount = (int)((entries + count - 1) / count);
                // With no entries, min and max are DBNull, so firstDate and lastDate keep what the
                // caller passed in.
                if (entries > 0)
                {
                    firstDate = (DateTime)result.Rows[0][1];
                    lastDate = (DateTime)result.Rows[0][2];
                }
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        public bool ReadAuditLogData(int count, string userName, int serviceType, DateTime startDate, DateTime endDate, string phrase,
            bool mostRecentFirst, bool next, int refAuditId, DateTime refDate, int jumpToPage, ref BindingList<AuditLogReportObject> reportList, ref string errorMessage)
        {
            return ReadAuditLogDataWithDeviceOption(count, userName, serviceType, startDate, endDate, phrase, "*", "*", mostRecentFirst, next, refAuditId, refDate, jumpToPage, ref reportList, ref errorMessage);
        }

        /// <summary>
        /// A page of count entries the search finds, each followed by its details: page jumpToPage, or when that is 0 the
        /// entries next after (or, !next, just before) the entry refAuditId at refDate, in the order asked.
        /// </summary>
        public bool ReadAuditLogDataWithDeviceOption(int count, string userName, int serviceType, DateTime startDate, DateTime endDate, string phrase,
            string deviceSearch, string objectSearch, bool mostRecentFirst, bool next, int refAuditId, DateTime refDate, int jumpToPage,
            ref BindingList<AuditLogReportObject> reportList, ref string errorMessage)
        {
            try
            {
                // Going back reads the other way from the reference and turns the page round.
                bool descending = mostRecentFirst == (next || jumpToPage > 0);
                // A page jump reads in the order asked, and next reads on in that order. Going
                // back with newest first reads ascending from the reference, going back oldest
                // first reads descending, and the ids are reversed below.
                string order = descending ? " DESC" : string.Empty;
                // Page 3 at 20 a page skips (3 - 1) * 20 = 40 entries. Otherwise the row
                // comparison takes entries strictly after or before the reference in (log_time,
                // id) order, with the id breaking ties between equal times.
                string page = jumpToPage > 0 ? " OFFSET " + (jumpToPage - 1) * count
                    : " AND (p.log_time, p.id) " + (descending ? "<" : ">") + " (@p7, @p8)";
                DataTable parents = new DataTable();
                // The keyset condition must follow AUDIT_SEARCH's WHERE, while OFFSET must follow
                // LIMIT, hence the two placements. refDate and refAuditId are bound as @p7 and @p8
                // even when a page jump leaves them unused.
                fill(parents, "SELECT p.id" + AUDIT_SEARCH + (jumpToPage > 0 ? string.Empty : page) + " ORDER BY p.log_time" + order + ", p.id" + order
                    + " LIMIT " + count + (jumpToPage > 0 ? page : string.Empty),
                    userName, serviceType, startDate, endDate, phrase, deviceSearch, objectSearch, refDate, refAuditId);
                int[] ids = parents.AsEnumerable().Select(r => r.Field<int>(0)).ToArray();
                // Example: newest first and going back reads the 20 entries after the reference
                // oldest first, and reversing puts them newest first like every other page.
                if (descending != mostRecentFirst)
                {
                    Array.Reverse(ids);
                }
                DataTable rows = new DataTable();
                // Loads the page's entries and their direct details in one query, with ANY(@p0)
                // taking the id array.
                fill(rows, AUDIT_ROW + "WHERE a.id = ANY(@p0) OR a.parent_id = ANY(@p0) ORDER BY a.id", ids);
                // Entries have a null parent_id and details the id of their entry, so details[id]
                // yields an entry's details in id order.
                ILookup<int?, DataRow> details = rows.AsEnumerable().ToLookup(r => r.Field<int?>("parent_id"));
                reportList = new BindingList<AuditLogReportObject>();
                // Walks ids rather than rows, so the page keeps the order worked out above. First
                // throws, and the method returns false, if an id from the first query has no row
                // in the second.
                foreach (DataRow parent in ids.Select(id => rows.AsEnumerable().First(r => r.Field<int>("id") == id)))
                {
                    reportList.Add(auditRow(parent, parent, false));
                    foreach (DataRow detail in details[parent.Field<int>("id")])
                    {
                        reportList.Add(auditRow(detail, parent, true));
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// A detail carries its parent's id and time stamp and no user, service or service type,
        /// while an entry gets ParentId 0. The service type is the module's enum name with
        /// underscores shown as spaces.
        /// </summary>
        private static AuditLogReportObject auditRow(DataRow row, DataRow parent, bool isChild)
        {
            return new AuditLogReportObject
            {
                Id = isChild ? -1 : row.Field<int>("id"),
                ParentId = isChild ? parent.Field<int>("id") : 0,
                IsChild = isChild,
                RowTimeStamp = parent.Field<DateTime>("log_time"),
                UserName = isChild ? string.Empty : row.Field<string>("user_name"),
                Service = isChild ? string.Empty : row.Field<string>("service") ?? string.Empty,
                ServiceType = isChild ? string.Empty : ((TordavexModule)row.Field<int>("module")).ToString().Replace('_', ' '),
                DeviceName = row.Field<string>("device_name") ?? string.Empty,
                ObjectName = row.Field<string>("object_name") ?? string.Empty,
                ActionString = row.Field<string>("message")
            };
        }

        public ReportingDataset.AuditReportDataTable ReadGetAuditReportData(bool withDetails)
        {
            return auditReport(withDetails, "true");
        }

        public ReportingDataset.AuditReportDataTable ReadGetAuditReportData1(DateTime startDate, DateTime endDate, bool withDetails)
        {
            return auditReport(withDetails, "e.log_time BETWEEN @p0 AND @p1", startDate, endDate);
        }

        // The entries (e) the condition selects, each followed by its details when asked.
        private ReportingDataset.AuditReportDataTable auditReport(bool withDetails, string condition, params object[] args)
        {
            DataTable rows = new DataTable();
            // e is each row's top-level entry, so the condition filters by the entry's time and a
            // detail is kept exactly when its entry is. Rows come newest entry first, then by a.id
            // within an entry.
            fill(rows, AUDIT_ROW + "JOIN audit_log e ON e.id = coalesce(a.parent_id, a.id) WHERE " + condition
                + (withDetails ? string.Empty : " AND a.parent_id IS NULL") + " ORDER BY e.log_time DESC, e.id DESC, a.id", args);
            ReportingDataset.AuditReportDataTable report = new ReportingDataset.AuditReportDataTable();
            foreach (DataRow row in rows.Rows)
            {
                // Unlike in the viewer, a detail here shows its own log time, since the row is
                // passed as its own parent.
                AuditLogReportObject entry = auditRow(row, row, !row.IsNull("parent_id"));
                // Values are added by position, so this order must match the
                // AuditReportDataTable's columns.
                report.Rows.Add(entry.RowTimeStamp, entry.UserName, entry.ServiceType, entry.Service, entry.DeviceName, entry.ObjectName, entry.ActionString);
            }
            return report;
        }

        public void getUserList(Dictionary<int, string> users)
        {
            DataTable result = new DataTable();
            fill(result, "SELECT id, user_name FROM web_user ORDER BY user_name");
            foreach (DataRow row in result.Rows)
            {
                // Sets by id, so entries already in the dictionary stay and one with the same id
                // is overwritten.
                users[row.Field<int>(0)] = row.Field<string>(1);
            }
        }
    }
}
