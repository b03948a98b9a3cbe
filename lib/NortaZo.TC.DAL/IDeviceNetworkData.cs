namespace NortaZo.TC.DAL
{
    /// <summary>
    /// Devices and networks of the site database.
    /// </summary>
    public partial interface IDeviceNetworkData
    {
    }
}
