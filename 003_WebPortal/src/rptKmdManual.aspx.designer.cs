namespace NortaZo.TC.WebPortal
{

    public partial class rptKmdManual
    {

        protected global::System.Web.UI.WebControls.Literal buttonRow;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.DropDownList ddlDeviceList;

        protected global::System.Web.UI.WebControls.Button bView;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;

        protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;
    }
}
