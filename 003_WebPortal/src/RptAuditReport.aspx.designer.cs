namespace NortaZo.TC.WebPortal
{
    public partial class RptAuditReport
    {
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.DropDownList ddlDeviceList;
        protected global::System.Web.UI.WebControls.Button bView;
        protected global::System.Web.UI.WebControls.Panel pSearch;
        protected global::System.Web.UI.WebControls.Label lSearch1;
        protected global::System.Web.UI.WebControls.TextBox tSearch1;
        protected global::System.Web.UI.WebControls.Image iStartDate;
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender2;
        protected global::System.Web.UI.WebControls.Label LEndDate2;
        protected global::System.Web.UI.WebControls.TextBox tEndDate;
        protected global::System.Web.UI.WebControls.Image iEndDate;
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender1;
        protected global::System.Web.UI.WebControls.Button btnRefresh;
        protected global::System.Web.UI.WebControls.CheckBox CheckBox1;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;
    }
}
