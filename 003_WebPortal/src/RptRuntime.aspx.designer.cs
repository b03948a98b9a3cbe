namespace NortaZo.TC.WebPortal
{
    public partial class RptRuntime
    {
        protected global::System.Web.UI.WebControls.Literal buttonRow;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::Telerik.Web.UI.RadComboBox radDeviceList;

        protected global::System.Web.UI.WebControls.Label lblObject;

        protected global::Telerik.Web.UI.RadTextBox radObject;

        protected global::System.Web.UI.WebControls.Button bView;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;

        protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;
    }
}
