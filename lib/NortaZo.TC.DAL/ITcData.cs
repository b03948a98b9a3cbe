namespace NortaZo.TC.DAL
{
    /// <summary>
    /// The site database as the portal sees it: every part the pages cast it to.
    /// </summary>
    public partial interface ITcData : ISecurityData, ISiteData, IReportData, IDeviceNetworkData, IAuditDal
    {
    }
}
