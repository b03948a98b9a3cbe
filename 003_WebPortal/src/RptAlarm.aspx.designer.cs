namespace NortaZo.TC.WebPortal
{
    public partial class RptAlarm
    {
        protected global::System.Web.UI.ScriptManagerProxy ScriptManagerProxy1;
        protected global::System.Web.UI.UpdateProgress UpdateProgress1;
        protected global::System.Web.UI.WebControls.CustomValidator cvALReport;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Telerik.Web.UI.RadDateTimePicker ALRStartDateCalendar;
        protected global::System.Web.UI.WebControls.HiddenField HfRStartDate;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Telerik.Web.UI.RadDateTimePicker ALREndDateCalendar;
        protected global::System.Web.UI.WebControls.HiddenField HfREndDate;
        protected global::System.Web.UI.WebControls.Button bView;
        protected global::System.Web.UI.WebControls.Panel pError;
        protected global::System.Web.UI.WebControls.TextBox TextBoxErrorTitle;
        protected global::System.Web.UI.WebControls.TextBox TextBoxErrorMessage;
        protected global::System.Web.UI.WebControls.Label errTextPH;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;
    }
}
