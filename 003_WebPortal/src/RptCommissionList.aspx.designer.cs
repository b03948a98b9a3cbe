namespace NortaZo.TC.WebPortal
{
    public partial class RptCommissionList
    {
        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.DropDownList ddlDeviceList;

        protected global::System.Web.UI.WebControls.Button bView;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;

        protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;
    }
}
