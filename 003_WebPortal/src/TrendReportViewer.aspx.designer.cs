namespace NortaZo.TC.WebPortal
{
  public partial class TrendReportViewer
  {
    protected global::System.Web.UI.ScriptManagerProxy ScriptManagerProxy1;
    protected global::System.Web.UI.UpdateProgress UpdateProgress1;
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    protected global::System.Web.UI.WebControls.Label lblDates;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.CustomValidator StartDateValidator;
    protected global::System.Web.UI.WebControls.TextBox tStartDate;
    protected global::AjaxControlToolkit.CalendarExtender CalendarExtender2;
    protected global::System.Web.UI.WebControls.Image iStartDate;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.CustomValidator endDateValidator;
    protected global::System.Web.UI.WebControls.TextBox tEndDate;
    protected global::AjaxControlToolkit.CalendarExtender CalendarExtender1;
    protected global::System.Web.UI.WebControls.Image iEndDate;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.CustomValidator TimeIntervalValidator;
    protected global::System.Web.UI.WebControls.TextBox tTimeInterval;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.WebControls.DropDownList ddTrend;
    protected global::System.Web.UI.WebControls.Button btnViewTrendReport;
    protected global::System.Web.UI.WebControls.DropDownList ddTrendGroup;
    protected global::System.Web.UI.WebControls.Button btnViewGroupReport;
    protected global::System.Web.UI.WebControls.Panel pError;
    protected global::System.Web.UI.WebControls.TextBox TextBoxErrorTitle;
    protected global::System.Web.UI.WebControls.Label TextBoxErrorMessage;
    protected global::System.Web.UI.WebControls.Label errTextPH;
    protected global::System.Web.UI.WebControls.Panel pRowError;
    protected global::System.Web.UI.WebControls.Label lRowCountError;
    protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;
  }
}
