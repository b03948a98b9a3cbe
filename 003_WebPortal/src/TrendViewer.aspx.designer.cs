namespace NortaZo.TC.WebPortal
{
  public partial class TrendViewer
  {
    protected global::System.Web.UI.ScriptManagerProxy ScriptManagerProxy1;
    protected global::System.Web.UI.UpdatePanel UpdatePanel7;
    protected global::System.Web.UI.WebControls.CustomValidator DateValidator;
    protected global::System.Web.UI.UpdateProgress UpdateProgress1;
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::Nevron.Chart.WebForm.NChartControl NChartControl1;
    protected global::System.Web.UI.WebControls.GridView ReportViewer1;
    protected global::System.Web.UI.WebControls.ObjectDataSource TrendData1;
    protected global::System.Web.UI.WebControls.Label lChartMessage;
    protected global::System.Web.UI.UpdatePanel UpdatePanel3;
    protected global::System.Web.UI.WebControls.Label lErrorMessage;
    protected global::Telerik.Web.UI.RadLabel QuickViewLabel1;
    protected global::Telerik.Web.UI.RadDropDownList QuickViewList1;
    protected global::System.Web.UI.UpdatePanel UpdatePanel6;
    protected global::System.Web.UI.WebControls.LinkButton lTrendReport;
    protected global::System.Web.UI.WebControls.CheckBox CheckBox1;
    protected global::System.Web.UI.UpdatePanel UpdatePanel2;
    protected global::System.Web.UI.WebControls.Label lStartDate;
    protected global::Telerik.Web.UI.RadDateTimePicker TVStartDateCalendar;
    protected global::System.Web.UI.WebControls.HiddenField HfStartDate;
    protected global::System.Web.UI.UpdatePanel UpdatePanel5;
    protected global::System.Web.UI.Timer Timer1;
    protected global::System.Web.UI.WebControls.LinkButton lTrendRetrieve;
    protected global::System.Web.UI.WebControls.Panel pLoad;
    protected global::System.Web.UI.UpdatePanel UpdatePanel15;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::Telerik.Web.UI.RadDateTimePicker TVEndDateCalendar;
    protected global::System.Web.UI.WebControls.Button btnNow;
    protected global::System.Web.UI.WebControls.HiddenField HfEndDate;
    protected global::System.Web.UI.UpdatePanel UpdatePanel17;
    protected global::System.Web.UI.WebControls.Button btnViewReport;
    protected global::System.Web.UI.WebControls.Button bUpdate;
    protected global::System.Web.UI.UpdatePanel UpdatePanel8;
    protected global::System.Web.UI.WebControls.Button btnExportCSV;
    protected global::System.Web.UI.UpdatePanel UpdatePanel4;
    protected global::System.Web.UI.WebControls.Panel Panel1;
    protected global::System.Web.UI.WebControls.TreeView TreeView1;
  }
}
