/*
 * Builds the all-point and commissioning reports from the per-service snapshot tables
 * bacnet_all_point and kmd_all_point, and reads the snapshot's date, schedule and status from
 * all_point_report. Each public report method only picks a WHERE condition and hands it, with the
 * searches or device, to bacnetPoints or kmdPoints, which add the shared columns, filters and
 * ordering. Overloads without a search pass "*" or ALL_DEVICES. Conditions are spliced into the
 * SQL text, while searches, ids and the priority are bound as parameters.
 */
using System;
using System.Data;
using NortaZo.TC.Globals;

namespace NortaZo.TC.DAL
{
    public partial class SqlServerData2005 : IReportData, IDeviceNetworkData
    {
        /// <summary>
        /// Sentinel device instance that kmdPoints reads as no device filter.
        /// </summary>
        private const int ALL_DEVICES = -1;
        private const string KMD_INPUTS_AND_OUTPUTS = "point_type IN (35, 36)"; // KMDObjectType INPUT, OUTPUT

        public DateTime GetReportDataDate(int serviceId)
        {
            // DateTime.MinValue is the fallback handed to get.
            return get("SELECT report_date FROM all_point_report WHERE service_id = @p0", DateTime.MinValue, serviceId);
        }

        public ReportingDataset.BACnet_AllPointDataTable getAllPointReportData(int serviceId)
        {
            // "*" is the match-all search, which likePattern turns into %.
            return getAllPointReportData(serviceId, "*", "*");
        }

        public ReportingDataset.BACnet_AllPointDataTable getAllPointReportData(int serviceId, string deviceSearch, string objectSearch)
        {
            // "true" keeps every point. The priority 0 is bound as @p4 but read only by the
            // override condition.
            return bacnetPoints("true", serviceId, deviceSearch, objectSearch, 0);
        }

        public ReportingDataset.BACnet_AllPointDataTable getOutOfServiceReportData(int serviceId)
        {
            return getOutOfServiceReportData(serviceId, "*", "*");
        }

        public ReportingDataset.BACnet_AllPointDataTable getOutOfServiceReportData(int serviceId, string deviceSearch, string objectSearch)
        {
            return bacnetPoints("out_of_service", serviceId, deviceSearch, objectSearch, 0);
        }

        public ReportingDataset.BACnet_AllPointDataTable getRunTimeReportData(int serviceId)
        {
            return getRunTimeReportData(serviceId, "*", "*");
        }

        public ReportingDataset.BACnet_AllPointDataTable getRunTimeReportData(int serviceId, string deviceSearch, string objectSearch)
        {
            return bacnetPoints("run_time IS NOT NULL", serviceId, deviceSearch, objectSearch, 0);
        }

        /// <summary>The objects commanded at the priority given (1-16).</summary>
        public ReportingDataset.BACnet_AllPointDataTable getOverrideReportData(int serviceId, int priority)
        {
            return getOverrideReportData(serviceId, "*", "*", priority);
        }

        public ReportingDataset.BACnet_AllPointDataTable getOverrideReportData(int serviceId, string deviceSearch, string objectSearch, int priority)
        {
            // PostgreSQL arrays start at 1, so priority 8 tests priority_array[8] directly.
            return bacnetPoints("priority_array[@p4] IS NOT NULL", serviceId, deviceSearch, objectSearch, priority);
        }

        public ReportingDataset.KMD_AllPointDataTable getKmdAllPointReportData(int serviceId)
        {
            // ALL_DEVICES makes kmdPoints read every device of the service.
            return getKmdAllPointReportData(serviceId, ALL_DEVICES);
        }

        public ReportingDataset.KMD_AllPointDataTable getKmdAllPointReportData(int serviceId, int deviceInstance)
        {
            return kmdPoints(new ReportingDataset.KMD_AllPointDataTable(), "true", serviceId, deviceInstance);
        }

        public ReportingDataset.KMD_AllPointDataTable getKmdDecomReportData(int serviceId)
        {
            return ReadKmdDecomReportData(serviceId, ALL_DEVICES);
        }

        public ReportingDataset.KMD_AllPointDataTable ReadKmdDecomReportData(int serviceId, int deviceInstance)
        {
            return kmdPoints(new ReportingDataset.KMD_AllPointDataTable(), "decommissioned", serviceId, deviceInstance);
        }

        public ReportingDataset.KMD_AllPointDataTable getKmdManualReportData(int serviceId)
        {
            return ReadKmdManualReportData(serviceId, ALL_DEVICES);
        }

        public ReportingDataset.KMD_AllPointDataTable ReadKmdManualReportData(int serviceId, int deviceInstance)
        {
            return kmdPoints(new ReportingDataset.KMD_AllPointDataTable(), "manual", serviceId, deviceInstance);
        }

        /// <summary>The long commissioning report: every point.</summary>
        public ReportingDataset.KMD_CommissionDataTable getKmdCommissionReportData(int serviceId)
        {
            return getKmdCommissionReportData(serviceId, ALL_DEVICES);
        }

        public ReportingDataset.KMD_CommissionDataTable getKmdCommissionReportData(int serviceId, int deviceInstance)
        {
            // Same condition as the all-point report; kmdPoints picks the commissioning columns
            // from the table's type.
            return kmdPoints(new ReportingDataset.KMD_CommissionDataTable(), "true", serviceId, deviceInstance);
        }

        /// <summary>The short commissioning report: the inputs and outputs only.</summary>
        public ReportingDataset.KMD_CommissionDataTable getKmdCommissionReportDataShort(int serviceId)
        {
            return getKmdCommissionReportDataShort(serviceId, ALL_DEVICES);
        }

        public ReportingDataset.KMD_CommissionDataTable getKmdCommissionReportDataShort(int serviceId, int deviceInstance)
        {
            return kmdPoints(new ReportingDataset.KMD_CommissionDataTable(), KMD_INPUTS_AND_OUTPUTS, serviceId, deviceInstance);
        }

        public ReportingDataset.KMD_CommissionDataTable GetKmdCommissionReportData2(int serviceId)
        {
            return getKmdCommissionReportData(serviceId);
        }

        public ReportingDataset.KMD_CommissionDataTable GetKmdCommissionReportData21(int serviceId, int deviceInstance)
        {
            return getKmdCommissionReportData(serviceId, deviceInstance);
        }

        /// <summary>The service's snapshot schedule, null when it has none.</summary>
        public TORDAVEXReportSchedule getAllPointsReportSchedule(int serviceId)
        {
            DataTable schedule = new DataTable();
            // A null schedule_weekly is what marks a service without a schedule.
            fill(schedule, "SELECT schedule_weekly, schedule_day, schedule_hour, schedule_minute FROM all_point_report WHERE service_id = @p0 AND schedule_weekly IS NOT NULL", serviceId);
            if (schedule.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = schedule.Rows[0];
            // For a weekly schedule, schedule_day is a DayOfWeek, 0 Sunday to 6 Saturday; for a
            // monthly one, it is the day of the month. The (int) unboxing casts need integer
            // columns.
            if ((bool)row["schedule_weekly"])
            {
                return new TORDAVEXReportWeeklySchedule(serviceId, (int)row["schedule_hour"], (int)row["schedule_minute"], (DayOfWeek)(int)row["schedule_day"]);
            }
            return new TORDAVEXReportMonthlySchedule(serviceId, (int)row["schedule_hour"], (int)row["schedule_minute"], (int)row["schedule_day"]);
        }

        public void getDeviceListByserviceID(DataTable devices, int serviceId)
        {
            // UNION drops duplicate (name, instance) pairs across the two tables. The first
            // SELECT's aliases name the columns, and ORDER BY 2 sorts by instance.
            fill(devices, "SELECT device_name AS \"Name\", device_instance AS \"InstanceID\" FROM bacnet_all_point WHERE service_id = @p0 "
                + "UNION SELECT device_name, device_instance FROM kmd_all_point WHERE service_id = @p0 ORDER BY 2", serviceId);
        }

        public void GetReportExportSettings(out ReportExportSettings settings, out string errorMessage)
        {
            // Both outputs are set before the try, so they hold valid values even when reading
            // fails.
            settings = new ReportExportSettings();
            errorMessage = string.Empty;
            try
            {
                DataTable reports = new DataTable();
                fill(reports, "SELECT report, flags FROM report_export");
                foreach (DataRow report in reports.Rows)
                {
                    // A report name read twice keeps its last flags. On an error, settings hold
                    // the rows read before it, and the message is returned instead of an
                    // exception.
                    settings[(string)report["report"]] = (ReportExportFlags)(int)report["flags"];
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
        }

        /// <summary>The protocol of a BACnet or KMD protocol data service (numbered as its service type).</summary>
        public TORDAVEXProtocolType ReadServiceProtocolType(int serviceId)
        {
            TORDAVEXServiceType serviceType = (TORDAVEXServiceType)get("SELECT service_type FROM service WHERE id = @p0", 0, serviceId);
            if (serviceType != TORDAVEXServiceType.BACnetService && serviceType != TORDAVEXServiceType.KMDService)
            {
                throw new InvalidOperationException("Service " + serviceId + " is no BACnet or KMD protocol data service.");
            }
            // The cast relies on TORDAVEXProtocolType numbering BACnet and KMD as
            // TORDAVEXServiceType does.
            return (TORDAVEXProtocolType)serviceType;
        }

        public void GetPdsServiceList(DataTable services)
        {
            // The LEFT JOIN keeps services that never had a snapshot, shown with State 0, an empty
            // Error, Percent "0" and a null ReportDate. Percent is sent as text.
            fill(services, "SELECT s.id AS \"ServiceID\", s.name AS \"Name\", s.service_type AS \"ProtocolType\", coalesce(r.state, 0) AS \"State\", "
                + "coalesce(r.error, '') AS \"Error\", coalesce(r.percent, 0)::text AS \"Percent\", r.report_date AS \"ReportDate\" "
                + "FROM service s LEFT JOIN all_point_report r ON r.service_id = s.id WHERE s.service_type IN (@p0, @p1) ORDER BY s.id",
                (int)TORDAVEXServiceType.BACnetService, (int)TORDAVEXServiceType.KMDService);
        }

        // The BACnet points of the service's snapshot that meet condition and the searches; @p4 is priority.
        private ReportingDataset.BACnet_AllPointDataTable bacnetPoints(string condition, int serviceId, string deviceSearch, string objectSearch, int priority)
        {
            ReportingDataset.BACnet_AllPointDataTable points = new ReportingDataset.BACnet_AllPointDataTable();
            // A device search matches when its trimmed text equals the instance number, so "12"
            // finds only instance 12, or when likePattern of it matches the name; "*" becomes %,
            // which matches every non-null name. Priority is the lowest array index holding a
            // value, that is the highest active priority, or null when there is none. RunTimeHours
            // turns seconds into hours to one decimal, so 5400 gives 1.5.
            fill(points, "SELECT device_instance AS \"DeviceInstance\", device_name AS \"DeviceName\", object_id AS \"ObjectID\", object_name AS \"ObjectName\", "
                + "present_value AS \"PresentValue\", (SELECT min(i) FROM generate_subscripts(priority_array, 1) i WHERE priority_array[i] IS NOT NULL) AS \"Priority\", "
                + "out_of_service AS \"OutOfService\", round(run_time / 3600.0, 1)::float8 AS \"RunTimeHours\" FROM bacnet_all_point "
                + "WHERE service_id = @p0 AND (device_instance::text = @p1 OR device_name ILIKE @p2) AND (object_id ILIKE @p3 OR object_name ILIKE @p3) AND "
                + condition + " ORDER BY device_instance, object_name",
                serviceId, deviceSearch.Trim(), likePattern(deviceSearch), likePattern(objectSearch), priority);
            return points;
        }

        // The KMD points of the service's snapshot (of one device, or ALL_DEVICES) that meet condition, as the table's columns.
        private T kmdPoints<T>(T points, string condition, int serviceId, int deviceInstance) where T : DataTable
        {
            // The commissioning table gets Mode and Status as text and no instance; every other
            // table gets the instance and the raw manual and decommissioned flags.
            string columns = points is ReportingDataset.KMD_CommissionDataTable
                ? "device_name AS \"DeviceName\", point_id AS \"PointID\", point_name AS \"PointName\", present_value AS \"PresentValue\", units AS \"Units\", "
                    + "CASE WHEN manual THEN 'Manual' ELSE 'Auto' END AS \"Mode\", CASE WHEN decommissioned THEN 'Decommissioned' ELSE 'Commissioned' END AS \"Status\""
                : "device_instance AS \"DeviceInstance\", device_name AS \"DeviceName\", point_id AS \"PointID\", point_name AS \"PointName\", "
                    + "present_value AS \"PresentValue\", units AS \"Units\", manual AS \"Manual\", decommissioned AS \"Decommissioned\"";
            // @p1 = -1 turns the device filter off. The sentinel is part of the SQL text, and the
            // device is a parameter.
            fill(points, "SELECT " + columns + " FROM kmd_all_point WHERE service_id = @p0 AND (@p1 = " + ALL_DEVICES + " OR device_instance = @p1) AND "
                + condition + " ORDER BY device_instance, point_name", serviceId, deviceInstance);
            return points;
        }

        // A search as an ILIKE pattern: * is any text, everything else is itself.
        private static string likePattern(string search)
        {
            // Backslashes are doubled first so the escapes added next stay single. Then % and _
            // match only themselves and * becomes %, so "AHU_1*" gives "AHU\_1%", with backslash
            // as ILIKE's default escape.
            return search.Trim().Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_").Replace('*', '%');
        }
    }
}
