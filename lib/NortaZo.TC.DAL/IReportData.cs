namespace NortaZo.TC.DAL
{
    /// <summary>
    /// Report data of the site database.
    /// </summary>
    public partial interface IReportData
    {
    }
}
