namespace NortaZo.TC.Globals
{
    /// <summary>
    /// The part of TotalControl an audit log entry comes from (its service type); the value is stored in audit_log.module.
    /// </summary>
    public enum TordavexModule
    {
        WebPortal = 1,
        Web_Administration = 2,
        DataPoint = 3
    }
}
