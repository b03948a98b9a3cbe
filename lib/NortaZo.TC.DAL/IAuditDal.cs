namespace NortaZo.TC.DAL
{
    /// <summary>
    /// The audit log of the site database.
    /// </summary>
    public partial interface IAuditDal
    {
    }
}
