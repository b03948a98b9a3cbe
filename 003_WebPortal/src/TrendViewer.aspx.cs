/*
 * Serves a web page that lets a user pick a trend, or a whole trend group, from a
 * category/group/trend tree and see its stored values over a time window, either as a chart, as a
 * grid of merged timestamped rows, or as a downloaded CSV file. On the first request Page_Load
 * checks module permission, seeds the date pickers, builds the tree and, when the query string
 * names a trend, selects and charts it at once. Later postback handlers re-read the start and end
 * pickers into StartDT/EndDT before drawing, because page fields do not survive between requests.
 * The chart path is setupChart for the time axis, then getTrends or getTrendsByTrendIdAndGroupId
 * for colors, legend entries and series. The grid path is ShowTrendData, which merges trends
 * through GetTrendDT. Session carries the view mode, the "NEWTREND" marker set by query-string
 * links, and the CSV flag that Render reads to send only the file bytes.
 */
using System;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Nevron;
using Nevron.Chart.WebForm;

using Nevron.Chart;
using Nevron.Dom;
using System.Threading;

using NortaZo.TC.Utility;

using System.Globalization;
using Nevron.GraphicsCore;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;
using NortaZo.TC.ServiceClients;
using System.Drawing;
using Nevron.UI.WebForm.Controls;
using Telerik.Web.UI;

namespace NortaZo.TC.WebPortal
{
public partial class TrendViewer : PageBase
{
  /// <summary>
  /// Prefix for this page's Session keys; it is joined with the suffixes "AsData" (view mode) and
  /// "NavigatTrend" (query-string navigation marker).
  /// </summary>
  private const string TREND_VIEWER_DATA = "TrendViewerData_";
  private const string DATE_FORMAT = "G";
  /// <summary>
  /// Row cap passed to each per-trend grid read in GetTrend and applied again to the merged grid
  /// table in TrimRowCount; reaching it sets m_rowsTruncated.
  /// </summary>
  private const int MAXROWS = 64000;
  /// <summary>
  /// Sizes m_COVColumns, bounds the value columns MassageCOVColumns scans (columns 1 to 8), and is
  /// the upper limit of the fallback color search loop.
  /// </summary>
  private const int MAXTRENDS = 8;

  /// <summary>
  /// Cursor into defaultColorList for the fallback color search; reset to 0 at the start of each
  /// chart build and wrapped to 0 when it reaches the list length.
  /// </summary>
  private int defaultColorIndex = 0;
  /// <summary>
  /// ARGB integers filled by loadDefaultColor during OnInit; tried in order when a trend's
  /// configured color is already used in the same chart.
  /// </summary>
  private System.Collections.ArrayList defaultColorList = new ArrayList();
  /// <summary>
  /// Maps a color's ARGB value to the trend ID that first took it in the current chart, so no two
  /// drawn trends share a color; cleared before each build.
  /// </summary>
  private System.Collections.Hashtable usedTrendColor = new System.Collections.Hashtable();
  /// <summary>
  /// Merged grid table produced by GetTrendDT for the current selection and passed to
  /// ShowTrendReport.
  /// </summary>
  private ReportingDataset.BACnet_TrendsDataTable m_trendDT = new ReportingDataset.BACnet_TrendsDataTable();
  /// <summary>
  /// Window bounds for the current request; nearly every handler parses them again from the two
  /// date pickers under the browser culture before use.
  /// </summary>
  private DateTime StartDT;
  private DateTime EndDT;
  /// <summary>
  /// Window copy used by the grid path: ShowTrendData sets both from StartDT/EndDT before GetTrend
  /// reads with them, and DateValidator uses their initial value (the time the page object was
  /// created) to fill an empty picker.
  /// </summary>
  private DateTime m_startTime = DateTime.Now;
  private DateTime m_stopTime = DateTime.Now;

  /// <summary>
  /// Trend IDs of the current selection in display order; position i becomes grid column i + 1 and
  /// m_COVColumns[i].
  /// </summary>
  private System.Collections.ArrayList m_trendIDs;
  /// <summary>
  /// Per grid column flag telling whether that trend stores change-of-value data; GetTrend writes
  /// it and MassageCOVColumns reads it to fill gaps.
  /// </summary>
  private bool[] m_COVColumns = new bool[MAXTRENDS];

  /// <summary>
  /// Set by GetTrend or GetTrendDT when a row cap was reached; ShowTrendReport then shows the
  /// truncation message.
  /// </summary>
  private bool m_rowsTruncated = false;
  /// <summary>
  /// Browser culture and a picker pattern built from its short date and long time patterns, e.g.
  /// "M/d/yyyy h:mm:ss tt" for en-US.
  /// </summary>
  private CultureInfo _cultureInfo;
  private string _datePattern;

  /// <summary>
  /// Holds one on/off pair for a run-time log in the group CSV export: OnTime is set by a "1" row,
  /// OffTime only when a later "0" row parses to a time after the on time, and TheTimeSpan holds
  /// off minus on.
  /// </summary>
  public class CVSExportDataHelper
  {
    public bool OffTime;
    public bool OnTime;
    public string OffTimeStr = "";
    public string OnTimeStr = "";
    public double Duration;
    public TimeSpan TheTimeSpan;

    public CVSExportDataHelper()
    {

    }
  }
  #region View Properties

  /// <summary>
  /// View mode kept in Session as the strings "True" or "False"; a missing key is first written as
  /// "False" and then read as false, so the chart is the default view.
  /// </summary>
  protected bool ViewAsData
  {
    get
    {
      var viewAsDataStr = Session[TREND_VIEWER_DATA + "AsData"];
      if (viewAsDataStr == null)
      {
        ViewAsData = false;
        return false;
      }
      return (string)viewAsDataStr == "True";
    }
    set { Session[TREND_VIEWER_DATA + "AsData"] = value ? "True" : "False"; }
  }

  #endregion

  #region PAGE EVENT HANDLERS

  /// <summary>
  /// Runs on every request; the first request does permission checks, date seeding, tree building
  /// and query-string navigation, while postbacks only restore culture, timeout and placeholder
  /// state before the event handlers run.
  /// </summary>
  protected void Page_Load(object sender, EventArgs e)
  {
    _cultureInfo = Common.GetBrowserCulture(Request);
    // Both pickers parse and display with the same browser pattern, so the text a picker shows can
    // be parsed back with _cultureInfo in the handlers.
    _datePattern = _cultureInfo.DateTimeFormat.ShortDatePattern + " " + _cultureInfo.DateTimeFormat.LongTimePattern;
    TVStartDateCalendar.Culture = _cultureInfo;
    TVEndDateCalendar.Culture = _cultureInfo;
    TVStartDateCalendar.DateInput.DateFormat = _datePattern;
    TVStartDateCalendar.DateInput.DisplayDateFormat = _datePattern;
    TVEndDateCalendar.DateInput.DateFormat = _datePattern;
    TVEndDateCalendar.DateInput.DisplayDateFormat = _datePattern;

    // Reset on every request so Render suppresses page markup only in the request where
    // btnCSV_Click sets the flag to "true"; click handlers run after Load, so a reset here cannot
    // undo that.
    Session["ExportTrendCSVCalled"] = "false";

    if (Page.IsPostBack)
    {
      lErrorMessage.Text = "";     
      // The thread culture drives DateTime.ToString and DataTable.Select date literals in later
      // handlers, so it is set before any handler runs.
      System.Threading.Thread.CurrentThread.CurrentCulture = _cultureInfo;
      ScriptManager scriptManager = (ScriptManager)Master.FindControl("ScriptManager1");
      // Partial postbacks may run long chart reads; the grouped chart builders raise this value
      // further when more than 500000 rows are counted.
      scriptManager.AsyncPostBackTimeout = 90000;

      // With no tree selection and no query-string navigation there is nothing to draw, so the
      // chart and grid are hidden and the placeholder message is shown.
      if (TreeView1.SelectedNode == null && Session[TREND_VIEWER_DATA + "NavigatTrend"] == null)
      {
        NChartControl1.Visible = false;
        ReportViewer1.Visible = false;
        lChartMessage.Visible = true;
      }
    }
    else
    {
      // A visitor who is not logged in may continue only when checkAnonymousMode leaves a "RefID"
      // entry in Session; otherwise the site-level denial redirect is used.
      if (!LoggedIn)
      {
        checkAnonymousMode();

        if (Session["RefID"] == null)
        {
          deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
          return;
        }
      }

      // Without direct TrendViewer module permission the page is still allowed when anonymous
      // access is enabled, the "Anonymous" group exists and that group holds the module
      // permission; a failed lookup or a false answer redirects with the module denial message.
      if (!_dal.hasModulePermissions(TCModules.TrendViewer, UserId)) // check for the permission
      {
        if (!AllowAnonymousAccess)
        {
          deniedModulePermissionRedirect();
          return;
        }
        int anonymousGroupId = -1;
        if (!_dal.GetGroupID("Anonymous", ref anonymousGroupId))
        {
          deniedModulePermissionRedirect();
          return;
        }

        bool permitted = false;
        string reason = string.Empty;
        if (!_dal.DoesGroupHaveModulePermission(anonymousGroupId, TCModules.TrendViewer, ref permitted, ref reason)
          || !permitted)
        {
          deniedModulePermissionRedirect();
          return;
        }
      }

      NChartControl1.Visible = false;
      ReportViewer1.Visible = false;
      lChartMessage.Visible = true;
      System.Threading.Thread.CurrentThread.CurrentCulture = _cultureInfo;

      // End date: an empty picker starts at the current time; a filled one is parsed back under
      // the browser culture.
      if (TVEndDateCalendar.SelectedDate == null)
      {
        EndDT = DateTime.Now;
        TVEndDateCalendar.SelectedDate = EndDT;
      }
      else
      {
        EndDT = DateTime.Parse(TVEndDateCalendar.SelectedDate.Value.ToString(), _cultureInfo);
      }

      // QuickViewList1 values are hour counts and "0" means a custom start; e.g. value "24" with
      // EndDT 10:00 gives StartDT 10:00 the day before. An empty start picker in custom mode gets
      // a 7 hour window, and a preset always overrides whatever the start picker held.
      if (TVStartDateCalendar.SelectedDate == null)
      {
        if (QuickViewList1.SelectedValue != "0")
        {
          TimeSpan frame = new TimeSpan(int.Parse(QuickViewList1.SelectedValue), 0, 0);
          StartDT = EndDT.Subtract(frame);
          TVStartDateCalendar.SelectedDate = StartDT;
        }
        else
        {
          TimeSpan defaultFrame = new TimeSpan(7, 0, 0);
          StartDT = EndDT.Subtract(defaultFrame);
          TVStartDateCalendar.SelectedDate = StartDT;
        }
      }
      else
      {
        if (QuickViewList1.SelectedValue == "0")
        {
          StartDT = DateTime.Parse(TVStartDateCalendar.SelectedDate.Value.ToString(), _cultureInfo);
        }
        else
        {
          TimeSpan frame = new TimeSpan(int.Parse(QuickViewList1.SelectedValue), 0, 0);
          StartDT = EndDT.Subtract(frame);
          TVStartDateCalendar.SelectedDate = StartDT;
        }
      }

      // Trend group IDs read for the user, with duplicates dropped; loadTrendViewer leaves these
      // groups out of the tree, and a query-string link to one of them is denied below.
      List<int> groupsNotAllowedForUsersGroup = new List<int>();

      TrendDS.tsTrendUserGroupDataTable dtUserGroup = new TrendDS.tsTrendUserGroupDataTable();
      _dal.ReadTSTrendUserGroupByUserId(dtUserGroup, UserId);
      foreach (TrendDS.tsTrendUserGroupRow row in dtUserGroup)
      {
        if (!groupsNotAllowedForUsersGroup.Contains(row.trendGroupId))
        {
          groupsNotAllowedForUsersGroup.Add(row.trendGroupId);
        }
      }
      dtUserGroup = null;

      loadTrendViewer(groupsNotAllowedForUsersGroup);
      // The date validator must pass before the query-string link is honored, so an invalid window
      // never reaches the chart code.
      Page.Validate("AllValidators");
      if (Page.IsValid)
      {
        if (Request.QueryString["TrendId"] != null && Request.QueryString["TrendGroupId"] != null)
        {
          string sTrendGroupIdVal = Request.QueryString["TrendGroupId"];
          int trendGroupId = -1;

          // A TrendGroupId that fails to parse becomes 0 and is then checked against the excluded
          // list like any other ID.
          int.TryParse(sTrendGroupIdVal, out trendGroupId);
          if (groupsNotAllowedForUsersGroup.Contains(trendGroupId))
          {

            deniedLinkPermissionRedirect();
            return;
          }
          string trendIdString = Request.QueryString["TrendId"];

          // Detaching the handler keeps the chart from being built a second time through the tree
          // event; showTrendFromStart alone draws it.
          TreeView1.SelectedNodeChanged -= TreeView1_SelectedNodeChanged; // Mono raises it when a node is selected in code
          SetSelectedTrend(sTrendGroupIdVal, trendIdString);
          showTrendFromStart();
          // Marks that the view came from a query-string link; bUpdate_Click and Timer1_Tick then
          // redraw through showTrendFromStart, and choosing a node in the tree clears the marker.
          Session[TREND_VIEWER_DATA + "NavigatTrend"] = "NEWTREND";
        }
      }
    }
    string exportToolTip;
    // The export button state follows the report export settings on every request, so a change in
    // the settings shows up on the next postback.
    btnExportCSV.Enabled = exportable(out exportToolTip);
    btnExportCSV.ToolTip = exportToolTip;
    // The export button sits in UpdatePanel8, which must be updated explicitly for the new state
    // to reach the browser during a partial postback.
    this.UpdatePanel8.Update();
  }


  /// <summary>
  /// trend viewer downloads the numerous numbers needed to export to csv in the btnCSV_Click event handler
  /// and then decides to abort the rest of its running routine by calling ApplicationInstance->CompleteRequest 
  /// Typically, calling Complete Request aborts execution of the current event handler and jumps to the page's
  /// Render method.  However, this contstruct is not able to work properly here because of the way we are trying 
  /// to process Ajax web requests which the user has the inovlevment of having the page reload and run its routines over 
  /// again when there is no way this style can work.
  /// 
  /// so here we check for the condition that we are trying to delivery csv and abort immediatly so that the
  /// output is not gagred up with the rest of the page content.
  /// </summary>
  /// <param name="writer"></param>
  protected override void Render(HtmlTextWriter writer)
  {
    // The flag is stored as the string "true" or "false", which Convert.ToBoolean accepts; on the
    // export request only the buffered CSV bytes are flushed and no page markup is rendered after
    // them.
    bool isCSV = Convert.ToBoolean(Session["ExportTrendCSVCalled"]);
    if (isCSV)
    {
      Context.Response.Flush();
      return;
    }
    else
    {
      base.Render(writer);
      return;
    }

  }

  /// <summary>
  /// The chart license is registered and locked before any chart control is used, and the fallback
  /// colors are loaded here so every later stage of this request can rely on defaultColorList.
  /// </summary>
  protected override void OnInit(EventArgs e)
  {
    // Set the global NLicence object. The NManager class creates it's own licence. This licence must now travel
    //  with the NManager classes. 
    NLicense license = new NLicense("YOUR-NEVRON-LICENSE-KEY");
    NLicenseManager.Instance.ClearLicense();
    NLicenseManager.Instance.SetLicense(license);
    // Lock the instance license. After this call any subsequent SetLicense calls will fail.
    NLicenseManager.Instance.LockLicense = true;

    loadDefaultColor();
    base.OnInit(e);
  }
  #endregion
  #region WEB BUTTON EVENT HANDLERS
  /// <summary>
  /// Redraws for the newly selected tree node in the current view mode; clearing the navigation
  /// marker makes later updates follow the tree instead of the query string.
  /// </summary>
  protected void TreeView1_SelectedNodeChanged(object sender, EventArgs e)
  {
    ((TCPortalMas)Master).ResetSessionTimeout();
    try
    {
      lChartMessage.Visible = false;
      // Validation runs first so an invalid date range stops the handler before the pickers are
      // parsed.
      Page.Validate("AllValidators");

      if (!Page.IsValid)
      {
        return;
      }

      if (TreeView1.SelectedNode != null)
      {
        // The pickers are parsed again because StartDT/EndDT are per-request fields and hold no
        // values from the earlier request.
        CultureInfo cultureInfo = Common.GetBrowserCulture(Request);
        EndDT = DateTime.Parse(TVEndDateCalendar.SelectedDate.Value.ToString(), cultureInfo);
        StartDT = DateTime.Parse(TVStartDateCalendar.SelectedDate.Value.ToString(), cultureInfo);
        lErrorMessage.Text = "";

        lTrendReport.Visible = true;
        lTrendRetrieve.Visible = false;
        NChartControl1.Visible = true;
        lChartMessage.Visible = false;
        Session[TREND_VIEWER_DATA + "NavigatTrend"] = null;
        // In grid mode the button offers the graph and the grid is filled; in chart mode the axis
        // is set up before getTrends adds series to it.
        if (ViewAsData)
        {
          btnViewReport.Text = "View Trend Graph";
          ReportViewer1.Visible = true;
          NChartControl1.Visible = false;
          lChartMessage.Visible = false;
          ShowTrendData();
        }
        else
        {
          btnViewReport.Text = "View Trend Data";
          ReportViewer1.Visible = false;
          NChartControl1.Visible = true;
          lChartMessage.Visible = false;
          setupChart();
          getTrends();
          lTrendReport.Visible = true;
        }

        lTrendReport.Visible = true;

      }
    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }

  /// <summary>
  /// Switching the quick view: "0" enables the start picker and keeps its date, any other value
  /// disables it and derives the start from the end date minus that many hours. In custom mode with
  /// an empty start picker the handler returns without redrawing.
  /// </summary>
  protected void QuickViewList1_SelectedIndexChanged(object sender, DropDownListEventArgs e)
  {
    try
    {
      Page.Validate("AllValidators");

      CultureInfo cultureInfo = Common.GetBrowserCulture(Request);
      if (TVEndDateCalendar.SelectedDate.HasValue)
      {
        EndDT = DateTime.Parse(TVEndDateCalendar.SelectedDate.Value.ToString(), cultureInfo);
      }
      else
      {
        EndDT = DateTime.Now;
        TVEndDateCalendar.SelectedDate = EndDT;
      }

      if (QuickViewList1.SelectedValue == "0")
      {
        lStartDate.Enabled = true;
        TVStartDateCalendar.Enabled = true;
        if (TVStartDateCalendar.SelectedDate.HasValue)
        {
          StartDT = DateTime.Parse(TVStartDateCalendar.SelectedDate.Value.ToString(), cultureInfo);
        }
        else
        {
          return;
        }
      }
      else
      {
        lStartDate.Enabled = false;
        TVStartDateCalendar.Enabled = false;
        setStartDateForTimeFrame();
      }
      RefreshData();
    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }

  }
  /// <summary>
  /// Applies the chosen window and redraws; lTrendRetrieve_Click also calls it with null arguments
  /// right after a device retrieval.
  /// </summary>
  protected void bUpdate_Click(object sender, EventArgs e)
  {
    try
    {
      ((TCPortalMas)Master).ResetSessionTimeout();
      // With a preset window the start is recomputed from the end picker first, e.g. preset "8"
      // with end 18:00 gives start 10:00, so the picker shows the window that will be drawn.
      if (QuickViewList1.SelectedValue != "0")
      {
        DateTime tmpEnd;
        if (DateTime.TryParse(TVEndDateCalendar.SelectedDate.Value.ToString(), _cultureInfo, DateTimeStyles.None, out tmpEnd))
        {
          TimeSpan frame = new TimeSpan(int.Parse(QuickViewList1.SelectedValue), 0, 0);
          StartDT = tmpEnd.Subtract(frame);
          TVStartDateCalendar.SelectedDate = StartDT;
        }
      }

      if (Page.IsValid)
      {
        StartDT = DateTime.Parse(TVStartDateCalendar.SelectedDate.Value.ToString(), _cultureInfo);
        EndDT = DateTime.Parse(TVEndDateCalendar.SelectedDate.Value.ToString(), _cultureInfo);
        string trendNavigatMethod = "";
        // Query-string views redraw through showTrendFromStart, tree views through RefreshData.
        if (Session[TREND_VIEWER_DATA + "NavigatTrend"] != null)
        {
          trendNavigatMethod = (string)Session[TREND_VIEWER_DATA + "NavigatTrend"];
        }
        if (trendNavigatMethod == "NEWTREND")
        {
          showTrendFromStart();
        }
        else
        {
          RefreshData();
        }
      }
    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }

  }
  /// <summary>
  /// Redraws whichever view is currently visible; when neither the chart nor the grid is visible
  /// only the report link is shown.
  /// </summary>
  protected void RefreshData()
  {
    try
    {

      CultureInfo cultureInfo = Common.GetBrowserCulture(Request);
      EndDT = DateTime.Parse(TVEndDateCalendar.SelectedDate.Value.ToString(), cultureInfo);
      StartDT = DateTime.Parse(TVStartDateCalendar.SelectedDate.Value.ToString(), cultureInfo);

      if (NChartControl1.Visible)
      {
        setupChart();
        getTrends();
      }
      else if (ReportViewer1.Visible)
      {
        ShowTrendData();
      }

      lTrendReport.Visible = true;
    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }


  /// <summary>
  /// Asks the trend service to read stored trend logs from the devices for the current selection,
  /// then redraws with the current data and starts Timer1 so the view is drawn once more after the
  /// retrieval.
  /// </summary>
  protected void lTrendRetrieve_Click(object sender, EventArgs e)
  {
    try
    {
      if (NChartControl1.Visible || ReportViewer1.Visible)
      {
        if (Page.IsValid)
        {
          try
          {
            // The window is reset to end now and start the preset number of hours earlier; with
            // the custom value "0" the span is zero hours.
            EndDT = DateTime.Now;
            TVEndDateCalendar.SelectedDate = EndDT;

            StartDT = EndDT.Subtract(new TimeSpan(int.Parse(QuickViewList1.SelectedValue), 0, 0));

            TotalControlDBStructure.ServiceDataTable dt = null;
            // The first service row of the trend service type receives the request; an empty
            // result ends the handler with a message.
            _dal.GetServicesByType(TORDAVEXServiceType.TrendSvc, out dt);
            if (dt.Rows.Count == 0)
            {
              pLoad.Visible = false;

              lErrorMessage.Text = "There no longer appears to be a trend service available.";
              return;
            }
            TotalControlDBStructure.ServiceRow tsRow = (TotalControlDBStructure.ServiceRow)dt.Rows[0];
            TreeNode theNode = TreeView1.SelectedNode;
            int trendId = 0;
            int trendGroupId = 0;
            bool isAllTrend = false;

            // A leaf node is a single trend. A node with children is a group, unless its first
            // child has children too, in which case it is a category and that first child's group
            // is used.
            if (theNode != null)
            {
              if (theNode.ChildNodes.Count == 0)
              {
                trendId = int.Parse(theNode.Value);
              }
              else
              {
                TreeNode node = theNode.ChildNodes[0];
                if (node.ChildNodes.Count > 0)
                {
                  trendGroupId = int.Parse(node.Value);
                }
                else
                {
                  trendGroupId = int.Parse(theNode.Value);
                }
                isAllTrend = true;
              }
            }
            else if (Session[TREND_VIEWER_DATA + "NavigatTrend"] != null
              && Request.QueryString["TrendId"] != null
              && Request.QueryString["TrendGroupId"] != null)
            {
              // Query-string navigation: a TrendId of -1 or 0 asks for every trend of
              // TrendGroupId.
              trendId = int.Parse(Request.QueryString["TrendId"]);
              trendGroupId = int.Parse(Request.QueryString["TrendGroupId"]);
              if (trendId == -1 || trendId == 0)
              {
                isAllTrend = true;
              }
            }

            TrendDS.tsTrendConfigDataTable tdt = new TrendDS.tsTrendConfigDataTable();
            if (!isAllTrend)
            {
              _dal.ReadTrendConfigurationByTrendID(tdt, trendId);
            }
            else
            {
              _dal.ReadTrendConfigurationByGroupID(tdt, trendGroupId);
            }

            // The array is sized by a DataTable.Select filter on TrendType, and the loop below
            // fills one entry per row whose type is LogTrend, StoreTrend, RunTimeLog or
            // StoreTrendMultiple, advancing trendCount for each.
            DeviceTrendInfo[] devTrendInfoArr = new DeviceTrendInfo[tdt.Select("TrendType = 2 or TrendType = 4 or TrendType= 6  or TrendType= 8").Length];
            int trendCount = 0;
            if (devTrendInfoArr.Length > 0)
            {
              foreach (TrendDS.tsTrendConfigRow row in tdt.Rows)
              {
                if ((short)row.TrendType == (short)TORDAVEXTrendType.LogTrend ||
                    (short)row.TrendType == (short)TORDAVEXTrendType.StoreTrend ||
                    (short)row.TrendType == (short)TORDAVEXTrendType.RunTimeLog ||
                    (short)row.TrendType == (short)TORDAVEXTrendType.StoreTrendMultiple
                    )
                {
                  // The start time is default(DateTime), the minimum DateTime value.
                  devTrendInfoArr[trendCount++] = new DeviceTrendInfo(
                    row.TrendID,
                    row.ServiceID,
                    (uint)row.DeviceTrendDeviceID,
                    (uint)row.DeviceTrendObjectID,
                    new DateTime(),
                    (short)row.TrendType);
                }
              }
            }
            else
            {
              // No device-stored trends in the selection means there is nothing to request, so the
              // handler stops with a message.
              lErrorMessage.Text = "Device trend info is empty.";
              return;
            }
            IKMCSynchronousServiceClient client = new SynchronousServiceClient(tsRow.ServiceID, tsRow.IPAddress,
              tsRow.Port, UserName);

            TORDAVEXRequestReadDeviceTrends dt_requestReadDeviceTrends = new TORDAVEXRequestReadDeviceTrends(tsRow.ServiceID, devTrendInfoArr);
            // The request runs synchronously; an error response is shown as text and no redraw
            // follows.
            Response response = client.ExecuteSynchronousRequest(dt_requestReadDeviceTrends, 60000);
            if (response is TORDAVEXErrorResponse)
            {
              lErrorMessage.Text = response.ToString();
              return;
            }

            // The loading panel and Timer1 are enabled before bUpdate_Click redraws with what is
            // already stored; Timer1_Tick later hides the panel and redraws once more.
            pLoad.Visible = true;
            Timer1.Enabled = true;
            bUpdate_Click(null, null);
            tdt = null;
          }
          catch (Exception ex)
          {
            // A failure anywhere in the retrieval shows a generic message and hides the loading
            // panel; the outer catch only sees failures outside this block.
            pLoad.Visible = false;
            lErrorMessage.Text = "There was an error retrieving trend data from the device.";
          }
        }
      }
    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }

  /// <summary>
  /// Fires after a device retrieval: hides the loading panel, redraws in the same way as
  /// bUpdate_Click, and then turns itself off.
  /// </summary>
  protected void Timer1_Tick(object sender, EventArgs e)
  {
    try
    {
      pLoad.Visible = false;

      Page.Validate("AllValidators");

      if (Page.IsValid)
      {

        CultureInfo cultureInfo = Common.GetBrowserCulture(Request);
        EndDT = DateTime.Parse(TVEndDateCalendar.SelectedDate.Value.ToString(), cultureInfo);
        StartDT = DateTime.Parse(TVStartDateCalendar.SelectedDate.Value.ToString(), cultureInfo);

        string trendNavigatMethod = "";
        if (Session[TREND_VIEWER_DATA + "NavigatTrend"] != null)
        {
          trendNavigatMethod = (string)Session[TREND_VIEWER_DATA + "NavigatTrend"];
        }
        if (trendNavigatMethod == "NEWTREND")
        {
          showTrendFromStart();
        }
        else
        {
          RefreshData();
        }
      }
      // Disabling the timer limits the follow-up redraw to one; if an exception is caught above,
      // this line is skipped and the timer stays enabled.
      Timer1.Enabled = false;
    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }

  /// <summary>
  /// Stores the window in Session and redirects to TrendReportViewer.aspx with a group ID and a
  /// trend ID taken from the selection or the query string.
  /// </summary>
  protected void lTrendReport_Click(object sender, EventArgs e)
  {
    try
    {
      if (!Page.IsValid)
      {
        return;
      }

      CultureInfo cultureInfo = Common.GetBrowserCulture(Request);
      EndDT = DateTime.Parse(TVEndDateCalendar.SelectedDate.Value.ToString(), cultureInfo);
      StartDT = DateTime.Parse(TVStartDateCalendar.SelectedDate.Value.ToString(), cultureInfo);

      Session["StartDateTime"] = StartDT;
      Session["EndDateTime"] = EndDT;

      if (TreeView1.SelectedNode != null)
      {
        // Category node: its first group and that group's first trend. Group node: the group and
        // its first trend. Leaf: its parent group and itself.
        if (TreeView1.SelectedNode.ChildNodes.Count > 0)
        {
          TreeNode node = TreeView1.SelectedNode.ChildNodes[0];

          if (node.ChildNodes.Count > 0)
          {
            Response.Redirect("TrendReportViewer.aspx?groupID=" + node.Value + "&trendID=" + node.ChildNodes[0].Value, false);
            // Redirect with endResponse false plus CompleteRequest ends the request without
            // aborting the thread, so the catch below is not triggered by the redirect.
            Context.ApplicationInstance.CompleteRequest();
          }
          else
          {
            Response.Redirect("TrendReportViewer.aspx?groupID=" + TreeView1.SelectedNode.Value + "&trendID=" + TreeView1.SelectedNode.ChildNodes[0].Value, false);
            Context.ApplicationInstance.CompleteRequest();
          }
        }
        else
        {
          Response.Redirect("TrendReportViewer.aspx?groupID=" + TreeView1.SelectedNode.Parent.Value + "&trendID=" + TreeView1.SelectedNode.Value, false);
          Context.ApplicationInstance.CompleteRequest();
        }
      }
      else if (Session[TREND_VIEWER_DATA + "NavigatTrend"] != null)
      {
        // Treeview selected node is null and we came from a navigation from Trend Group
        if (Request.QueryString["TrendId"] != null && Request.QueryString["TrendGroupId"] != null)
        {
          int trendId = int.Parse(Request.QueryString["TrendId"]);
          int trendGroupId = int.Parse(Request.QueryString["TrendGroupId"]);
          // For a whole-group link the first trend row of that group is used; if the group has no
          // trends the trend ID stays -1 or 0 in the URL.
          if (trendId == -1 || trendId == 0)
          {
            TrendDS.tsGroupTrend_Custom1DataTable tdt1 = new TrendDS.tsGroupTrend_Custom1DataTable();
            _dal.ReadTrendsCustom(tdt1);
            TrendDS.tsGroupTrend_Custom1Row[] globalTrendRows;
            globalTrendRows = (TrendDS.tsGroupTrend_Custom1Row[])tdt1.Select("GroupID=" + trendGroupId);
            if (globalTrendRows.Length > 0)
            {
              trendId = globalTrendRows[0].TrendID;
            }
            tdt1 = null;
            Response.Redirect("TrendReportViewer.aspx?groupID=" + trendGroupId.ToString() + "&trendID=" + trendId.ToString(), false);
            Context.ApplicationInstance.CompleteRequest();
          }
          else
          {
            Response.Redirect("TrendReportViewer.aspx?groupID=" + trendGroupId.ToString() + "&trendID=" + trendId.ToString(), false);
            Context.ApplicationInstance.CompleteRequest();
          }
        }
      }
      else
      {
        // With neither a tree selection nor query-string navigation the report page opens without
        // parameters.
        Response.Redirect("TrendReportViewer.aspx", false);
        Context.ApplicationInstance.CompleteRequest();
      }

    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }
  #endregion



  #region CHART VIEWER SETUP HELPER METHODS


  /// <summary>
  /// Opens its own data object from the dbServer and dbName app settings on each call, separately
  /// from _dal, and returns the trend IDs of one group.
  /// </summary>
  private static System.Collections.ArrayList GetTrendIDs(int GroupID)
  {
    ITcData data = new SqlServerData2005(
      ConfigurationManager.AppSettings["dbServer"], ConfigurationManager.AppSettings["dbName"]);

    System.Collections.ArrayList tmpTrendIDs = data.ReadTrendIDsByGroupID(GroupID);

    return tmpTrendIDs;
  }

  /// <summary>
  /// Draws the chart for the trend or group named by the query string, with the axis prepared by
  /// setupChart before the series are added.
  /// </summary>
  protected void showTrendFromStart()
  {
    try
    {
      lTrendReport.Visible = true;
      lTrendRetrieve.Visible = false;
      NChartControl1.Visible = true;
      lChartMessage.Visible = false;
      setupChart();
      string localTrendId = Request.QueryString["TrendId"];
      string localTrendGroupId = Request.QueryString["TrendGroupId"];

      getTrendsByTrendIdAndGroupId(localTrendId, localTrendGroupId);

      lTrendReport.Visible = true;
    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }

  private void deniedLinkPermissionRedirect()
  {
    deniedPermissionRedirect(Common.LinkPermissionDeniedMsg);
  }

  private void deniedModulePermissionRedirect()
  {
    deniedPermissionRedirect(
      string.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "Trend Viewer Module"));
  }

  /// <summary>
  /// Everything from "TrendId" to the end of the URL is carried, Base64-encoded from its ASCII
  /// bytes, to Default.aspx; e.g. "...TrendViewer.aspx?TrendId=5&amp;TrendGroupId=2" sends the
  /// bytes of "TrendId=5&amp;TrendGroupId=2". The reason text is placed in the typ parameter as
  /// given.
  /// </summary>
  private void deniedPermissionRedirect(string reason)
  {
    string redirectUrl = String.Empty;
    string req = Request.Url.ToString();
    if (req.Contains("TrendId"))
    {
      int i = req.IndexOf("TrendId");
      string queryString = req.Substring(i, req.Length - i);
      redirectUrl =
        string.Format(CultureInfo.InvariantCulture,
          "Default.aspx?typ={0}&page=TrendViewer.aspx&query={1}", reason,
          System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(queryString)));
    }
    else
    {
      redirectUrl =
        string.Format(CultureInfo.InvariantCulture,
          "Default.aspx?typ={0}&page=TrendViewer.aspx", reason);
    }
    Response.Redirect(redirectUrl,false);
    Context.ApplicationInstance.CompleteRequest();
  }

  /// <summary>
  /// Walks category, group and trend nodes; the first group whose value matches expands its
  /// category, and then either the matching trend is expanded to and selected or, with no match,
  /// the group itself is selected. No matching group leaves the tree unchanged.
  /// </summary>
  private void SetSelectedTrend(string trendGroupIdString, string trendIdString)
  {
    try
    {
      foreach (TreeNode treeNode in TreeView1.Nodes)
      {
        foreach (TreeNode groupNode in treeNode.ChildNodes)
        {
          if (groupNode.Value == trendGroupIdString)
          {
            treeNode.Expand();

            foreach (TreeNode trendNode in groupNode.ChildNodes)
            {
              if (trendNode.Value == trendIdString)
              {
                groupNode.Expand();
                trendNode.Select();
                return;
              }

            }
            groupNode.Select();
            return;
          }
        }
      }
    }
    catch (Exception)
    {
      // Ingore edit. User attempted to modifiy querystring manually.
    }
  }


  #region CHART VIEWER SETUP HELPER METHODS

  /// <summary>
  /// Shows "No data in selected timeframe" by drawing it on a bitmap the size of the chart and
  /// adding that bitmap as a panel.
  /// </summary>
  private void addWaterMark()
  {
    try
    {
      NWatermark watermark1 = new NWatermark();
      Bitmap myBitmap = new Bitmap((int)NChartControl1.Width.Value, (int)NChartControl1.Height.Value);

      Graphics myGraphic = Graphics.FromImage(myBitmap);
      Font myFont = new Font("Verdana", 16);
      Brush fontBrush = new SolidBrush(Color.Gray);
      Brush bkBrush = new SolidBrush(Color.White);

      // The text box is 350 by 25 pixels at y 225, shifted so it sits roughly centered; e.g. an
      // 800 pixel wide chart puts it at x (800 - 340) / 2 = 230.
      Rectangle rect = new Rectangle((myBitmap.Width - 340) / 2, 225, 350, 25);

      myGraphic.FillRectangle(bkBrush, rect);
      myGraphic.DrawString("No data in selected timeframe", myFont, fontBrush, rect);
      myGraphic.Dispose();
      myFont.Dispose();
      fontBrush.Dispose();
      // The bitmap stays alive because the fill style keeps using it; only the graphics, font and
      // text brush are disposed.
      watermark1.FillStyle = new NImageFillStyle(myBitmap);
      watermark1.StandardFrameStyle.SetPredefinedFrameStyle(PredefinedStandardFrame.None);
      NChartControl1.Watermarks.Clear();
      NChartControl1.Panels.Add(watermark1);
    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }

  /// <summary>
  /// Nine fallback colors as ARGB integers; their order is the order in which the color search in
  /// the chart builders tries them.
  /// </summary>
  private void loadDefaultColor()
  {
    defaultColorList.Clear();
    defaultColorList.Add(Color.Red.ToArgb());
    defaultColorList.Add(Color.Blue.ToArgb());
    defaultColorList.Add(Color.Lime.ToArgb());
    defaultColorList.Add(Color.FromArgb(192, 192, 0).ToArgb());
    defaultColorList.Add(Color.FromArgb(150, 150, 150).ToArgb());
    defaultColorList.Add(Color.FromArgb(0, 190, 0).ToArgb());
    defaultColorList.Add(Color.Cyan.ToArgb());
    defaultColorList.Add(Color.FromArgb(255, 128, 0).ToArgb());
    defaultColorList.Add(Color.Yellow.ToArgb());
  }
  /// <summary>
  /// Builds the three-level tree from categories, groups and trends; excluded groups are skipped, a
  /// group is added only when it has at least one trend, and a category only when it has at least
  /// one group.
  /// </summary>
  private void loadTrendViewer(List<int> groupsNotAllowedForUsersGroup)
  {
    try
    {
      TrendDS.tsGroupCategoryDataTable trendCategory = new TrendDS.tsGroupCategoryDataTable();
      _dal.ReadTSGroupCategory(trendCategory);

      TrendDS.tsGroupDataTable trendGroup = new TrendDS.tsGroupDataTable();
      _dal.ReadTSGroups(trendGroup);

      TrendDS.tsGroupTrend_Custom1DataTable trendName = new TrendDS.tsGroupTrend_Custom1DataTable();
      _dal.ReadTrendsCustom(trendName);

      foreach (TrendDS.tsGroupCategoryRow catRow in trendCategory)
      {
        TreeNode catNode = new TreeNode(catRow.CategoryName, catRow.Id.ToString());
        // Clicking a category node expands it instead of selecting it.
        catNode.SelectAction = TreeNodeSelectAction.Expand;

        foreach (TrendDS.tsGroupRow groupRow in trendGroup.Select("CatId=" + catRow.Id))
        {
          if (!groupsNotAllowedForUsersGroup.Contains(groupRow.GroupID))
          {
            TreeNode groupNode;
            groupNode = new TreeNode(groupRow.Name, groupRow.GroupID.ToString());
            foreach (TrendDS.tsGroupTrend_Custom1Row trendRow in trendName.Select("GroupID=" + groupRow.GroupID))
            {
              TreeNode trendNode;
              trendNode = new TreeNode(trendRow.Name, trendRow.TrendID.ToString());
              // The icon depends on trend type and on the enabled flag (the _DIS images for
              // disabled trends); types not listed in the switch get no image.
              if (trendRow.Enabled)
              {
                switch ((TORDAVEXTrendType)trendRow.TrendType)
                {
                  case TORDAVEXTrendType.StoreTrendCov:
                    trendNode.ImageUrl = "Images/WebGraphics/TRCOV.BMP";
                    break;

                  case TORDAVEXTrendType.LogTrend:
                  case TORDAVEXTrendType.RunTimeLog:
                  case TORDAVEXTrendType.StoreTrend:
                  case TORDAVEXTrendType.StoreTrendMultiple:
                    trendNode.ImageUrl = "Images/WebGraphics/TRDEV.BMP";
                    break;

                  case TORDAVEXTrendType.ConditionalTrend:
                  case TORDAVEXTrendType.EventLog:
                  case TORDAVEXTrendType.PolledTrend:
                    trendNode.ImageUrl = "Images/WebGraphics/TRPC.BMP";
                    break;
                }
              }
              else
              {
                switch ((TORDAVEXTrendType)trendRow.TrendType)
                {
                  case TORDAVEXTrendType.StoreTrendCov:
                    trendNode.ImageUrl = "Images/WebGraphics/TRCOV_DIS.BMP";
                    break;

                  case TORDAVEXTrendType.LogTrend:
                  case TORDAVEXTrendType.RunTimeLog:
                  case TORDAVEXTrendType.StoreTrend:
                  case TORDAVEXTrendType.StoreTrendMultiple:
                    trendNode.ImageUrl = "Images/WebGraphics/TRDEV_DIS.BMP";
                    break;

                  case TORDAVEXTrendType.ConditionalTrend:
                  case TORDAVEXTrendType.EventLog:
                  case TORDAVEXTrendType.PolledTrend:
                    trendNode.ImageUrl = "Images/WebGraphics/TRPC_DIS.BMP";
                    break;
                }
              }
              groupNode.ChildNodes.Add(trendNode);

            }
            if (groupNode.ChildNodes.Count != 0)
            {
              catNode.ChildNodes.Add(groupNode);
            }
          }
        }
        if (catNode.ChildNodes.Count != 0)
        {
          TreeView1.Nodes.Add(catNode);
        }
      }

      trendCategory = null;
      trendGroup = null;
      trendName = null;
    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }
  /// <summary>
  /// Prepares the first chart: position and stretch, a flat white frame, a date-time X axis with
  /// vertical labels and per-unit label formats, and an X range fixed to StartDT through EndDT.
  /// </summary>
  private void setupChart()
  {
    try
    {

      // Retrieve the NChart automatically created by NChartControl
      NChart chart = NChartControl1.Charts[0];

      chart.Location = new NPointL(new NLength(5, NRelativeUnit.ParentPercentage), new NLength(15, NRelativeUnit.ParentPercentage));

      chart.BoundsMode = BoundsMode.Stretch;

      NImageFrameStyle backgroundStyle = new NImageFrameStyle();
      backgroundStyle.SetPredefinedFrameStyle(PredefinedImageFrame.Filled);
      backgroundStyle.FillStyle = new NColorFillStyle(Color.White);
      backgroundStyle.BorderStyle.Width = new NLength(0);
      backgroundStyle.BorderStyle.Color = Color.White;
      backgroundStyle.BackgroundColor = Color.White;
      backgroundStyle.LightEffectSize = new NLength(0);
      backgroundStyle.DarkBorderStyle.Color = Color.White;
      backgroundStyle.ShadowStyle.Type = ShadowType.None;
      // removes extra white space around the chart area
      backgroundStyle.TubeMargins = new NMarginsL(0, 0, 0, 0);

      NChartControl1.BackgroundStyle.FrameStyle = backgroundStyle;

      //obtain a reference to the X axis of the line chart
      NAxis xAxis = chart.Axis(StandardAxis.PrimaryX);

      // Set a scale configurator that will calibrate the X axis with respect to the dates (NDateTimeScaleConfigurator)
      NDateTimeUnit[] dateTimeUnits = new NDateTimeUnit[6];

      dateTimeUnits[0] = NDateTimeUnit.Minute;
      dateTimeUnits[1] = NDateTimeUnit.Hour;
      dateTimeUnits[2] = NDateTimeUnit.Day;
      dateTimeUnits[3] = NDateTimeUnit.Month;
      dateTimeUnits[4] = NDateTimeUnit.HalfYear;
      dateTimeUnits[5] = NDateTimeUnit.Year;


      NDateTimeScaleConfigurator dtScaleConfigurator = new NDateTimeScaleConfigurator();
      dtScaleConfigurator.LabelStyle.Angle = new NScaleLabelAngle(ScaleLabelAngleMode.View, 90);
      dtScaleConfigurator.LabelStyle.ContentAlignment = ContentAlignment.MiddleLeft;

      xAxis.ScaleConfigurator = dtScaleConfigurator;

      // Without tick rounding the axis starts and ends exactly at the window bounds rather than at
      // the nearest tick.
      dtScaleConfigurator.RoundToTickMax = false;
      dtScaleConfigurator.RoundToTickMin = false;

      dtScaleConfigurator.DateTimeUnitFormatterPairs.Clear();
      // The axis picks its step only from these six units, from minute up to year, and each unit
      // gets a label formatter below.
      dtScaleConfigurator.AutoDateTimeUnits = dateTimeUnits;

      // tell chart x axis which labels to use for each unit  (NDateTimeValueFormatter)

      //  tell format to use AM/PM or 24 hour notation based on preferences retrieved from DB

      System.Globalization.CultureInfo cultureInfo = Common.GetBrowserCulture(Request);

      bool bIs24HourFormat = false;
      string errorMessage = string.Empty;

      // The 24-hour preference is read from the database; if the read fails the error is logged
      // and the 12-hour format is used, since the flag stays false.
      if (!_dal.ReadTrendTimeDisplayFormat(ref bIs24HourFormat, ref errorMessage))
      {
        TCLogger.Write(errorMessage, "Error", 1, 1, TraceEventType.Error, "TrendViewr.setupChart()", null);
      }

      // Minute and hour labels show the time followed by the short date, e.g. "14:05:00" or
      // "02:05:00 PM" followed by the date; day and longer units show the date alone.
      NDateTimeValueFormatter minuteFormatter = bIs24HourFormat ?
        new NDateTimeValueFormatter("HH:mm:ss " + cultureInfo.DateTimeFormat.ShortDatePattern)
        : new NDateTimeValueFormatter("hh:mm:ss tt " + cultureInfo.DateTimeFormat.ShortDatePattern);


      NDateTimeValueFormatter dateFormatter = new NDateTimeValueFormatter(cultureInfo.DateTimeFormat.ShortDatePattern);


      NDateTimeUnitFormatterPair pair = new NDateTimeUnitFormatterPair(NDateTimeUnit.Minute, minuteFormatter);
      dtScaleConfigurator.DateTimeUnitFormatterPairs.Add(pair);

      pair = new NDateTimeUnitFormatterPair(NDateTimeUnit.Hour, minuteFormatter);
      dtScaleConfigurator.DateTimeUnitFormatterPairs.Add(pair);

      pair = new NDateTimeUnitFormatterPair(NDateTimeUnit.Day, dateFormatter);
      dtScaleConfigurator.DateTimeUnitFormatterPairs.Add(pair);

      pair = new NDateTimeUnitFormatterPair(NDateTimeUnit.Month, dateFormatter);
      dtScaleConfigurator.DateTimeUnitFormatterPairs.Add(pair);

      pair = new NDateTimeUnitFormatterPair(NDateTimeUnit.HalfYear, dateFormatter);
      dtScaleConfigurator.DateTimeUnitFormatterPairs.Add(pair);

      pair = new NDateTimeUnitFormatterPair(NDateTimeUnit.Year, dateFormatter);
      dtScaleConfigurator.DateTimeUnitFormatterPairs.Add(pair);

      // The range uses OLE Automation date values, the same numeric scale as the date-time axis.
      xAxis.View = new NRangeAxisView(new NRange1DD(
        StartDT.ToOADate(), EndDT.ToOADate()), true, true
        );

    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }
  #endregion

  /// <summary>
  /// Reads the stored values of one trend for the selected time frame. Change of value
  /// trends are extended up to the current time with their last known value.
  /// </summary>
  private DataTable getData(int TrendID, bool isCOV, uint ValueType)
  {
    try
    {
      // The stored data type selects the table: Bool, Enumerated and Enum use the enum table,
      // Integer the integer table, File the bit-string table, and any other value the analog
      // table.
      switch ((BACstac_Data_Type)ValueType)
      {
        case BACstac_Data_Type.bacNetTypeBool:
        case BACstac_Data_Type.bacNetTypeEnumerated:
        case BACstac_Data_Type.bacNetTypeEnum:
          {
            TrendDS.tsDataEnumDataTable enumData = new TrendDS.tsDataEnumDataTable();
            _dal.ReadTrendDataEnum(enumData, TrendID, StartDT, EndDT);
            // For change-of-value trends the last value inside the window is copied to the current
            // time, so the line runs up to now instead of stopping at the last change.
            if (isCOV)
            {
              if (enumData.Rows.Count > 0)
              {
                TrendDS.tsDataEnumRow lastRow = (TrendDS.tsDataEnumRow)enumData.Rows[enumData.Rows.Count - 1];
                if (lastRow.TimeStamp < DateTime.Now)
                {
                  TrendDS.tsDataEnumRow nowRow = (TrendDS.tsDataEnumRow)enumData.NewRow();
                  nowRow.TimeStamp = DateTime.Now;
                  nowRow.Value = lastRow.Value;
                  nowRow.TrendID = lastRow.TrendID;
                  enumData.Rows.Add(nowRow);
                }
              }
              else
              {
                // no change inside the time frame, so use the last known value
                _dal.ReadTrendDataEnum(enumData, TrendID);
                // This read has no time bounds; its last row supplies the value, which is written
                // at StartDT and at the current time, so e.g. a last value of 3 becomes the rows
                // (StartDT, 3) and (now, 3).
                if (enumData.Rows.Count > 0)
                {
                  TrendDS.tsDataEnumRow lastRow = (TrendDS.tsDataEnumRow)enumData.Rows[enumData.Rows.Count - 1];

                  TrendDS.tsDataEnumRow startRow = (TrendDS.tsDataEnumRow)enumData.NewRow();
                  startRow.TimeStamp = StartDT;
                  startRow.Value = lastRow.Value;
                  startRow.TrendID = lastRow.TrendID;
                  enumData.Rows.Add(startRow);

                  TrendDS.tsDataEnumRow nowRow = (TrendDS.tsDataEnumRow)enumData.NewRow();
                  nowRow.TimeStamp = DateTime.Now;
                  nowRow.Value = lastRow.Value;
                  nowRow.TrendID = lastRow.TrendID;
                  enumData.Rows.Add(nowRow);
                }
                else
                {
                  // With no stored value at all the table is returned empty and the message is
                  // left for the user.
                  lErrorMessage.Text = "One or more trends do not contain any data.";
                }
              }
            }
            return enumData;
          }
        case BACstac_Data_Type.bacNetTypeInteger:
          {
            TrendDS.tsDataIntegerDataTable integerData = new TrendDS.tsDataIntegerDataTable();
            _dal.ReadTrendDataInteger(integerData, TrendID, StartDT, EndDT);
            if (isCOV)
            {
              if (integerData.Rows.Count > 0)
              {
                TrendDS.tsDataIntegerRow lastRow = (TrendDS.tsDataIntegerRow)integerData.Rows[integerData.Rows.Count - 1];
                if (lastRow.TimeStamp < DateTime.Now)
                {
                  TrendDS.tsDataIntegerRow nowRow = (TrendDS.tsDataIntegerRow)integerData.NewRow();
                  nowRow.TimeStamp = DateTime.Now;
                  nowRow.Value = lastRow.Value;
                  nowRow.TrendID = lastRow.TrendID;
                  integerData.Rows.Add(nowRow);
                }
              }
              else
              {
                // no change inside the time frame, so use the last known value
                _dal.ReadTrendDataInteger(integerData, TrendID);
                if (integerData.Rows.Count > 0)
                {
                  TrendDS.tsDataIntegerRow lastRow = (TrendDS.tsDataIntegerRow)integerData.Rows[integerData.Rows.Count - 1];

                  TrendDS.tsDataIntegerRow startRow = (TrendDS.tsDataIntegerRow)integerData.NewRow();
                  startRow.TimeStamp = StartDT;
                  startRow.Value = lastRow.Value;
                  startRow.TrendID = lastRow.TrendID;
                  integerData.Rows.Add(startRow);

                  TrendDS.tsDataIntegerRow nowRow = (TrendDS.tsDataIntegerRow)integerData.NewRow();
                  nowRow.TimeStamp = DateTime.Now;
                  nowRow.Value = lastRow.Value;
                  nowRow.TrendID = lastRow.TrendID;
                  integerData.Rows.Add(nowRow);
                }
                else
                {
                  lErrorMessage.Text = "One or more trends do not contain any data.";
                }
              }
            }
            return integerData;
          }
        case BACstac_Data_Type.bacNetTypeFile:
          {
            TrendDS.tsDataDataDataTable fileData = new TrendDS.tsDataDataDataTable();
            _dal.ReadTrendDataData(fileData, TrendID, StartDT, EndDT);
            return fileData;
          }
        default:
          {
            TrendDS.tsDataAnalogDataTable analogData = new TrendDS.tsDataAnalogDataTable();
            _dal.ReadTrendDataAnalog(analogData, TrendID, StartDT, EndDT);
            // Only non-COV analog trends are thinned, and only while CheckBox1 is checked;
            // filterData averages them into about 500 time buckets.
            if (!isCOV && CheckBox1.Checked)
            {
              analogData = filterData(analogData);
            }
            return analogData;
          }
      }
    }
    catch (Exception)
    {
      lErrorMessage.Text = "There was an error retrieveing data.";
      UpdatePanel3.Update();
    }
    // Any read failure yields an empty DataTable without columns.
    return new DataTable();
  }

  /// <summary>
  /// Displays the trends given by the query string: a single trend, or the whole group
  /// when the trend id is -1 or 0.
  /// </summary>
  private void getTrendsByTrendIdAndGroupId(string trendId, string groupId)
  {
    try
    {
      string trendIds = null;

      TrendDS.tsGroupTrend_Custom1DataTable trendName = new TrendDS.tsGroupTrend_Custom1DataTable();
      _dal.ReadTrendsCustom(trendName);

      TrendDS.tsGroupDataTable trendGroup = new TrendDS.tsGroupDataTable();
      _dal.ReadTSGroups(trendGroup);

      defaultColorIndex = 0;
      usedTrendColor.Clear();

      double low = 0;
      double high = 100;
      string localTitle = "Value";

      int trendIdValue;
      int groupIdValue;
      // TryParse sets 0 for text that is not a number, so a bad group ID selects no group rows and
      // the default range 0 to 100 with title "Value" applies.
      int.TryParse(trendId, out trendIdValue);
      int.TryParse(groupId, out groupIdValue);

      //
      // Get values for yaxis min and Max.
      //
      if (trendId != "-1" && trendId != "0")
      {
        trendIds = "TrendID = " + trendIdValue + " AND GroupID = " + groupIdValue;

        foreach (DataRow row in trendGroup.Select("GroupID = " + groupIdValue))
        {
          TrendDS.tsGroupRow gRow = (TrendDS.tsGroupRow)row;
          low = gRow.LowValue;
          high = gRow.HighValue;
          localTitle = gRow.Title;
        }
      }
      else
      {
        trendIds = "GroupID = " + groupIdValue;

        foreach (DataRow row in trendGroup.Select(trendIds))
        {
          TrendDS.tsGroupRow gRow = (TrendDS.tsGroupRow)row;
          low = gRow.LowValue;
          high = gRow.HighValue;
          localTitle = gRow.Title;
        }
      }
      //
      // Setup Legend
      //
      NLegend legend = NChartControl1.Legends[0];

      legend.Mode = LegendMode.Manual;

      legend.SetPredefinedLegendStyle(PredefinedLegendStyle.Flat);

      // One row per trend to draw, taken from the custom trend table with the filter built above.
      DataRow[] dr = trendName.Select(trendIds);

      List<int> oldTrends = new List<int>();
      List<int> newTrends = new List<int>();
      List<int> integerTrends = new List<int>();

      foreach (DataRow row in dr)
      {
        TrendDS.tsGroupTrend_Custom1Row tmpTDT = (TrendDS.tsGroupTrend_Custom1Row)row;

        // Trends are grouped by storage type only to count their stored rows below: Bool and enum
        // types, integer, and everything else as analog.
        switch ((BACstac_Data_Type)tmpTDT.ValueType)
        {
          case BACstac_Data_Type.bacNetTypeBool:
          case BACstac_Data_Type.bacNetTypeEnumerated:
          case BACstac_Data_Type.bacNetTypeEnum:
            {
              oldTrends.Add(tmpTDT.TrendID);
              break;
            }
          case BACstac_Data_Type.bacNetTypeInteger:
            {
              integerTrends.Add(tmpTDT.TrendID);
              break;
            }
          default:
            {
              newTrends.Add(tmpTDT.TrendID);
              break;
            }
        }
      }

      // When the window holds more than 500000 rows in total, the partial postback timeout is
      // raised to 360000 before the data is read.
      UInt32 numValues = _dal.ReadTrendDataAnalogCount(newTrends, StartDT, EndDT);
      numValues += _dal.ReadTrendDataIntegerCount(integerTrends, StartDT, EndDT);
      numValues += _dal.ReadTrendDataEnumCount(oldTrends, StartDT, EndDT);

      //if we found more then 500,000 records we need to set the page timeout limit to something more then default
      if (numValues > 500000)
      {
        ScriptManager scriptManager = (ScriptManager)Master.FindControl("ScriptManager1");
        scriptManager.AsyncPostBackTimeout = 360000;
      }

      // Running minimum and maximum passed by reference into each wireChartControl call, so trends
      // of one chart can share them.
      double tmpMin = 0;
      double tmpMax = 9999;

      // isOnlyOneRow holds dr.Length > 1, which is true when two or more trends are drawn;
      // drLength carries the count itself.
      bool isOnlyOneRow = dr.Length > 1;
      int drLength = dr.Length;
      bool noLineData = true;
      foreach (DataRow row in dr)
      {
        TrendDS.tsGroupTrend_Custom1Row tRow = (TrendDS.tsGroupTrend_Custom1Row)row;
        // A configured color already taken gets the next free fallback color; e.g. two trends both
        // set to Red: the first keeps Red, the second tries list[0] Red (taken) and then list[1]
        // Blue (free). Only the in-memory row is recolored.
        if (usedTrendColor.ContainsKey(tRow.Color) == false)
        {
          usedTrendColor.Add(tRow.Color, tRow.TrendID);
        }
        else
        {
          // The search runs from the cursor up to MAXTRENDS, wrapping the cursor when it reaches
          // the end of the list; if every color tried is taken, the row keeps the last one tried.
          for (int i = defaultColorIndex; i < MAXTRENDS; i++)
          {
            if (defaultColorIndex == defaultColorList.Count)
            {
              defaultColorIndex = 0;
            }
            int tmp = (int)defaultColorList[defaultColorIndex];
            tRow.Color = tmp;
            defaultColorIndex++;
            if (usedTrendColor.ContainsKey(tRow.Color) == false)
            {
              usedTrendColor.Add(tRow.Color, tRow.TrendID);
              break;
            }
          }
        }

        NLegendItemCellData legendTextCell = new NLegendItemCellData();
        legendTextCell.Text = tRow.Name;
        legendTextCell.MarkShape = LegendMarkShape.Simple;
        legendTextCell.MarkLineStyle.Width = new NLength(2, NGraphicsUnit.Pixel);
        //select a different color for multiple trends
        legendTextCell.MarkLineStyle.Color = System.Drawing.Color.FromArgb(tRow.Color);

        legend.Data.Items.Add(legendTextCell);

        // The retrieve link is shown when any trend is of a type stored in the device.
        if (tRow.TrendType == (uint)TORDAVEXTrendType.LogTrend
            || tRow.TrendType == (uint)TORDAVEXTrendType.StoreTrend
            || tRow.TrendType == (uint)TORDAVEXTrendType.RunTimeLog)
        {
          lTrendRetrieve.Visible = true;
        }

        // A value type of 0 is drawn as analog.
        if (tRow.ValueType == 0) //assume Analog
        {
          tRow.ValueType = (uint)BACstac_Data_Type.bacNetTypeAnalog;
        }

        // With UseCustomY the trend's own high, low and title are used; otherwise the group's
        // values found above.
        if (tRow.UseCustomY) //custom y yes ? so use custom y title & custom y values
        {
          string customYTitle = tRow.Title;
          wireChartControl(tRow.TrendID, tRow.Name,
            tRow.UseCustomY, tRow.Color, tRow.HighValue, tRow.LowValue,
            tRow.StoreCOV, tRow.ValueType, customYTitle, ref tmpMin, ref tmpMax, isOnlyOneRow, drLength, tRow.TrendType,
            ref noLineData);
        }
        else // no use title from trend group record and High / Low values from trend group
        {
          wireChartControl(tRow.TrendID, tRow.Name,
            tRow.UseCustomY, tRow.Color, high, low,
            tRow.StoreCOV, tRow.ValueType, localTitle, ref tmpMin, ref tmpMax, isOnlyOneRow, drLength, tRow.TrendType,
            ref noLineData);
        }
      }

      // noLineData stays true unless a wireChartControl call clears it, in which case the "no
      // data" watermark is added.
      if (noLineData)
      {
        addWaterMark();
      }

      legend.Data.ExpandMode = LegendExpandMode.ColsFixed;
      legend.Data.ColCount = 3;

      // When any analog or integer trend is drawn, the Y axis picks major ticks on its own, up to
      // 20 of them.
      if (newTrends.Count > 0 || integerTrends.Count > 0)
      {
        NAxis yAxis = NChartControl1.Charts[0].Axis(StandardAxis.PrimaryY);

        NLinearScaleConfigurator scaleConfigurator = yAxis.ScaleConfigurator as NLinearScaleConfigurator;

        if (scaleConfigurator != null)
        {
          scaleConfigurator.MajorTickMode = MajorTickMode.AutoMaxCount;
          scaleConfigurator.MaxTickCount = 20;
        }
      }

      trendName = null;
      trendGroup = null;
    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }

  /// <summary>
  /// Called when a node is selected from the treeview. Displays all trends of the group
  /// when an entire group is selected and only one trend when a single trend is selected.
  /// </summary>
  private void getTrends()
  {
    // Tree-only counterpart of getTrendsByTrendIdAndGroupId: collects trend IDs from the selected
    // node into m_trendIDs, then builds legend and series in the same way, with File trends sent
    // to the grid instead.
    try
    {
      string trendIds = null;
      TreeNode theSelectedNode = TreeView1.SelectedNode;

      TrendDS.tsGroupTrend_Custom1DataTable trendName = new TrendDS.tsGroupTrend_Custom1DataTable();
      _dal.ReadTrendsCustom(trendName);

      TrendDS.tsGroupDataTable trendGroup = new TrendDS.tsGroupDataTable();
      _dal.ReadTSGroups(trendGroup);

      defaultColorIndex = 0;
      usedTrendColor.Clear();

      double low = 0;
      double high = 100;
      string localTitle = "Value";

      // Without a tree selection the handler stops with a message, so theSelectedNode is not null
      // in the code below.
      if (m_trendIDs == null)
      {
        m_trendIDs = new System.Collections.ArrayList();
      }

      if (TreeView1.SelectedNode != null)
      {
        ClearTrendIDs();
        // Same node resolution as elsewhere: a category's first group, a group's own ID, or a
        // leaf's single trend ID.
        if (TreeView1.SelectedNode.ChildNodes.Count > 0)
        {
          TreeNode node = TreeView1.SelectedNode.ChildNodes[0];

          if (node.ChildNodes.Count > 0)
          {
            m_trendIDs = GetTrendIDs(int.Parse(node.Value));

          }
          else
          {
            m_trendIDs = GetTrendIDs(int.Parse(TreeView1.SelectedNode.Value));
          }
        }
        else
        {
          m_trendIDs.Add(int.Parse(TreeView1.SelectedNode.Value));
        }
      }
      else
      {
        lErrorMessage.Text = "Please select a trend.";
        return;
      }

      // The retrieve link is shown as soon as one selected trend is of a device-stored type.
      foreach (int trendID in m_trendIDs)
      {
        TrendDS.tsGroupTrend_Custom1Row[] globalTrendRows;

        globalTrendRows =
          (TrendDS.tsGroupTrend_Custom1Row[])trendName.Select("TrendID = " + trendID);

        if (globalTrendRows.Length > 0)
        {
          if (globalTrendRows[0].TrendType == (uint)TORDAVEXTrendType.LogTrend
            || globalTrendRows[0].TrendType == (uint)TORDAVEXTrendType.StoreTrend
            || globalTrendRows[0].TrendType == (uint)TORDAVEXTrendType.RunTimeLog
            || globalTrendRows[0].TrendType == (uint)TORDAVEXTrendType.StoreTrendMultiple
            )
          {
            lTrendRetrieve.Visible = true;
            break;
          }
        }
      }

      //
      // Get values for yaxis min and Max.
      //
      if (theSelectedNode.ChildNodes.Count == 0)
      {
        // A leaf selects one trend within its parent group, whose low, high and title become the
        // defaults.
        trendIds = "TrendID = " + theSelectedNode.Value + " AND GroupID = " + theSelectedNode.Parent.Value;

        foreach (DataRow row in trendGroup.Select("GroupID = " + theSelectedNode.Parent.Value))
        {
          TrendDS.tsGroupRow gRow = (TrendDS.tsGroupRow)row;
          low = gRow.LowValue;
          high = gRow.HighValue;
          localTitle = gRow.Title;
        }
      }
      else
      {
        TreeNode node = theSelectedNode.ChildNodes[0];
        if (node.ChildNodes.Count > 0)
        {
          trendIds = "GroupID = " + node.Value;
        }
        else
        {
          trendIds = "GroupID = " + theSelectedNode.Value;
        }

        foreach (DataRow row in trendGroup.Select(trendIds))
        {
          TrendDS.tsGroupRow gRow = (TrendDS.tsGroupRow)row;
          low = gRow.LowValue;
          high = gRow.HighValue;
          localTitle = gRow.Title;
        }
      }
      //
      // Setup Legend
      //
      NLegend legend = NChartControl1.Legends[0];

      legend.Mode = LegendMode.Manual;

      legend.SetPredefinedLegendStyle(PredefinedLegendStyle.Flat);


      DataRow[] dr = trendName.Select(trendIds);

      List<int> oldTrends = new List<int>();
      List<int> newTrends = new List<int>();
      List<int> integerTrends = new List<int>();

      foreach (DataRow row in dr)
      {
        TrendDS.tsGroupTrend_Custom1Row tmpTDT = (TrendDS.tsGroupTrend_Custom1Row)row;

        // Here only Enumerated and Enum go into the enum count, and Bool falls into the analog
        // count.
        switch ((BACstac_Data_Type)tmpTDT.ValueType)
        {
          case BACstac_Data_Type.bacNetTypeEnumerated:
          case BACstac_Data_Type.bacNetTypeEnum:
            {
              oldTrends.Add(tmpTDT.TrendID);
              break;
            }
          case BACstac_Data_Type.bacNetTypeInteger:
            {
              integerTrends.Add(tmpTDT.TrendID);
              break;
            }
          default:
            {
              newTrends.Add(tmpTDT.TrendID);
              break;
            }
        }
      }

      UInt32 numValues = _dal.ReadTrendDataAnalogCount(newTrends, StartDT, EndDT);
      numValues += _dal.ReadTrendDataIntegerCount(integerTrends, StartDT, EndDT);
      numValues += _dal.ReadTrendDataEnumCount(oldTrends, StartDT, EndDT);

      //if we found more then 500,000 records we need to set the page timeout limit to something more then default
      if (numValues > 500000)
      {
        ScriptManager scriptManager = (ScriptManager)Master.FindControl("ScriptManager1");
        scriptManager.AsyncPostBackTimeout = 360000;
      }

      double tmpMin = 0;
      double tmpMax = 10000;

      bool isOnlyOneRow = dr.Length > 1;
      int drLength = dr.Length;
      bool noLineData = true;
      foreach (DataRow row in dr)
      {
        TrendDS.tsGroupTrend_Custom1Row tRow = (TrendDS.tsGroupTrend_Custom1Row)row;
        // File trends are never charted; when one is the only trend, the chart and toggle are
        // hidden and its values go to the grid.
        if (tRow.ValueType == (uint)BACstac_Data_Type.bacNetTypeFile)
        {
          if (dr.Length == 1)
          {
            NChartControl1.Visible = false;
            btnViewReport.Visible = false;
            showDataInGridView((int)tRow.TrendID);
          }
          continue;
        }
        if (usedTrendColor.ContainsKey(tRow.Color) == false)
        {
          usedTrendColor.Add(tRow.Color, tRow.TrendID);
        }
        else
        {
          for (int i = defaultColorIndex; i < MAXTRENDS; i++)
          {
            if (defaultColorIndex == defaultColorList.Count)
            {
              defaultColorIndex = 0;
            }
            int tmp = (int)defaultColorList[defaultColorIndex];
            tRow.Color = tmp;
            defaultColorIndex++;
            if (usedTrendColor.ContainsKey(tRow.Color) == false)
            {
              usedTrendColor.Add(tRow.Color, tRow.TrendID);
              break;
            }
          }
        }

        NLegendItemCellData legendTextCell = new NLegendItemCellData();
        legendTextCell.Text = tRow.Name;
        legendTextCell.MarkShape = LegendMarkShape.Simple;
        legendTextCell.MarkLineStyle.Width = new NLength(2, NGraphicsUnit.Pixel);
        //select a different color for multiple trends
        legendTextCell.MarkLineStyle.Color = System.Drawing.Color.FromArgb(tRow.Color);

        legend.Data.Items.Add(legendTextCell);

        if (tRow.TrendType == (uint)TORDAVEXTrendType.LogTrend
            || tRow.TrendType == (uint)TORDAVEXTrendType.StoreTrend
            || tRow.TrendType == (uint)TORDAVEXTrendType.RunTimeLog
            || tRow.TrendType == (uint)TORDAVEXTrendType.StoreTrendMultiple)
        {
          lTrendRetrieve.Visible = true;
        }

        if (tRow.ValueType == 0) //assume Analog
        {
          tRow.ValueType = (uint)BACstac_Data_Type.bacNetTypeAnalog;
        }

        if (tRow.UseCustomY) //custom y yes ? so use custom y title & custom y values
        {
          string customYTitle = tRow.Title;
          wireChartControl(tRow.TrendID, tRow.Name,
            tRow.UseCustomY, tRow.Color, tRow.HighValue, tRow.LowValue,
            tRow.StoreCOV, tRow.ValueType, customYTitle, ref tmpMin, ref tmpMax, isOnlyOneRow, drLength, tRow.TrendType,
            ref noLineData);
        }
        else // no use title from trend group record and High / Low values from trend group
        {
          wireChartControl(tRow.TrendID, tRow.Name,
            tRow.UseCustomY, tRow.Color, high, low,
            tRow.StoreCOV, tRow.ValueType, localTitle, ref tmpMin, ref tmpMax, isOnlyOneRow, drLength, tRow.TrendType,
            ref noLineData);
        }
      }

      if (noLineData)
      {
        addWaterMark();
      }

      // Create the box for the legend and populate it with cells that contain the information

      legend.Data.ExpandMode = LegendExpandMode.ColsFixed;
      legend.Data.ColCount = 3;

      if (newTrends.Count > 0 || integerTrends.Count > 0)
      {
        //obtain a reference to the Y axis of the line chart
        NAxis yAxis = NChartControl1.Charts[0].Axis(StandardAxis.PrimaryY);

        //obtain a reference to the scale configurator of the Y axis
        NLinearScaleConfigurator scaleConfigurator = yAxis.ScaleConfigurator as NLinearScaleConfigurator;

        if (scaleConfigurator != null)
        {
          scaleConfigurator.MajorTickMode = MajorTickMode.AutoMaxCount;
          scaleConfigurator.MaxTickCount = 20;
        }
      }

      // The chart is sent to the browser as an image with an HTML image map.
      NHtmlImageMapResponse webResponse = new NHtmlImageMapResponse();
      this.NChartControl1.ServerSettings.BrowserResponseSettings.DefaultResponse = webResponse;

      trendGroup = null;
      trendName = null;

    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }

  /// <summary>
  /// Shows a bit-string trend in the grid: each stored value is turned into text by
  /// Utils.getBitStringValue using the enum names of the trend's configured property, and grid
  /// columns 2 to 8 are hidden.
  /// </summary>
  private void showDataInGridView(int TrendID)
  {
    try
    {
      TrendDS.tsDataDataDataTable myData = new TrendDS.tsDataDataDataTable();

      _dal.ReadTrendDataData(myData, TrendID, StartDT, EndDT);
      if (myData.Rows.Count > 0)
      {
        TrendDS.tsTrendConfigDataTable tmtTrendConfig = new TrendDS.tsTrendConfigDataTable();
        _dal.ReadTrendConfigurationByTrendID(tmtTrendConfig, TrendID);
        string[] myEnumNames = null;
        // Without a configuration row the enum names stay null and are passed to
        // Utils.getBitStringValue that way.
        if (tmtTrendConfig.Rows.Count > 0)
        {
          TrendDS.tsTrendConfigRow trendConfigRow = (TrendDS.tsTrendConfigRow)tmtTrendConfig.Rows[0];
          System.Type enumValue = BacNetEnumDefinitionHelper.enumType((BACstac_Property_ID)trendConfigRow.PropertyType);
          myEnumNames = System.Enum.GetNames(enumValue);
        }
        ReportingDataset.BACnet_TrendsDataTable displayTrendData
          = new ReportingDataset.BACnet_TrendsDataTable();
        foreach (TrendDS.tsDataDataRow row in myData.Rows)
        {
          ReportingDataset.BACnet_TrendsRow myRow = displayTrendData.NewBACnet_TrendsRow();
          myRow.TimeStamp = row.TimeStamp;
          myRow.Value1 = Utils.getBitStringValue(myEnumNames, row.Value);
          displayTrendData.Rows.Add(myRow);
        }
        for (int i = 2; i < 9; i++)
        {
          ReportViewer1.Columns[i].Visible = false;
        }
        ReportViewer1.DataSource = displayTrendData;
        ReportViewer1.DataBind();
        ReportViewer1.Visible = true;
        btnViewReport.Visible = false;
        myData = null;
        tmtTrendConfig = null;
        displayTrendData = null;
      }
    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }

  /// <summary>
  /// Chooses the Y range from the data: rows are sorted by Value, ignoring -99999, and column 2 of
  /// the first and last rows gives min and max. For groups, min and max are widened to the running
  /// TheMin/TheMax, which are updated in turn.
  /// </summary>
  private static void getMaxAndMinValue(DataTable myData,
    ref double lowValue, ref double highValue, uint ValueType,
    ref double TheMax, ref double TheMin, bool IsGroup)
  {

    DataRow[] sortedRows = myData.Select("Value <> - 99999", "Value ASC");

    if (sortedRows.Length > 0)
    {
      double min = Convert.ToDouble(sortedRows[0][2].ToString());
      double max = Convert.ToDouble(sortedRows[sortedRows.Length - 1][2].ToString());

      if (IsGroup)
      {
        if (TheMax > max)
        {
          max = TheMax;
        }
        else
        {
          TheMax = max;
        }
        if (min > TheMin)
        {
          min = TheMin;
        }
        else
        {
          TheMin = min;
        }
      }
      //if min and max are same value, tweak them
      if (lowValue == highValue)
      {
        if (min != max)
        {
          lowValue = min - ((max - min) * 0.01);
          highValue = max + ((max - min) * 0.01);
        }
        else
        {
          lowValue = min - 1.0d;
          highValue = max + 1.0d;
        }
      }
      else
      { //aithough user specs a min max for Y axis, if the actual data is greater, then fudge the Y axis
        // A configured bound that equals the data bound is pushed out by 1 percent of the data
        // range, so the line is not drawn on the axis edge.
        if (lowValue == min)
        {
          lowValue = min - ((max - min) * 0.01);
        }

        if (highValue == max)
        {
          highValue = max + ((max - min) * 0.01);
        }
      }
    }
    else
    {
      // No data: 0 to 100 for analog, multistate and integer types, otherwise -0.01 to 1.01.
      switch (ValueType)
      {
        case (uint)BACstac_Data_Type.bacNetTypeAnalog:
        case (uint)BACstac_Data_Type.bacNetTypeMultiStateValue:
        case (uint)BACstac_Data_Type.bacNetTypeInteger:
          lowValue = 0;
          highValue = 100;
          break;
        default:
          lowValue = -1 * 0.01;
          highValue = 1 + 0.01;
          break;
      }
    }
  }

  #endregion

  #region data filtering logic
  /// <summary>
  /// Thins analog data by walking back from EndDT in steps of 1/500 of the window; each step
  /// averages every remaining row at or after the step start, deletes those rows, and adds one
  /// averaged row at the step start. E.g. a 500 minute window gives 1 minute steps.
  /// </summary>
  private TrendDS.tsDataAnalogDataTable filterData(TrendDS.tsDataAnalogDataTable myData)
  {
    TrendDS.tsDataAnalogDataTable filteredDT = new TrendDS.tsDataAnalogDataTable();
    try
    {
      long totalTicks = this.EndDT.Ticks - this.StartDT.Ticks;
      totalTicks = totalTicks / 500; //diveide this up into about 500 chunks
      TimeSpan timeBetweenChunks = new TimeSpan(totalTicks);
      DateTime LastDate = this.EndDT.Subtract(timeBetweenChunks);
      while (LastDate >= StartDT)
      {
        int count = 0;
        double total = 0;
        int trendID = 0;
        foreach (DataRow row in myData.Select("TimeStamp >= '" + LastDate.ToString() + "'"))
        {
          TrendDS.tsDataAnalogRow tmpRow =
            (TrendDS.tsDataAnalogRow)row;
          total += tmpRow.Value;
          count++;
          trendID = tmpRow.TrendID;
          tmpRow.Delete();
        }
        myData.AcceptChanges();
        if (count != 0)
        {
          TrendDS.tsDataAnalogRow newRow =
            filteredDT.NewtsDataAnalogRow();
          newRow.Value = (total / count);
          newRow.TrendID = trendID;
          newRow.TimeStamp = LastDate;
          filteredDT.Rows.Add(newRow);
        }
        // Once all rows have been averaged, LastDate is moved to StartDT so the subtraction below
        // ends the loop.
        if (myData.Rows.Count == 0)
        {
          LastDate = this.StartDT;
        }
        LastDate = LastDate.Subtract(timeBetweenChunks);
      }
      filteredDT.AcceptChanges();
    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
    return filteredDT;
  }
  #endregion

  #region Export CVS
  /// <summary>
  /// Export is allowed when the "Trend" export settings hold the TrendViewer_Export flag; with no
  /// "Trend" entry the flags are None and the tooltip explains why the button is disabled.
  /// </summary>
  private bool exportable(out string tooltipMessage)
  {
    ReportExportSettings settings;
    string err;
    _dal.GetReportExportSettings(out settings, out err);
    ReportExportFlags flags;
    if (!settings.TryGetValue("Trend", out flags))
    {
      flags = ReportExportFlagsExtension.None();
    }
    bool exportable = flags.HasFlag(ReportExportFlags.TrendViewer_Export);
    if (exportable)
    {
      tooltipMessage = string.Empty;
    }
    else
    {
      tooltipMessage = "Export to CSV is disabled";
    }
    return exportable;
  }

  /// <summary>
  /// Moves the start picker to the end picker minus the preset hours; with an empty end picker
  /// nothing changes. UpdatePanel2 holds the start picker.
  /// </summary>
  private void setStartDateForTimeFrame()
  {
    CultureInfo cultureInfo = Common.GetBrowserCulture(Request);
    TimeSpan frame = new TimeSpan(int.Parse(QuickViewList1.SelectedValue), 0, 0);
    DateTime? localEndDT = TVEndDateCalendar.SelectedDate;
    if (localEndDT != null)
    {
      EndDT = DateTime.Parse(TVEndDateCalendar.SelectedDate.Value.ToString(), cultureInfo);
      StartDT = EndDT.Subtract(frame);
      TVStartDateCalendar.SelectedDate = StartDT;
      UpdatePanel2.Update();
    }
  }
  /// <summary>
  /// Builds a CSV of the selected trend or group for the current window and sends it as an
  /// attachment in place of the page; the Session flag then makes Render send nothing else.
  /// </summary>
  protected void btnCSV_Click(object sender, EventArgs e)
  {
    try
    {
      #region check if csv export is allowed - hack
      string exportToolTip;
      // The permission is checked again on the server, since the button state came from an earlier
      // response.
      if (!exportable(out exportToolTip))
      {
        btnExportCSV.Enabled = false;
        btnExportCSV.ToolTip = exportToolTip;
        this.UpdatePanel8.Update();
        return;
      }
      #endregion
      

      ((TCPortalMas)Master).ResetSessionTimeout();	// must reset the timeout

      // Export needs a tree selection or query-string navigation; otherwise the handler returns
      // without a response change.
      if (TreeView1.SelectedNode == null && Session[TREND_VIEWER_DATA + "NavigatTrend"] == null)
      {
        return;
      }

      if (!Page.IsValid)
      {
        return;
      }

      CultureInfo cultureInfo = Common.GetBrowserCulture(Request);
      EndDT = DateTime.Parse(TVEndDateCalendar.SelectedDate.Value.ToString(), cultureInfo);
      StartDT = DateTime.Parse(TVStartDateCalendar.SelectedDate.Value.ToString(), cultureInfo);

      int trendId = 0;
      int trendGroupId = 0;
      bool bIsGroupTrend = false;

      // The selection is resolved the same way as in lTrendRetrieve_Click: leaf trend and parent
      // group, or a whole group.
      if (TreeView1.SelectedNode != null)
      {
        if (TreeView1.SelectedNode.ChildNodes.Count == 0)
        {
          trendId = int.Parse(TreeView1.SelectedNode.Value);
          trendGroupId = int.Parse(TreeView1.SelectedNode.Parent.Value);
        }
        else
        {
          TreeNode node = TreeView1.SelectedNode.ChildNodes[0];
          if (node.ChildNodes.Count > 0)
          {
            trendGroupId = int.Parse(node.Value);
          }
          else
          {
            trendGroupId = int.Parse(TreeView1.SelectedNode.Value);
          }
          bIsGroupTrend = true;
        }
      }
      else if (Session[TREND_VIEWER_DATA + "NavigatTrend"] != null
        && Request.QueryString["TrendId"] != null
        && Request.QueryString["TrendGroupId"] != null)
      {
        trendId = int.Parse(Request.QueryString["TrendId"]);
        trendGroupId = int.Parse(Request.QueryString["TrendGroupId"]);
        if (trendId == -1 || trendId == 0)
        {
          bIsGroupTrend = true;
        }
      }

      string sTitle = "trend";

      HttpResponse response = System.Web.HttpContext.Current.Response;

      try
      {
        string[] myEnumNames = null;
        bool IsMultiValue = false;
        StringBuilder csv = new StringBuilder();

        if (!bIsGroupTrend) //if none of the group trends was selected, legacy
        {
          TrendDS.tsGroupTrend_Custom1DataTable colInfo = new TrendDS.tsGroupTrend_Custom1DataTable();
          _dal.ReadTrendsCustom(colInfo);

          // If no row matches the trend and group, the indexing throws and the inner catch sends
          // the exception text as the response body.
          TrendDS.tsGroupTrend_Custom1Row colRow
            = (TrendDS.tsGroupTrend_Custom1Row)colInfo.Select("TrendID = " + trendId + " And GroupID = " + trendGroupId)[0];

          DataTable exportValues = getData(trendId, colRow.StoreCOV, colRow.ValueType);
          exportValues.Constraints.Clear();
          // Removing TrendID leaves the timestamp in column 0 and the value in column 1, which the
          // row loops below rely on.
          exportValues.Columns.Remove("TrendID");
          sTitle = colRow.Name;
          #region multi-state processing?
          // File trends hold comma-separated bits, which are written as enum names through
          // getBitStringData.
          if (colRow.ValueType == (uint)BACstac_Data_Type.bacNetTypeFile)
          {
            IsMultiValue = true;
            TrendDS.tsTrendConfigDataTable tmpMulti = new TrendDS.tsTrendConfigDataTable();
            _dal.ReadTrendConfigurationByTrendID(tmpMulti, colRow.TrendID);
            if (tmpMulti.Rows.Count > 0)
            {
              TrendDS.tsTrendConfigRow tmpCfg = (TrendDS.tsTrendConfigRow)tmpMulti.Rows[0];
              System.Type enumType = BacNetEnumDefinitionHelper.enumType((BACstac_Property_ID)tmpCfg.PropertyType);
              myEnumNames = System.Enum.GetNames(enumType);
            }
            tmpMulti = null;
          }
          #endregion
          TORDAVEXTrendType trendType = (TORDAVEXTrendType)colRow.TrendType;
          // Run-time logs become on/off pairs: a "1" row sets the on time, a later "0" row closes
          // the pair, and the duration is off minus on, e.g. on 08:00 and off 09:30 give
          // "01:30:00".
          if (trendType == TORDAVEXTrendType.RunTimeLog)
          {
            csv.Append("\"");
            csv.Append("On Time");
            csv.Append("\"");
            csv.Append(",");
            csv.Append("\"");
            csv.Append("Off Time");
            csv.Append("\"");
            csv.Append(",");
            csv.Append("\"");
            csv.Append("Duration ");
            csv.Append("\"");
            csv.Append("\r\n");
            int iLinesWritten = 1;
            bool onTime = false;
            bool offTime = false;
            string onTimeStr = "";
            string offTimeStr = "";

            foreach (DataRow dr in exportValues.Rows)
            {
              // Output stops at 65535 lines, the header counted as the first.
              if (iLinesWritten >= 65535)
                break;

              if (dr[1].ToString() == "1")
              {
                DateTime rowDateTimpl = Convert.ToDateTime(dr[0].ToString());
                onTimeStr = rowDateTimpl.ToString(cultureInfo);
                onTime = true;
              }
              if (dr[1].ToString() == "0")
              {
                DateTime rowDateTimeImpl = Convert.ToDateTime(dr[0].ToString());
                offTimeStr = rowDateTimeImpl.ToString(cultureInfo);

                // The off time completes the pair only when both strings parse back to times with
                // off after on; a "0" before any "1" just updates offTimeStr.
                if (onTime)
                {
                  //make sure we are comparing strings compatible with calendar.
                  //
                  try
                  {
                    DateTime onDT = LocalizedCultureInfo.GetDateFromString(onTimeStr, cultureInfo);
                    DateTime offDT = LocalizedCultureInfo.GetDateFromString(offTimeStr, cultureInfo);

                    if (onDT < offDT)
                    {
                      offTime = true;
                    }
                  }
                  catch
                  {

                  }

                }
              }
              // After a pair is written, all pair state is reset, so the next "1" starts a new
              // pair.
              if (onTime)
              {
                if (offTime)
                {
                  try
                  {
                    DateTime onDT = LocalizedCultureInfo.GetDateFromString(onTimeStr, cultureInfo);
                    DateTime offDT = LocalizedCultureInfo.GetDateFromString(offTimeStr, cultureInfo);
                    TimeSpan span = offDT.Subtract(onDT);

                    csv.Append("\"");
                    csv.Append(onTimeStr);
                    csv.Append("\"");
                    csv.Append(",");
                    csv.Append("\"");
                    csv.Append(offTimeStr);
                    csv.Append("\"");
                    csv.Append(",");
                    csv.Append("\"");
                    csv.Append(span.ToString());
                    csv.Append("\"");
                    csv.Append("\r\n");
                    iLinesWritten++;

                    onTime = false;
                    offTime = false;
                    onTimeStr = "";
                    offTimeStr = "";
                  }
                  catch
                  {

                  }
                }
              }
            }

            // write the last on period that has no matching off time yet
            if (onTime)
            {
              // A trailing on period is written with the last off time seen; if either string
              // cannot be parsed, the catch leaves the line out.
              try
              {
                DateTime onDT = LocalizedCultureInfo.GetDateFromString(onTimeStr, cultureInfo);
                DateTime offDT = LocalizedCultureInfo.GetDateFromString(offTimeStr, cultureInfo);
                TimeSpan span = offDT.Subtract(onDT);

                csv.Append("\"");
                csv.Append(onTimeStr);
                csv.Append("\"");
                csv.Append(",");
                csv.Append("\"");
                csv.Append(offTimeStr);
                csv.Append("\"");
                csv.Append(",");
                csv.Append("\"");
                csv.Append(span.ToString());
                csv.Append("\"");
                csv.Append("\r\n");
              }
              catch
              {

              }
            }

          }
          else
          {
            // Generic trends: a quoted header of column names, then one line per row with column 0
            // as a browser-culture date, DBNull as NULL, and values as text or enum names.
            int i = 0;
            foreach (DataColumn col in exportValues.Columns)
            {
              if (i > 0)
              {
                csv.Append(",");
              }

              csv.Append("\"");
              csv.Append(col.ColumnName);
              csv.Append("\"");
              i++;
            }
            csv.Append("\r\n");

            int iLinesWritten = 1;

            foreach (DataRow row in exportValues.Rows)
            {
              if (iLinesWritten >= 65535)
                break;
              i = 0;
              foreach (DataColumn col in exportValues.Columns)
              {
                if (i > 0)
                {
                  csv.Append(",");
                }

                csv.Append("\"");

                if (i < 1)
                {
                  DateTime rowDateTimeImpl = Convert.ToDateTime(row[col].ToString());
                  csv.Append(rowDateTimeImpl.ToString(cultureInfo));
                }
                else if (row[col] is DBNull)
                {
                  csv.Append("NULL");
                }
                else if (IsMultiValue)
                {
                  csv.Append(getBitStringData(myEnumNames, row[col].ToString()));
                }
                else
                {
                  csv.Append(row[col].ToString());
                }
                csv.Append("\"");
                i++;
              }
              csv.Append("\r\n");
              iLinesWritten++;
            }
          }

          colInfo = null;
          exportValues = null;
        }
        else //group trend
        {
          // Group export writes trends side by side: a name row, a column header row, then one
          // line per row index across all trends.
          TrendDS.tsGroupDataTable trendGroup = new TrendDS.tsGroupDataTable();
          _dal.ReadTSGroups(trendGroup);

          TrendDS.tsGroupRow[] groupSelectedRows = (TrendDS.tsGroupRow[])trendGroup.Select("GroupID = " + trendGroupId);

          if (groupSelectedRows.Length > 0)
          {
            sTitle = groupSelectedRows[0].Name;
          }

          TrendDS.tsGroupTrend_Custom1DataTable trendName = new TrendDS.tsGroupTrend_Custom1DataTable();
          _dal.ReadTrendsCustom(trendName);

          TrendDS.tsGroupTrend_Custom1Row[] trendNameRows =
            (TrendDS.tsGroupTrend_Custom1Row[])trendName.Select("GroupID=" + trendGroupId);

          ArrayList trendIdArrayList = new ArrayList();

          System.Collections.Hashtable dataTables = new System.Collections.Hashtable();
          System.Collections.Hashtable trendTypes = new Hashtable();
          System.Collections.Hashtable runTimeLogData = new Hashtable();

          int valueCount = 0;
          int longestTrend = 0;

          foreach (TrendDS.tsGroupTrend_Custom1Row thetRow in trendNameRows)
          {
            // In a group with more than one trend, File trends are skipped; a single File trend is
            // exported with enum names.
            if (trendNameRows.Length > 1)
            {
              if (thetRow.ValueType == (uint)BACstac_Data_Type.bacNetTypeFile)
                continue;
            }
            else
            {
              if (thetRow.ValueType == (uint)BACstac_Data_Type.bacNetTypeFile)
              {
                IsMultiValue = true;
                TrendDS.tsTrendConfigDataTable tmpMulti = new TrendDS.tsTrendConfigDataTable();
                _dal.ReadTrendConfigurationByTrendID(tmpMulti, thetRow.TrendID);
                if (tmpMulti.Rows.Count > 0)
                {
                  TrendDS.tsTrendConfigRow tmpCfg = (TrendDS.tsTrendConfigRow)tmpMulti.Rows[0];
                  System.Type enumType = BacNetEnumDefinitionHelper.enumType((BACstac_Property_ID)tmpCfg.PropertyType);
                  myEnumNames = System.Enum.GetNames(enumType);
                }

                tmpMulti = null;
              }
            }

            if (valueCount > 0)
            {
              csv.Append(",");
            }

            TrendDS.tsGroupTrend_Custom1Row colRow = thetRow;

            DataTable exportValues = getData(colRow.TrendID, colRow.StoreCOV, colRow.ValueType);
            exportValues.Constraints.Clear();
            exportValues.Columns.Remove("TrendID");

            // The longest trend sets how many data lines the row loop writes.
            longestTrend = longestTrend > exportValues.Rows.Count ? longestTrend : exportValues.Rows.Count;

            trendIdArrayList.Add(colRow.TrendID);


            // Tables and types are keyed by trend ID; for a repeated ID the first table and type
            // are kept, while the ID list holds every occurrence.
            if (!dataTables.ContainsKey(colRow.TrendID))
            {
              dataTables.Add(colRow.TrendID, exportValues);
            }

            TORDAVEXTrendType trendType = (TORDAVEXTrendType)colRow.TrendType;

            if (!trendTypes.ContainsKey(colRow.TrendID))
            {
              trendTypes.Add(colRow.TrendID, trendType);
            }

            // Each name is followed by a comma and preceded by the separator of the next name, so
            // an ordinary trend spans two columns (time, value) and a run-time log, with one more
            // comma, spans three.
            if (trendType == TORDAVEXTrendType.RunTimeLog)
            {

              csv.Append("\"" + colRow.Name + "\"" + ",,");
            }
            else
            {
              csv.Append("\"" + colRow.Name + "\"" + ",");
            }

            valueCount++;
            exportValues = null;
          }
          csv.Append("\r\n");
          int iColCount = 0;
          foreach (int trendID in trendIdArrayList)
          {
            if (trendTypes.ContainsKey(trendID))
            {
              TORDAVEXTrendType tmpTrendType = (TORDAVEXTrendType)trendTypes[trendID];
              DataTable dt = (DataTable)dataTables[trendID];
              if (dt != null)
              {
                if (tmpTrendType == TORDAVEXTrendType.RunTimeLog)
                {
                  // On/off pairs for the run-time log are computed once here and then read by row
                  // index in the loop below.
                  getRunTimeLogData(runTimeLogData, dt, trendID, longestTrend);

                  if (iColCount > 0)
                  {
                    csv.Append(",");
                  }

                  csv.Append("\"");
                  csv.Append("On Time");
                  csv.Append("\"");
                  csv.Append(",");
                  csv.Append("\"");
                  csv.Append("Off Time");
                  csv.Append("\"");
                  csv.Append(",");
                  csv.Append("\"");
                  csv.Append("Duration ");
                  csv.Append("\"");
                  iColCount++;
                }
                else
                {
                  foreach (DataColumn col in dt.Columns)
                  {
                    if (iColCount > 0)
                    {
                      csv.Append(",");
                    }

                    csv.Append("\"");
                    csv.Append(col.ColumnName);
                    csv.Append("\"");
                    iColCount++;
                  }
                }
              }
            }
          }
          csv.Append("\r\n");

          int iLinesWritten = 0;

          // Each line joins row rowCount of every trend; a trend with fewer rows is padded with
          // empty quoted cells, and the loop stops at 65533 data lines.
          for (int rowCount = 0; rowCount < longestTrend; rowCount++)
          {
            if (rowCount >= 65533)
              break;

            TORDAVEXTrendType tmpTrendType;

            iLinesWritten = 0;

            foreach (int trendID in trendIdArrayList)
            {
              if (trendTypes.ContainsKey(trendID))
              {
                tmpTrendType = (TORDAVEXTrendType)trendTypes[trendID];

                DataTable dt = (DataTable)dataTables[trendID];

                ArrayList runTimeLogInfo = new ArrayList();

                if (tmpTrendType == TORDAVEXTrendType.RunTimeLog)
                {
                  runTimeLogInfo = (ArrayList)runTimeLogData[trendID];
                  // A run-time log with no pair left for this row writes three empty cells.
                  if (runTimeLogInfo == null || rowCount >= runTimeLogInfo.Count)
                  {
                    if (iLinesWritten > 0)
                    {
                      csv.Append(",");
                    }
                    csv.Append("\"");
                    csv.Append("");
                    csv.Append("\"");
                    csv.Append(",");
                    csv.Append("\"");
                    csv.Append("");
                    csv.Append("\"");
                    csv.Append(",");
                    csv.Append("\"");
                    csv.Append("");
                    csv.Append("\"");
                    iLinesWritten++;

                    continue;
                  }
                }

                if (dt != null)
                {
                  if (tmpTrendType == TORDAVEXTrendType.RunTimeLog)
                  {
                    CVSExportDataHelper det = (CVSExportDataHelper)runTimeLogInfo[rowCount];
                    if (det != null)
                    {
                      if (iLinesWritten > 0)
                      {
                        csv.Append(",");
                      }

                      csv.Append("\"");
                      csv.Append(det.OnTimeStr);
                      csv.Append("\"");
                      csv.Append(",");
                      csv.Append("\"");
                      csv.Append(det.OffTimeStr);
                      csv.Append("\"");
                      csv.Append(",");
                      csv.Append("\"");
                      csv.Append(det.TheTimeSpan.ToString());
                      csv.Append("\"");
                      iLinesWritten++;
                    }
                    else
                    {
                      if (iLinesWritten > 0)
                      {
                        csv.Append(",");
                      }

                      csv.Append("\"");
                      csv.Append("");
                      csv.Append("\"");
                      csv.Append(",");
                      csv.Append("\"");
                      csv.Append("");
                      csv.Append("\"");
                      csv.Append(",");
                      csv.Append("\"");
                      csv.Append("");
                      csv.Append("\"");
                      iLinesWritten++;
                    }
                  }
                  else
                  {

                    int i = 0;

                    foreach (DataColumn col in dt.Columns)
                    {
                      if (iLinesWritten > 0)
                      {
                        csv.Append(",");
                      }

                      // Past the end of a shorter trend each of its columns gets an empty quoted
                      // cell.
                      if (dt.Rows.Count > rowCount)
                      {
                        csv.Append("\"");

                        // Only the first column is written as a browser-culture date, since i
                        // becomes 1 after it.
                        if (i < 1)
                        {
                          DateTime rowDateTimeImpl = Convert.ToDateTime(dt.Rows[rowCount][col].ToString());
                          csv.Append(rowDateTimeImpl.ToString(cultureInfo));
                          i++;
                        }
                        else if (dt.Rows[rowCount][col] is DBNull)
                        {
                          csv.Append("NULL");
                        }
                        else if (IsMultiValue)
                        {
                          csv.Append(getBitStringData(myEnumNames, dt.Rows[rowCount][col].ToString()));
                        }
                        else
                        {
                          csv.Append(dt.Rows[rowCount][col].ToString());
                        }
                        csv.Append("\"");
                      }
                      else
                      {
                        csv.Append("\"");
                        csv.Append("\"");
                      }
                      iLinesWritten++;
                    }
                  }
                }

                runTimeLogInfo = null;
              }
            }

            csv.Append("\r\n");
          }

          trendGroup = null;
          trendName = null;
        }

        // clear the page response and send the csv file as an attachment instead
        response.Clear();
        // The download name is the trend or group title with spaces replaced, e.g. "Boiler Temp"
        // becomes "Boiler_Temp.csv"; the default title is "trend".
        response.AddHeader("Content-Disposition", "attachment;filename=" + sTitle.Replace(" ", "_") + ".csv");
        response.ContentType = "application/octet-stream";
        string myString = csv.ToString();
        System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
        // GetBytes writes UTF-8 without a byte order mark, and Content-Length is taken from the
        // byte count so it matches the body.
        byte[] preBytes = encoder.GetBytes(myString);

        response.AddHeader("Content-Length", preBytes.Length.ToString());
        response.BinaryWrite(preBytes);
      }
      catch (Exception ex)
      {
        // On failure the headers and content are cleared and the exception message and stack trace
        // are sent as one quoted field in ASCII.
        response.ClearHeaders();
        response.ClearContent();
        string exLong = "\"" + ex.Message + ex.StackTrace + "\"";
        System.Text.ASCIIEncoding encoder = new System.Text.ASCIIEncoding();
        response.BinaryWrite(encoder.GetBytes(exLong));
      }
      // The flag makes Render flush only the CSV, and CompleteRequest skips the remaining pipeline
      // events; Page_Load resets the flag on the next request.
      Session["ExportTrendCSVCalled"] = "true";
      HttpContext.Current.ApplicationInstance.CompleteRequest();

    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }

  /// <summary>
  /// Turns a comma-separated bit list into the names of the set bits, e.g. names {A, B, C} and
  /// input "1,0,1" give "A,C". Empty names, a count mismatch or no set bit return the input
  /// unchanged.
  /// </summary>
  protected static string getBitStringData(string[] enumNames, string inputStr)
  {
    if (enumNames.Length > 0)
    {
      string[] inputStrArr = inputStr.Split(',');
      string outputStr = "";
      bool match = false;
      if(inputStrArr.Length == enumNames.Length)
      {
        for (int i = 0; i < inputStrArr.Length; i++)
        {
          if(inputStrArr[i].Trim() == "1")
          {
            if(match)
              outputStr += ",";
            if(i < enumNames.Length)
            {
              outputStr += enumNames[i];
              match = true;
            }
          }
        }
        if(match)
          return outputStr;
      }
    }
    return inputStr;
  }

  // to allow csv export
  protected void getRunTimeLogData(System.Collections.Hashtable runTimeLogDataListt, DataTable trendDataTable,
    int trendId, int maxValues)
  {
    try
    {
      // Pairs "1" (on) and later "0" (off) rows into CVSExportDataHelper entries in the same way
      // as the single-trend export, reading at most maxValues, 65533 and the table's row count,
      // and stores the list under trendId unless that key already exists.
      ArrayList runTimeLogDataList = new ArrayList();

      System.Collections.Hashtable tmpHashTable = runTimeLogDataListt;

      if (trendDataTable != null)
      {
        CultureInfo cultureInfo = Common.GetBrowserCulture(Request);

        CVSExportDataHelper myHelper = new CVSExportDataHelper();

        for (int i = 0; i < maxValues; i++)
        {
          if (i >= 65533)
          {
            break;
          }
          //check if we are done
          if (i >= trendDataTable.Rows.Count)
          {
            break;
          }

          // Column 1 holds the value and column 0 the timestamp, since TrendID was removed before
          // this call.
          if (trendDataTable.Rows[i][1].ToString() == "1")
          {
            myHelper.OnTime = true;
            DateTime rowDateTimeImpl = Convert.ToDateTime(trendDataTable.Rows[i][0].ToString());
            myHelper.OnTimeStr = rowDateTimeImpl.ToString(cultureInfo);
          }
          if (trendDataTable.Rows[i][1].ToString() == "0")
          {
            DateTime rowDateTimeImpl = Convert.ToDateTime(trendDataTable.Rows[i][0].ToString());
            myHelper.OffTimeStr = rowDateTimeImpl.ToString(cultureInfo);
            if (myHelper.OnTime)
            {
              //make sure that on time is before off time, making sure we have cultur settings correct
              try
              {
                DateTime onDT = LocalizedCultureInfo.GetDateFromString(myHelper.OnTimeStr, cultureInfo);
                DateTime offDT = LocalizedCultureInfo.GetDateFromString(myHelper.OffTimeStr, cultureInfo);

                if (onDT < offDT)
                {
                  myHelper.OffTime = true;
                }
              }
              catch
              { }

            }
          }
          // Once both flags are set the duration is stored and a fresh helper is started for the
          // next pair; an on time without a later off time is not added to the list.
          if (myHelper.OnTime && myHelper.OffTime)
          {
            try
            {
              DateTime onDT = LocalizedCultureInfo.GetDateFromString(myHelper.OnTimeStr, cultureInfo);
              DateTime offDT = LocalizedCultureInfo.GetDateFromString(myHelper.OffTimeStr, cultureInfo);

              TimeSpan span = offDT.Subtract(onDT);
              myHelper.TheTimeSpan = span;
              runTimeLogDataList.Add(myHelper);
              myHelper = new CVSExportDataHelper();
            }
            catch
            {

            }
          }
        }
      }

      if (!tmpHashTable.ContainsKey(trendId))
      {
        tmpHashTable.Add(trendId, runTimeLogDataList);
      }
    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }
  #endregion


  /// <summary>
  /// Server check of the two pickers: an empty end picker is filled with m_stopTime unless its text
  /// could not be parsed, which fails validation and keeps the text in HfEndDate. In custom mode
  /// the start is handled the same way with m_startTime, and the end must then be after the start.
  /// </summary>
  protected void DateValidator_ServerValidate(object source, ServerValidateEventArgs args)
  {
    try
    {
      HfStartDate.Value = null;
      HfEndDate.Value = null;
      DateValidator.ErrorMessage = string.Empty;

      if (TVEndDateCalendar.SelectedDate == null)
      {
        RadDateInput raddateinput = ((RadDatePicker)TVEndDateCalendar).DateInput;

        if (TVEndDateCalendar.IsEmpty || !string.IsNullOrWhiteSpace(raddateinput.InvalidTextBoxValue))
        {
          DateValidator.IsValid = false;
          args.IsValid = false;
          DateValidator.ErrorMessage = "Invalid end date ('" + raddateinput.InvalidTextBoxValue
            + "'). Please enter a correct date.";
          HfEndDate.Value = raddateinput.InvalidTextBoxValue;
          TVEndDateCalendar.ToolTip = "Invalid end date";
        }
        else
        {
          TVEndDateCalendar.SelectedDate = m_stopTime;
        }
      }
      if (QuickViewList1.SelectedValue == "0")
      {
        if (TVStartDateCalendar.SelectedDate == null)
        {
          RadDateInput raddateinput = ((RadDatePicker)TVStartDateCalendar).DateInput;

          if (TVStartDateCalendar.IsEmpty || !string.IsNullOrWhiteSpace(raddateinput.InvalidTextBoxValue))
          {
            if (DateValidator.IsValid)
            {
              DateValidator.IsValid = false;
              args.IsValid = false;
              DateValidator.ErrorMessage = "Invalid start date ('" + raddateinput.InvalidTextBoxValue
                + "'). Please enter a correct date.";
            }
            else
            {
              // When both dates are invalid, the message replaces the end-date message, which was
              // set first.
              DateValidator.ErrorMessage = "Invalid start ('" + raddateinput.InvalidTextBoxValue
                + "') and end ('" + raddateinput.InvalidTextBoxValue + "') dates. Please enter correct dates.";
            }
            HfStartDate.Value = raddateinput.InvalidTextBoxValue;
            TVStartDateCalendar.ToolTip = "Invalid start date";
          }
          else
          {
            TVStartDateCalendar.SelectedDate = m_startTime;
          }
        }
        // The order check runs only while the page is still valid, so a bad date is not reported
        // twice.
        if (Page.IsValid)
        {
          if ((TVEndDateCalendar.SelectedDate <= TVStartDateCalendar.SelectedDate))
          {
            DateValidator.IsValid = false;
            args.IsValid = false;
            DateValidator.ErrorMessage = "End date should be greater than start date.";
          }
        }
      }
      else if (DateValidator.IsValid)
      {
        setStartDateForTimeFrame();
      }
    }
    catch (Exception exc)
    {
      // Any exception during the check fails validation and shows the exception text.
      DateValidator.IsValid = false;
      args.IsValid = false;
      DateValidator.ErrorMessage = exc.ToString();
    }

  }

  /// <summary>
  /// Sets the end picker to the current time; with a preset window the start picker follows it.
  /// </summary>
  protected void btnEndNow_Click(object sender, EventArgs e)
  {
    TVEndDateCalendar.SelectedDate = DateTime.Now;
    if (QuickViewList1.SelectedValue != "0")
    {
      setStartDateForTimeFrame();
    }
  }

  #region CHART VIEWER SETUP HELPER METHODS

  /// <summary>
  /// Merges the selected trends into one grid table: trend k (1-based) writes column k, and trends
  /// with the same timestamp share a row through rowTime. E.g. trend 1 at 10:00 = 5 and trend 2 at
  /// 10:00 = 7 and 10:01 = 8 give rows (0, 10:00, 5, 7) and (1, 10:01, empty, 8).
  /// </summary>
  private NortaZo.TC.DAL.ReportingDataset.BACnet_TrendsDataTable GetTrendDT(System.Collections.ArrayList trendIDs)
  {
    NortaZo.TC.DAL.ReportingDataset.BACnet_TrendsDataTable datay = new NortaZo.TC.DAL.ReportingDataset.BACnet_TrendsDataTable();
    System.Collections.Generic.Dictionary<System.DateTime, int> rowTime
      = new System.Collections.Generic.Dictionary<System.DateTime, int>();
    try
    {
      int trendCount = 1;
      int rowNumber = 0;

      foreach (int trendID in trendIDs)
      {
        ReportingDataset.BACnet_TrendDataTable curTrend = GetTrend(trendID, trendCount);
        foreach (ReportingDataset.BACnet_TrendRow trnRow in curTrend)
        {
          if (rowTime.ContainsKey(trnRow.TimeStamp))
          {
            int trnRowNum = rowTime[trnRow.TimeStamp];
            // The existing row is found by its row number and timestamp, the table's key pair,
            // taken from rowTime.
            ReportingDataset.BACnet_TrendsRow rowUpdate = datay.FindByRowNumberTimeStamp(trnRowNum, trnRow.TimeStamp);
            rowUpdate[trendCount] = trnRow.Value;
          }
          else
          {
            rowTime.Add(trnRow.TimeStamp, rowNumber);
            ReportingDataset.BACnet_TrendsRow myRow = (ReportingDataset.BACnet_TrendsRow)datay.NewRow();
            myRow.TimeStamp = trnRow.TimeStamp;
            myRow[trendCount] = trnRow.Value;
            myRow.RowNumber = rowNumber;
            myRow.Display_TimeStamp = trnRow.TimeStamp;
            datay.AddBACnet_TrendsRow(myRow);
            rowNumber++;
          }
        }
        trendCount++;
        datay.AcceptChanges();
        curTrend = null;
      }
      // Gaps in change-of-value columns are filled before trimming, so kept rows carry values from
      // earlier rows.
      MassageCOVColumns(datay);
      bool rowsTrimmed = false;

      if (datay.Count >= MAXROWS)
      {
        TrimRowCount(datay, ref rowsTrimmed);
      }

      if (rowsTrimmed)
      {
        m_rowsTruncated = true;
      }
    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
    return datay;
  }
  /// <summary>
  /// Reads one trend for the grid window m_startTime to m_stopTime, capped at MAXROWS rows, records
  /// its COV flag, and fills empty enum values from the RawValue column as text.
  /// </summary>
  private NortaZo.TC.DAL.ReportingDataset.BACnet_TrendDataTable GetTrend(int trendID, int trendNum)
  {
    NortaZo.TC.DAL.ReportingDataset.BACnet_TrendDataTable trendData
      = new NortaZo.TC.DAL.ReportingDataset.BACnet_TrendDataTable();
    try
    {
      NortaZo.TC.DAL.ITcData data = new NortaZo.TC.DAL.SqlServerData2005(
        ConfigurationManager.AppSettings["dbServer"], ConfigurationManager.AppSettings["dbName"]);
      NortaZo.TC.BACGlobals.BACstac_Data_Type valType = NortaZo.TC.BACGlobals.BACstac_Data_Type.bacNetTypeAnalog;
      bool isCOV = false;
      data.ReadTrendType(trendID, ref valType, ref isCOV);
      // trendNum must be 1 to MAXTRENDS; a higher number throws here, the catch shows the message,
      // and an empty table is returned.
      m_COVColumns[trendNum - 1] = isCOV;
      switch (valType)
      {
        case (BACstac_Data_Type.bacNetTypeEnum):
        case (BACstac_Data_Type.bacNetTypeEnumerated):
          {
            data.ReadTrendDataEnumCustomTopKeepLatest(trendData, trendID, m_startTime, m_stopTime, MAXROWS);
            string expression;
            expression = "Value is NULL";
            foreach (DataRow trnRow in trendData.Select(expression))
            {
              NortaZo.TC.DAL.ReportingDataset.BACnet_TrendRow row = trnRow as NortaZo.TC.DAL.ReportingDataset.BACnet_TrendRow;
              row.Value = row["RawValue"].ToString();
            }
            break;
          }
        case (BACstac_Data_Type.bacNetTypeInteger):
          {
            data.ReadTrendDataIntegerByIDTopKeepLatest(trendData, trendID, m_startTime, m_stopTime, MAXROWS);
            break;
          }
        default:
          {
            data.ReadTrendDataAnalogByIDTopKeepLatest(trendData, trendID, m_startTime, m_stopTime, MAXROWS);
            break;

          }
      }

    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }

    // A trend returning MAXROWS rows is treated as truncated.
    if (trendData.Count >= MAXROWS)
    {
      m_rowsTruncated = true;
    }

    return trendData;
  }

  /// <summary>
  /// Maps each trend ID to its name with its own data object; ShowTrendData looks up every selected
  /// ID in this dictionary for the column headers.
  /// </summary>
  private static Dictionary<int, string> GetTrendNames(System.Collections.ArrayList trendIDs)
  {
    ITcData data = new NortaZo.TC.DAL.SqlServerData2005(
      ConfigurationManager.AppSettings["dbServer"], ConfigurationManager.AppSettings["dbName"]);

    Dictionary<int, string> trendNames = data.GetTrendNames(trendIDs);
    return trendNames;
  }
  /// <summary>
  /// Sorts by TimeStamp and RowNumber and copies the previous row's value into empty cells of COV
  /// columns, marking it with one "*", e.g. 5, empty, empty become 5, 5*, 5*. The first sorted row
  /// is never filled, and writes through the view change the table rows.
  /// </summary>
  private void MassageCOVColumns(ReportingDataset.BACnet_TrendsDataTable TrendTable)
  {
    try
    {
      System.Data.DataView dv = new System.Data.DataView(TrendTable);
      dv.RowFilter = string.Empty;
      dv.Sort = "TimeStamp, RowNumber";

      int c = 0;
      for (int i = 1; i < dv.Count; i++)
      {
        System.Data.DataRowView myRow = dv[i];

        for (int j = 0; j < MAXTRENDS; j++)
        {
          c = j + 1;

          if (m_COVColumns[j] && myRow[c].ToString().Length == 0)
          {
            string newContent;
            string outputContent = dv[i - 1][c].ToString();
            if (!outputContent.Contains("*") && outputContent.Length > 0)
            {
              outputContent = outputContent + "*";
            }

            newContent = outputContent;
            myRow[c] = newContent;

          }
        }
      }

    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }


  /// <summary>
  /// Sorts oldest first and deletes every row from index MAXROWS upward, so the oldest MAXROWS rows
  /// are kept; the flag is set when the count reaches MAXROWS, even if nothing is deleted.
  /// </summary>
  private static void TrimRowCount(ReportingDataset.BACnet_TrendsDataTable mainDT, ref bool rowsTrimmed)
  {
    rowsTrimmed = false;
    System.Data.DataView dv = new System.Data.DataView(mainDT);
    dv.Sort = "TimeStamp, RowNumber";


    if (dv.Count >= MAXROWS)
    {
      rowsTrimmed = true;
    }
    for (int i = dv.Count - 1; i >= MAXROWS; i--)
    {
      dv.Delete(i);
    }
    mainDT.AcceptChanges();
  }

  /// <summary>
  /// Keeps one list instance, so callers can add to it without a null check.
  /// </summary>
  private void ClearTrendIDs()
  {
    if (m_trendIDs == null)
    {
      m_trendIDs = new System.Collections.ArrayList();
    }
    else
    {
      m_trendIDs.Clear();
    }
  }

  /// <summary>
  /// Returns the latest timestamp in the merged table, sorted by time and row number, or m_stopTime
  /// when the table is empty.
  /// </summary>
  private DateTime GetLastDateFromDT(NortaZo.TC.DAL.ReportingDataset.BACnet_TrendsDataTable trendDT)
  {
    DateTime lastDate = m_stopTime;

    if (trendDT.Count > 0)
    {
      System.Data.DataView myDV = new System.Data.DataView(trendDT);
      myDV.Sort = "Timestamp, RowNumber";
      lastDate = (DateTime)myDV[myDV.Count - 1]["TimeStamp"];
    }

    return lastDate;
  }

  /// <summary>
  /// Shows the merged table in the grid, newest first, limited to start through stop, after the
  /// truncation message if any row cap was reached.
  /// </summary>
  private void ShowTrendReport(NortaZo.TC.DAL.ReportingDataset.BACnet_TrendsDataTable trendDT,
    DateTime start, DateTime stop)
  {
    if (m_rowsTruncated)
    {
      ShowRowCountError();
    }

    // DataView filters need # delimited dates in invariant format, so both bounds are formatted
    // with the invariant culture whatever the thread culture is.
    string rowFilter =
      string.Format(CultureInfo.InvariantCulture.DateTimeFormat,
      "TimeStamp >= #{0}# AND TimeStamp <= #{1}# ", start, stop);

    System.Data.DataView dv = new System.Data.DataView(trendDT, rowFilter, "TimeStamp Desc, RowNumber Desc",
      System.Data.DataViewRowState.CurrentRows);
    ReportViewer1.DataSource = dv;
    ReportViewer1.DataBind();
  }


  /// <summary>
  /// Makes the error label visible and states the MAXROWS limit in the message.
  /// </summary>
  private void ShowRowCountError()
  {
    lErrorMessage.Visible = true;
    lErrorMessage.Text =
      string.Format("The report has been truncated to show only the top {0} rows", MAXROWS.ToString());
  }

  /// <summary>
  /// Toggles between chart and grid and redraws in the new mode; it needs a tree selection or
  /// query-string navigation and a valid page.
  /// </summary>
  protected void btnReport_Click(object sender, EventArgs e)
  {
    ((TCPortalMas)Master).ResetSessionTimeout();
    try
    {
      if ((TreeView1.SelectedNode == null
        && Request.QueryString["TrendId"] == null
        && Request.QueryString["TrendGroupId"] == null
        && Session[TREND_VIEWER_DATA + "NavigatTrend"] == null)
        || !Page.IsValid)
      {
        return;
      }
      CultureInfo cultureInfo = Common.GetBrowserCulture(Request);
      EndDT = DateTime.Parse(TVEndDateCalendar.SelectedDate.Value.ToString(), cultureInfo);
      StartDT = DateTime.Parse(TVStartDateCalendar.SelectedDate.Value.ToString(), cultureInfo);

      if (ViewAsData)
      {
        ViewAsData = false;
        btnViewReport.Text = "View Trend Data";
        ReportViewer1.Visible = false;
        NChartControl1.Visible = true;
        lChartMessage.Visible = false;
        setupChart();
        getTrends();
        lTrendReport.Visible = true;
      }
      else
      {
        ViewAsData = true;
        btnViewReport.Text = "View Trend Graph";
        ReportViewer1.Visible = true;
        NChartControl1.Visible = false;
        lChartMessage.Visible = false;
        ShowTrendData();
      }

    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }

  /// <summary>
  /// Fills the grid for the selection: IDs come from the tree or from a query-string trend that
  /// must belong to the given group, then GetTrendDT merges them and ShowTrendReport binds the
  /// result.
  /// </summary>
  private void ShowTrendData()
  {
    try
    {
      if (!Page.IsValid)
      {
        return;
      }

      CultureInfo cultureInfo = Common.GetBrowserCulture(Request);
      EndDT = DateTime.Parse(TVEndDateCalendar.SelectedDate.Value.ToString(), cultureInfo);
      StartDT = DateTime.Parse(TVStartDateCalendar.SelectedDate.Value.ToString(), cultureInfo);

      // GetTrend reads with m_startTime and m_stopTime, so the window is copied here before
      // GetTrendDT runs.
      m_startTime = StartDT;
      m_stopTime = EndDT;

      if (m_trendIDs == null)
      {
        m_trendIDs = new System.Collections.ArrayList();
      }

      if (TreeView1.SelectedNode != null)
      {
        ClearTrendIDs();
        if (TreeView1.SelectedNode.ChildNodes.Count > 0)
        {
          TreeNode node = TreeView1.SelectedNode.ChildNodes[0];

          if (node.ChildNodes.Count > 0)
          {
            m_trendIDs = GetTrendIDs(int.Parse(node.Value));
          }
          else
          {
            m_trendIDs = GetTrendIDs(int.Parse(TreeView1.SelectedNode.Value));
          }
        }
        else
        {
          m_trendIDs.Add(int.Parse(TreeView1.SelectedNode.Value));
        }
      }
      else if (Request.QueryString["TrendId"] != null
       && Request.QueryString["TrendGroupId"] != null)
      {
        int queryTrendId = int.Parse(Request.QueryString["TrendId"]);
        int queryGroupId = int.Parse(Request.QueryString["TrendGroupId"]);
        TrendDS.tsGroupTrend_Custom1DataTable queryTrends = new TrendDS.tsGroupTrend_Custom1DataTable();
        _dal.ReadTrendsCustom(queryTrends);
        // A query-string trend is shown only if it belongs to the group named with it; otherwise
        // the grid is left unchanged.
        if (queryTrends.Select("TrendID = " + queryTrendId + " AND GroupID = " + queryGroupId).Length == 0)
        {
          return;
        }
        m_trendIDs.Add(queryTrendId);
      }
      else
      {
        return;
      }

      m_trendDT = GetTrendDT(m_trendIDs);

      Dictionary<int, string> trendNames = GetTrendNames(m_trendIDs);

      // One second is added to the latest timestamp so the <= filter in ShowTrendReport still
      // keeps that row, e.g. a last row at 10:00:00.5 gives a bound of 10:00:01.5.
      DateTime stopTime = GetLastDateFromDT(m_trendDT).AddSeconds(1);
      TrendDS.tsGroupTrend_Custom1DataTable tdt1 = new TrendDS.tsGroupTrend_Custom1DataTable();
      _dal.ReadTrendsCustom(tdt1);
      TrendDS.tsGroupTrend_Custom1Row[] globalTrendRows;
      foreach (int trendID in m_trendIDs)
      {
        globalTrendRows = (TrendDS.tsGroupTrend_Custom1Row[])tdt1.Select(
        "TrendID = " + trendID);
        if (globalTrendRows.Length > 0)
        {
          if (globalTrendRows[0].TrendType == (uint)TORDAVEXTrendType.LogTrend
            || globalTrendRows[0].TrendType == (uint)TORDAVEXTrendType.StoreTrend
            || globalTrendRows[0].TrendType == (uint)TORDAVEXTrendType.RunTimeLog
            || globalTrendRows[0].TrendType == (uint)TORDAVEXTrendType.StoreTrendMultiple)
          {
            lTrendRetrieve.Visible = true;
            break;
          }
        }
      }
      tdt1 = null;
      // Column 0 is the timestamp and columns 1 to 8 hold trend values; all value columns are
      // hidden first, and then one is shown per selected trend, headed "<name> Value".
      ReportViewer1.Columns[0].Visible = true;
      for (int i = 1; i < 9; i++)
      {
        ReportViewer1.Columns[i].Visible = false;
      }

      for (int i = 0; i < m_trendIDs.Count; i++)
      {
        ReportViewer1.Columns[i + 1].Visible = true;
        ReportViewer1.Columns[i + 1].HeaderText = trendNames[(int)m_trendIDs[i]] + " Value";
      }
      ShowTrendReport(m_trendDT, m_startTime, stopTime);
    }
    catch (Exception exc)
    {
      lErrorMessage.Text = exc.ToString();
      UpdatePanel3.Update();
    }
  }
  #endregion


}
}
