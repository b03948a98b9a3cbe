using System;
using System.Data;
using NortaZo.TC.Globals;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// The all-point reports: the points of each protocol data service's last snapshot, as each report selects them.
    /// A device search is an instance number or a device name, an object search an object's name or mnemonic; both may
    /// hold * wildcards, and "*" alone selects all.
    /// </summary>
    public partial interface IReportData
    {
        DateTime GetReportDataDate(int serviceId);
        ReportingDataset.BACnet_AllPointDataTable getAllPointReportData(int serviceId);
        ReportingDataset.BACnet_AllPointDataTable getAllPointReportData(int serviceId, string deviceSearch, string objectSearch);
        ReportingDataset.BACnet_AllPointDataTable getOutOfServiceReportData(int serviceId);
        ReportingDataset.BACnet_AllPointDataTable getOutOfServiceReportData(int serviceId, string deviceSearch, string objectSearch);
        ReportingDataset.BACnet_AllPointDataTable getRunTimeReportData(int serviceId);
        ReportingDataset.BACnet_AllPointDataTable getRunTimeReportData(int serviceId, string deviceSearch, string objectSearch);
        ReportingDataset.BACnet_AllPointDataTable getOverrideReportData(int serviceId, int priority);
        ReportingDataset.BACnet_AllPointDataTable getOverrideReportData(int serviceId, string deviceSearch, string objectSearch, int priority);
        ReportingDataset.KMD_AllPointDataTable getKmdAllPointReportData(int serviceId);
        ReportingDataset.KMD_AllPointDataTable getKmdAllPointReportData(int serviceId, int deviceInstance);
        ReportingDataset.KMD_AllPointDataTable getKmdDecomReportData(int serviceId);
        ReportingDataset.KMD_AllPointDataTable ReadKmdDecomReportData(int serviceId, int deviceInstance);
        ReportingDataset.KMD_AllPointDataTable getKmdManualReportData(int serviceId);
        ReportingDataset.KMD_AllPointDataTable ReadKmdManualReportData(int serviceId, int deviceInstance);
        ReportingDataset.KMD_CommissionDataTable getKmdCommissionReportData(int serviceId);
        ReportingDataset.KMD_CommissionDataTable getKmdCommissionReportData(int serviceId, int deviceInstance);
        ReportingDataset.KMD_CommissionDataTable getKmdCommissionReportDataShort(int serviceId);
        ReportingDataset.KMD_CommissionDataTable getKmdCommissionReportDataShort(int serviceId, int deviceInstance);
        ReportingDataset.KMD_CommissionDataTable GetKmdCommissionReportData2(int serviceId);
        ReportingDataset.KMD_CommissionDataTable GetKmdCommissionReportData21(int serviceId, int deviceInstance);
        TORDAVEXReportSchedule getAllPointsReportSchedule(int serviceId);
    }

    public partial interface IDeviceNetworkData
    {
        /// <summary>The devices (columns Name, InstanceID) of the service's last snapshot.</summary>
        void getDeviceListByserviceID(DataTable devices, int serviceId);
    }

    public partial interface ISiteData
    {
        void GetReportExportSettings(out ReportExportSettings settings, out string errorMessage);
        TORDAVEXProtocolType ReadServiceProtocolType(int serviceId);

        /// <summary>
        /// The BACnet and KMD protocol data services and where their snapshots stand: columns ServiceID, Name,
        /// ProtocolType (TORDAVEXProtocolType), State (AllPointReportState), Error, Percent, ReportDate.
        /// </summary>
        void GetPdsServiceList(DataTable services);
    }
}
