/*
 * Builds a trend report page. A request passes permission checks, fills the trend and trend-group
 * drop-downs, and takes the date range from session, query string or default values. The chosen
 * trend IDs then go through GetTrendDT. It lays down a grid of evenly spaced time rows with
 * BuildReportTable, reads each trend's raw samples with GetTrend, and slots them into per-trend
 * columns with MergeTrend and GetNextDestRow. MassageCOVColumns then fills gaps in change-of-value
 * columns, and the table is capped at MAXROWS rows before ShowTrendReport binds it. The member
 * fields carry the time range, interval, truncation flag and per-column COV flags between these
 * steps, so the Setup methods must set them before GetTrendDT runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Web;
using System.Web.UI.WebControls;
using NortaZo.TC.DAL;
using static NortaZo.TC.DAL.TrendDS;
using NortaZo.TC.BACGlobals;
using Microsoft.Reporting.WebForms;
using NortaZo.TC.Utility;

namespace NortaZo.TC.WebPortal
{
  public partial class TrendReportViewer : ReportPageBase
  {
    private const String DateFormat = "G";
    /// <summary>
    /// Caps the grid rows, the rows read per trend and the final report rows.
    /// </summary>
    private const int MAXROWS = 64000;
    /// <summary>
    /// Number of trend value columns; SetReportParams and MassageCOVColumns both assume columns 1
    /// to 8 hold trends.
    /// </summary>
    private const int MAXTRENDS = 8;

    /// <summary>
    /// Matches the DAL "FirstVal" readers, so SetFirstVal can take any of them as a method group
    /// and fetch the value in effect at startTime.
    /// </summary>
    private delegate String GetValueDelegate(int trendID, DateTime startTime);

    ITcData oGenDAL = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"], ConfigurationManager.AppSettings["dbName"]);
    /// <summary>
    /// Holds the merged report table built by the Setup methods and later bound by ShowTrendReport.
    /// </summary>
    private ReportingDataset.BACnet_TrendsDataTable m_trendDT = new ReportingDataset.BACnet_TrendsDataTable();
    private ArrayList m_trendIDs;
    private DateTime m_startTime = DateTime.Now;
    private DateTime m_stopTime = DateTime.Now;
    /// <summary>
    /// Grid spacing in seconds; TimeIntervalValidator_ServerValidate overwrites it from the
    /// interval text box during validation, before BuildReportTable uses it.
    /// </summary>
    private double m_intervalSeconds = 300; // Seconds in 5 minutes
    private string m_reportTitle = "Trend Report";
    /// <summary>
    /// Index j is true when the trend in report column j + 1 is change-of-value, set per trend by
    /// GetTrend.
    /// </summary>
    private bool[] m_COVColumns = new bool[MAXTRENDS];
    /// <summary>
    /// Set by BuildReportTable, GetTrend or GetTrendDT when a MAXROWS cap is reached;
    /// ShowTrendReport reads it to show the truncation message.
    /// </summary>
    private bool m_rowsTruncated = false;

    protected override string ReportName
    {
      get { return "Trend"; }
    }

    // Calls DAL
    private static String GetSiteName()
    {
      ITcData oDAL = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"], ConfigurationManager.AppSettings["dbName"]);
      return oDAL.getSiteName();
    }
    // Calls DAL
    private static Dictionary<int, String> GetTrendGroupNames()
    {
      ITcData oDAL = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"],
                                           ConfigurationManager.AppSettings["dbName"]);
      Dictionary<int, String> trendGroupNames = oDAL.GetTrendGroupNames();
      return trendGroupNames;
    }
    // Calls DAl
    private static Dictionary<int, String> GetTrendNames()
    {
      ITcData oDAL = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"],
                                          ConfigurationManager.AppSettings["dbName"]);
      Dictionary<int, String> trendNames = oDAL.GetTrendNames();
      return trendNames;
    }

    // Calls DAL
    private static Dictionary<int, String> GetTrendNames(ArrayList trendIDs)
    {
      ITcData oDAL = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"],
                                           ConfigurationManager.AppSettings["dbName"]);
      Dictionary<int, String> trendNames = oDAL.GetTrendNames(trendIDs);
      return trendNames;
    }

    // helper function for creating a new row to fit into the report datatable
    private static ReportingDataset.BACnet_TrendsRow CreateNewReportRow(ref ReportingDataset.BACnet_TrendsRow prevRow, ref ReportingDataset.BACnet_TrendsDataTable reportDT)
    {
      // The extra row takes the previous row's timestamp and the next RowNumber, so sorting by
      // "TimeStamp, RowNumber" places it directly after that row.
      ReportingDataset.BACnet_TrendsRow newReportRow = reportDT.NewBACnet_TrendsRow();
      newReportRow.TimeStamp = prevRow.TimeStamp;
      newReportRow.RowNumber = prevRow.RowNumber + 1;
      reportDT.AddBACnet_TrendsRow(newReportRow);
      return newReportRow;
    }

    /// <summary>
    /// Keeps the earliest MAXROWS rows in time order and deletes the rest; rowsTrimmed is true once
    /// the count reaches MAXROWS, even at exactly MAXROWS when nothing is deleted.
    /// </summary>
    private static void TrimRowCount(ReportingDataset.BACnet_TrendsDataTable mainDT, ref bool rowsTrimmed)
    {
      rowsTrimmed = false;
      DataView viewMain = new DataView(mainDT);
      viewMain.Sort = "TimeStamp, RowNumber";
      if (viewMain.Count >= MAXROWS)
      {
        rowsTrimmed = true;
      }
      // Walks backwards from the last sorted row so each delete leaves lower view indexes
      // unchanged.
      for (int i = viewMain.Count - 1; i >= MAXROWS; i--)
      {
        viewMain.Delete(i);
      }
      // Commits the deletions so the rows are actually removed from the table.
      mainDT.AcceptChanges();
    }

    private static ArrayList GetTrendIDs( int GroupID )
    {
      ITcData oDAL = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"],
                                           ConfigurationManager.AppSettings["dbName"]);
      ArrayList ids = oDAL.ReadTrendIDsByGroupID( GroupID );

      return ids;
    }

    /// <summary>
    /// Runs only on the first GET; postbacks rely on view state for the controls and on the button
    /// handlers to rebuild the report.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
      if (!IsPostBack)
      {
        ReportViewer1.PreRender += new EventHandler(ReportViewer_PreRender);

        // A user who is not logged in passes only if checkAnonymousMode leaves a "RefID" in
        // session.
        if (!LoggedIn)    // handle anonymous and invalid permission redirects
        {
          checkAnonymousMode();
          if (Session["RefID"] == null)
          {
            deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
            return;
          }
        }
        // module level permissions handling
        if( !_dal.hasModulePermissions( TCModules.TrendReport, UserId ))
        {
          // Without module permission for the user, access still goes through when anonymous
          // access is allowed and the "Anonymous" group itself holds the TrendReport permission;
          // any failed lookup also denies.
          if( !AllowAnonymousAccess )
          {
            deniedModulePermissionRedirect();
            return;
          }
          else
          {
            int anonGroupID = -1;
            if( !_dal.GetGroupID( "Anonymous", ref anonGroupID ))
            {
              deniedModulePermissionRedirect();
              return;
            }
            bool result = false;
            string auditMessage = string.Empty;
            if( !_dal.DoesGroupHaveModulePermission( anonGroupID, TCModules.TrendReport, ref result, ref auditMessage ) || !result )
            {
              deniedModulePermissionRedirect();
              return;
            }
          }
        }

        // Sets the browser culture on the thread so dates shown and parsed on this request follow
        // the user's locale.
        CultureInfo culture = Common.GetBrowserCulture(Request);
        Thread.CurrentThread.CurrentCulture = culture;

        CalendarExtender1.Format = culture.DateTimeFormat.ShortDatePattern + "  h:mm:ss tt";
        CalendarExtender2.Format = culture.DateTimeFormat.ShortDatePattern + "  h:mm:ss tt";

        StartDateValidator.ErrorMessage = "Start Date Requires a date in the format: " + culture.DateTimeFormat.ShortDatePattern + " hh:mm:ss AMPM";
        endDateValidator.ErrorMessage = "End Date Requires a date in the format: " + culture.DateTimeFormat.ShortDatePattern + " hh:mm:ss AMPM";

        HideRowCountError();
        ClearTrendIDs();
        ClearCOVColumnList();
        // Fills the drop-downs before the query-string values are looked up in them below.
        PopulateTrendNames();

        // if we cam here from the plot page, we will have have date range parameters in sessions
        if( Session["StartDateTime"] != null )
        {
          m_startTime = (DateTime)Session["StartDateTime"];
          Session["StartDateTime"] = null;
        }
        else
          m_startTime = DateTime.Now.AddDays(-7);
        if( Session["EndDateTime"] != null )
        {
          m_stopTime = (DateTime)Session["EndDateTime"];
          Session["EndDateTime"] = null;
        }
        else
          m_stopTime = DateTime.Now;

        tStartDate.Text = m_startTime.ToString(culture.DateTimeFormat.ShortDatePattern) + " " + m_startTime.ToLongTimeString();
        tEndDate.Text = m_stopTime.ToString(culture.DateTimeFormat.ShortDatePattern) + " " + m_stopTime.ToLongTimeString();

        int initialGroupID = -1;
        int initialTrendID = -1;

        // do we need to initialize from a trend report button from show points or integration points?
        if (Request.QueryString["groupID"] != null)
        {
          // A groupID that is not in the group list resets to -1, so no group report is built from
          // an unknown value.
          initialGroupID = Convert.ToInt32(Request.QueryString["groupID"].ToString());
          ListItem listItemGr = ddTrendGroup.Items.FindByValue(initialGroupID.ToString());
          if (listItemGr != null)
            listItemGr.Selected = true;
          else
            initialGroupID = -1;
        }
        if (Request.QueryString["trendID"] != null)
        {
          initialTrendID = Convert.ToInt32(Request.QueryString["trendID"].ToString());
          ListItem listItemTr = ddTrend.Items.FindByValue(initialTrendID.ToString());
          if (listItemTr != null)
            listItemTr.Selected = true;
          else
            initialTrendID = -1;
        }

        // The report body stays hidden until a report is built; groupID takes priority over
        // trendID when both are given.
        ReportViewer1.ShowReportBody = false;
        if (initialGroupID != -1)
        {
          ReportViewer1.ShowReportBody = true;
          SetupGroupReport(initialGroupID);
          ShowTrendReport(m_trendDT);
        }
        else if (initialTrendID != -1)
        {
          ReportViewer1.ShowReportBody = true;
          SetupTrendReport(initialTrendID);
          ShowTrendReport(m_trendDT);
        }
      }
    }

    /// <summary>
    /// Dictionary order sets the drop-down order; each report button is enabled only when its list
    /// has at least one entry.
    /// </summary>
    private void PopulateTrendNames()
    {
      Dictionary<int, String> trendNames = GetTrendNames();
      Dictionary<int, String> trendGroupNames = GetTrendGroupNames();

      foreach (KeyValuePair<int, string> item in trendNames)
      {
        ddTrend.Items.Add(new ListItem(item.Value, item.Key.ToString()));
      }

      btnViewTrendReport.Enabled = (ddTrend.Items.Count > 0);

      foreach (KeyValuePair<int, string> item in trendGroupNames)
      {
        ddTrendGroup.Items.Add(new ListItem(item.Value, item.Key.ToString()));
      }

      btnViewGroupReport.Enabled = (ddTrendGroup.Items.Count > 0);
    }

    // places the data for the given trends into the report's format
    //  - takes a time range, start time to end time, places rows in across the time range in interval of 5 minutes
    //  - does this for every trend and prepares it for display in the report
    //  - removes excess rows over 64000
    private ReportingDataset.BACnet_TrendsDataTable GetTrendDT(ArrayList trendIDs)
    {
      // Each trend is merged into the same pre-built time grid, one column per trend, numbered
      // from 1 in the order of trendIDs.
      ReportingDataset.BACnet_TrendsDataTable rtnDT = new ReportingDataset.BACnet_TrendsDataTable();
      BuildReportTable(rtnDT);

      int trendNum = 1;
      ReportingDataset.BACnet_TrendDataTable trend;
      foreach( int trendID in trendIDs )
      {
        trend = GetTrend(trendID, trendNum );
        MergeTrend(ref rtnDT, trend, trendNum++ );   // merge them into mainDT
        // Commits each merge, including any rows inserted by CreateNewReportRow, before the next
        // trend is merged.
        rtnDT.AcceptChanges();
      }

      // Gap filling runs after all trends are merged so it sees every column's final values.
      MassageCOVColumns(rtnDT);

      bool rowsTrimmed = false;
      if (rtnDT.Count >= MAXROWS)
      {
        TrimRowCount(rtnDT, ref rowsTrimmed);
        if (rowsTrimmed)
        {
          m_rowsTruncated = true;
        }
      }

      return rtnDT;
    }

    // setup the prime rows from start time to stop time in 5-minute intervals
    private void BuildReportTable(ReportingDataset.BACnet_TrendsDataTable mainDT)
    {
      // Determine the number of rows to build
      int rows = 0;
      // place holder for time as we loop creating dataset
      DateTime placeholderTime = m_startTime;
      // Rows run from start to stop inclusive, one per interval: for 00:00 to 01:00 with 300
      // seconds that gives 13 rows at 00:00, 00:05 and so on up to 01:00.
      while( placeholderTime <= m_stopTime && rows < MAXROWS )
      {
        ReportingDataset.BACnet_TrendsRow row = mainDT.NewBACnet_TrendsRow();
        row.TimeStamp = placeholderTime;
        row.Display_TimeStamp = placeholderTime;
        mainDT.AddBACnet_TrendsRow(row);
        placeholderTime = placeholderTime.AddSeconds(m_intervalSeconds);
        rows++;
      }
      mainDT.AcceptChanges();
      
      // rows can only reach MAXROWS when the loop was stopped by the cap, so this flags that the
      // range was cut short.
      if (rows >= MAXROWS)
      {
        m_rowsTruncated = true;
      }
    }

    /// <summary>
    /// Walks the trend's samples in time order and pairs each with a grid row through
    /// GetNextDestRow, writing the sample value into column columnNum of that row.
    /// </summary>
    private void MergeTrend(ref ReportingDataset.BACnet_TrendsDataTable reportDT, ReportingDataset.BACnet_TrendDataTable trendDT, int columnNum)
    {
      // Holds the row from the most recent iteration of the loop below
      ReportingDataset.BACnet_TrendsRow newReportRow = null;

      DataView viewMain = new DataView(reportDT);
      // Sorting the grid descending and pushing every row leaves the earliest row on top of the
      // stack, so pops move forward in time.
      viewMain.Sort = "TimeStamp DESC, RowNumber DESC";
      DataView viewTrend = trendDT.DefaultView;
      viewTrend.Sort = "Timestamp";

      // An empty trend or an empty grid leaves the report unchanged.
      if( viewTrend.Count < 1 || viewMain.Count < 1 )
        return;

      // this stack holds the rows we're checking against into the report data table
      Stack dataStack = new Stack(viewMain.Count);    // must push rows onto stack to get sorted order
      foreach( DataRowView viewRow in viewMain )
      {
        dataStack.Push(viewRow.Row);
      }
      ReportingDataset.BACnet_TrendsRow prevRow = null;
      
      ReportingDataset.BACnet_TrendRow trendRow;
      DateTime sourceTS = DateTime.MaxValue;
      bool firstRow = true;
      string value = "";
      ReportingDataset.BACnet_TrendsRow destRow;
      foreach( DataRowView viewRow in viewTrend )
      {
        trendRow = viewRow.Row as ReportingDataset.BACnet_TrendRow;
        if (trendRow != null)
        {
          sourceTS = trendRow.TimeStamp;
          value = trendRow.Value;
        }
        else
        {
          throw new Exception("Wrong row type in MergeTrend()");
        }
        // A null result means the grid is used up or the row lookup failed; that sample is then
        // dropped.
        destRow = GetNextDestRow(sourceTS, ref reportDT, dataStack, columnNum, firstRow, ref prevRow);
        if (destRow != null)
        {
          // A later sample that maps to the same row overwrites the earlier value; prevRow tracks
          // the last row written so an inserted row copies its timestamp.
          destRow[columnNum] = value;
          prevRow = destRow;
        }
        firstRow = false;
      }

      return;
    }

    // *** Helper Functions for Merge Trend
    // Searches through the prime report data table from the last row to the first row
    // until it finds the data row it belongs in based on the given timestamp
    //  - creates a new row if the source row falls half-way between 5 minute intervals
    // Returns the datarow that the incoming time stamp will be placed into
    private ReportingDataset.BACnet_TrendsRow GetNextDestRow(DateTime sourceTS, ref ReportingDataset.BACnet_TrendsDataTable reportDT, 
                                                             Stack destStack, int columnNum, bool firstRow, ref ReportingDataset.BACnet_TrendsRow prevRow)
    {
      // see if there are no more rows left in the dataset
      bool noMoreDestRows = (destStack.Count < 1);
      // An empty stack means every grid row has been consumed, so later samples have no row.
      if (noMoreDestRows)
      {
        return null;
      }
      DateTime timeMax;
      bool inTimeFrame;
      ReportingDataset.BACnet_TrendsRow rtnRow, row;
      try
      {
        row = (ReportingDataset.BACnet_TrendsRow)destStack.Peek();
        timeMax = row.TimeStamp.AddSeconds( m_intervalSeconds );

        // Logic for dealing with time stamps that fall outside (before or after) one dest time to the next
        bool tooEarly = sourceTS < row.TimeStamp;
        inTimeFrame = sourceTS >= row.TimeStamp && sourceTS < timeMax;
        if (tooEarly)
        {
          // Only the very first sample may land in the first remaining grid row even when it is
          // earlier than that row.
          if (firstRow)      // extra plot point at the front
          {
            destStack.Pop();
            rtnRow = row;
          }
          else               // need to create a new row in the middle because the previous dest time wasn't exact
          {
            rtnRow = CreateNewReportRow(ref prevRow, ref reportDT);
          }
        }
        else if (inTimeFrame)
        {
          destStack.Pop();    // take the top one off since we're going to use it
          rtnRow = row;
        }
        else        // move backwards in time to find the right time frame
        {
          // Discards rows until the sample's interval is found; if the stack empties first, the
          // last popped row is returned even though it does not cover the sample.
          do
          {
            row = (ReportingDataset.BACnet_TrendsRow)destStack.Pop();
            noMoreDestRows = (destStack.Count < 1);
            inTimeFrame = sourceTS >= row.TimeStamp && sourceTS < row.TimeStamp.AddSeconds(m_intervalSeconds);
          } while( !inTimeFrame && !noMoreDestRows );
          rtnRow = row;
        }
      }
      catch
      {
        return null;
      }
      return rtnRow;
    }


    private void ShowTrendReport(ReportingDataset.BACnet_TrendsDataTable trendDT)
    {
      if (m_rowsTruncated)       // show if we cut off the number of rows in the report
      {
        ShowRowCountError();
      }

      DataView viewMain = new DataView(trendDT);
      viewMain.Sort = "TimeStamp, RowNumber";   // must create a new DataView before creating the report data source valiable
      // The name "BACnet_Trends" must match the dataset name the report definition expects; the
      // sorted view gives the row order the report shows.
      ReportDataSource reportDataSource = new ReportDataSource("BACnet_Trends", viewMain);
      ReportViewer1.LocalReport.DataSources.Clear();          // otherwise it keeps the ones that it already had
      ReportViewer1.LocalReport.DataSources.Add(reportDataSource);
    }

    // correctly places in the "*" for interleaved readings
    private void MassageCOVColumns(ReportingDataset.BACnet_TrendsDataTable TrendTable)
    {
      // Only rows with RowNumber 1 are filled; extra rows from CreateNewReportRow carry the
      // previous row's number plus one, so one that follows a RowNumber 1 row is skipped here.
      DataView ViewMain = new DataView(TrendTable);
      ViewMain.RowFilter = "RowNumber = 1";
      ViewMain.Sort = "TimeStamp, RowNumber";
      int columnNumber = 0;

      // Starts at 1 because each row copies from the row before it, and the first row has none.
      for (int i = 1; i < ViewMain.Count; i++)
      {
        DataRowView nextRow = ViewMain[i];
        for (int j = 0; j < MAXTRENDS; j++)
        {
          columnNumber = j + 1;
          // Only COV columns are filled, because those trends record a value only when it changes
          // and an empty cell means "unchanged". For example, a previous cell of "72.5" fills the
          // empty cell as "72.5*". A cell that already ends in "*" is copied as it is, so a run of
          // gaps carries a single marker.
          if (m_COVColumns[j] && nextRow[columnNumber].ToString().Length == 0)
          {
            // Place in a "*"
            string previousValue = ViewMain[i - 1][columnNumber].ToString();
            if (!previousValue.Contains("*") && previousValue.Length > 0)
            {
              previousValue += "*";
            }
            nextRow[columnNumber] = previousValue;
          }
        }
      }
    }
    // Calls DAL, retrieves the original, raw, trend data
    private ReportingDataset.BACnet_TrendDataTable GetTrend(int trendID, int trendNum)
    {
      // Returns at most MAXROWS raw samples for one trend in the member time range, with values as
      // display strings, and records the trend's COV flag for column trendNum.
      ReportingDataset.BACnet_TrendDataTable rtnDT = new ReportingDataset.BACnet_TrendDataTable();

      ITcData oDAL = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"], ConfigurationManager.AppSettings["dbName"]);
      BACstac_Data_Type theType = BACstac_Data_Type.BACstac_Data_Type_NOT_SET;
      bool isCOV = false;

      // The stored data type chooses which DAL reader fills the table; any type not listed is read
      // as analog.
      oDAL.ReadTrendType(trendID, ref theType, ref isCOV);
      m_COVColumns[trendNum - 1] = isCOV;
      switch (theType)
      {
        case BACstac_Data_Type.BACstac_Data_Type_Boolean:
          oDAL.ReadTrendDataEnumForBooleanTypeIDTop(rtnDT, trendID, m_startTime, m_stopTime, MAXROWS);
          break;
        case BACstac_Data_Type.BACstac_Data_Type_Binary_PV:
        case BACstac_Data_Type.BACstac_Data_Type_Enumerated:
          oDAL.ReadTrendDataEnumCustomTopKeepLatest(rtnDT, trendID, m_startTime, m_stopTime, MAXROWS);
          string nullString = "Value is NULL";
          // Column has to be named Value
          foreach( DataRow row in rtnDT.Select(nullString))
          {
            ReportingDataset.BACnet_TrendRow tr = row as ReportingDataset.BACnet_TrendRow;
            tr.Value = "NULL";
          }
          // For COV trends of these types, SetFirstVal may add a starred row at the start time so
          // the first column value is not blank.
          if (isCOV)
          {
            SetFirstVal(trendID, rtnDT, isCOV, m_startTime, oDAL.ReadTrendDataEnumCustomFirstVal);
            rtnDT.AcceptChanges();
          }
          break;
        case BACstac_Data_Type.BACstac_Data_Type_Integer:
          oDAL.ReadTrendDataIntegerByIDTopKeepLatest(rtnDT, trendID, m_startTime, m_stopTime, MAXROWS);
          if (isCOV)
          {
            SetFirstVal(trendID, rtnDT, isCOV, m_startTime, oDAL.ReadTrendDataIntegerFirstVal);
            rtnDT.AcceptChanges();
          }
          break;
        case BACstac_Data_Type.BACstac_Data_Type_Analog:
          oDAL.ReadTrendDataAnalogByIDTopKeepLatest(rtnDT, trendID, m_startTime, m_stopTime, MAXROWS);
          if (isCOV)
          {
            SetFirstVal(trendID, rtnDT, isCOV, m_startTime, oDAL.ReadTrendDataAnalogFirstVal);
            rtnDT.AcceptChanges();
          }
          break;
        case BACstac_Data_Type.BACstac_Data_Type_Bit_String:
          oDAL.ReadTrendDataEnumForBitstringTypeIDTopKeepLatest(rtnDT, trendID, m_startTime, m_stopTime, MAXROWS);
          break;
        default:
          oDAL.ReadTrendDataAnalogByIDTopKeepLatest(rtnDT, trendID, m_startTime, m_stopTime, MAXROWS);
          if (isCOV)
          {
            SetFirstVal(trendID, rtnDT, isCOV, m_startTime, oDAL.ReadTrendDataAnalogFirstVal);
            rtnDT.AcceptChanges();
          }
          break;

      }
      // Reaching MAXROWS means the reader's row limit may have cut off samples, so the truncation
      // message is shown.
      if (rtnDT.Count >= MAXROWS)
      {
        m_rowsTruncated = true;
      }

      // replace all nulls with "NULL" strings so we can see them in the reports
      bool hadRow = false;
      foreach (DataRow row in rtnDT.Rows)
      {
        if (row["Value"] is System.DBNull)
        {
          row["Value"] = "NULL";
          hadRow = true;
        }
      }
      if (hadRow)
      {
        rtnDT.AcceptChanges();
      }
      // Boolean readings come back as "1" or "0" and are shown as "True" or "False"; other text is
      // left unchanged.
      if (theType == BACstac_Data_Type.BACstac_Data_Type_Boolean)
      {
        bool madeChanges = false;
        foreach (DataRow row in rtnDT.Rows)
        {
          // must convert 0's and 1's to False and True 
          if (row["Value"].ToString().Trim() == "1")
          {
            row["Value"] = "True";
            madeChanges = true;
          }
          if (row["Value"].ToString().Trim() == "0")
          {
            row["Value"] = "False";
            madeChanges = true;
          }
        }
        if (madeChanges)
        {
          rtnDT.AcceptChanges();
        }
      }
      else if (theType == BACstac_Data_Type.BACstac_Data_Type_Bit_String)
      {
        // must get the names out from the config file
        tsTrendConfigDataTable configDT = new tsTrendConfigDataTable();
        oGenDAL.ReadTrendConfigurationByTrendID(configDT, trendID);
        String[] names = null;
        if (configDT.Rows.Count > 0)
        {
          tsTrendConfigRow row = (tsTrendConfigRow)configDT.Rows[0];
          Type type = BacNetEnumDefinitionHelper.enumType((BACstac_Property_ID)row.PropertyType);
          names = Enum.GetNames(type);
        }
        foreach (DataRow row in rtnDT.Rows)
        {
          row["Value"] = Utils.getBitStringValue(names, row["Value"].ToString());
        }
        rtnDT.AcceptChanges();
      }
      return rtnDT;
    }

    // sets an initial value for COV plots that do not have a recorded min of every 5 min
    // we must grab a recent value and set it for the first value of this plot
    private void SetFirstVal(int trendID, ReportingDataset.BACnet_TrendDataTable myDT, Boolean isCOV, DateTime startTime, GetValueDelegate getValue)
    {
      // Runs only when at least one sample exists and the earliest one is after the start time;
      // the looked-up value gets " *" appended and is placed at startTime, so it sorts first and
      // MergeTrend puts it in the first grid row.
      if (myDT.Rows.Count > 0)
      {
        if (isCOV)
        {
          DataView viewTrend = new DataView(myDT);
          viewTrend.Sort = "TimeStamp";
          if ((DateTime)viewTrend[0]["TimeStamp"] > m_startTime)
          {
            string firstVal = getValue(trendID, startTime);

            firstVal += " *";

            ReportingDataset.BACnet_TrendRow row = myDT.NewBACnet_TrendRow();
            row.Value = firstVal;
            row.TimeStamp = startTime;
            myDT.AddBACnet_TrendRow(row);
          }
        }
      }
    }

    private void ShowRowCountError()
    {
      pRowError.Visible = true;
      lRowCountError.Visible = true;
      // Text shows the MAXROWS cap, which is the number of grid rows and merged rows kept.
      lRowCountError.Text = String.Format("The report has been truncated to show only the top {0} rows", MAXROWS.ToString());
    }

    private void HideRowCountError()
    {
      pRowError.Visible = false;
      lRowCountError.Visible = false;
    }

    /// <summary>
    /// The trend is taken from the drop-down's current selection, and the dates are parsed from the
    /// text boxes with the browser culture.
    /// </summary>
    private void SetupTrendReport(int trendID)
    {
      ClearTrendIDs();

      CultureInfo culture = Common.GetBrowserCulture( Request );

      m_trendIDs.Add(Convert.ToInt32(ddTrend.SelectedValue));
      m_startTime = Convert.ToDateTime(tStartDate.Text, culture);
      m_stopTime = Convert.ToDateTime(tEndDate.Text, culture);
      m_trendDT = GetTrendDT(m_trendIDs);
      Dictionary<int, String> trendNames = GetTrendNames(m_trendIDs);
      DateTime endDate = GetLastDateFromDT(m_trendDT);
      // The report end date is the last grid timestamp, which can be earlier than the requested
      // stop time when the grid was capped or the interval does not divide the range.
      SetReportParams(trendNames, ((TCPortalMas)Master).CustomerSiteName, m_startTime, endDate, m_reportTitle);
    }

    // utility function to grab the last date out of the datatable for passing into the report displays
    private DateTime GetLastDateFromDT(ReportingDataset.BACnet_TrendsDataTable trendDT)
    {
      // An empty table falls back to the requested stop time.
      DateTime endDate = m_stopTime;
      if (trendDT.Count > 0)
      {
        DataView view = new DataView(trendDT);
        view.Sort = "Timestamp, RowNumber";
        endDate = (DateTime)view[view.Count-1]["TimeStamp"];
      }
      return endDate;
    }

    private void SetupGroupReport( int groupID )
    {
      ClearTrendIDs();

      m_trendIDs = GetTrendIDs( groupID );
      // Keeps only the first MAXTRENDS trend IDs of the group, since the report has that many
      // value columns.
      if (m_trendIDs.Count > MAXTRENDS)
        m_trendIDs.RemoveRange(MAXTRENDS, m_trendIDs.Count - MAXTRENDS);

      CultureInfo culture = Common.GetBrowserCulture( Request );

      m_startTime = Convert.ToDateTime( tStartDate.Text, culture );
      m_stopTime = Convert.ToDateTime( tEndDate.Text, culture );

      m_trendDT = GetTrendDT( m_trendIDs );

      Dictionary<int, String> trendNames = GetTrendNames( m_trendIDs );
      DateTime endDate = GetLastDateFromDT(m_trendDT);

     SetReportParams( trendNames, ((TCPortalMas)Master).CustomerSiteName, m_startTime, endDate, m_reportTitle ); 

    }

    // sets the report's header group params
    private void SetReportParams( Dictionary<int,String> trendNames, String siteName, DateTime startDate, DateTime endDate, String reportTitle)
    {
      CultureInfo culture = Common.GetBrowserCulture(Request);
      string start = startDate.ToString(culture.DateTimeFormat.ShortDatePattern) + " " + startDate.ToLongTimeString();
      string stop = endDate.ToString(culture.DateTimeFormat.ShortDatePattern) + " " + endDate.ToLongTimeString();
      // now filling the report with parameter values make sure that there are enough values else
      // set the report parameters with empty strings
      // IMPORTANT the report parameter array needs to be initialized with the maximum number ofelements
      const int PARAMCOUNT = 12;
      ReportParameter[] reportParameters = new ReportParameter[ PARAMCOUNT ];
      int i = 0;
      // Trend names fill paramTrendName1 onward in dictionary order; unused name slots up to
      // MAXTRENDS get empty strings so the report receives every parameter.
      foreach( int key in trendNames.Keys )
      {
        ReportParameter rpNext = new ReportParameter( "paramTrendName" + (i + 1), trendNames[key] );
        reportParameters[i++] = rpNext;
      }
      for (; i < MAXTRENDS; i++)
      {
        ReportParameter rpNext = new ReportParameter("paramTrendName" + (i + 1), "");
        reportParameters[i] = rpNext;
      }
      ReportParameter rpSiteName = new ReportParameter("SiteName", siteName);
      reportParameters[i++] = rpSiteName;
      ReportParameter rpStart = new ReportParameter("ReportStartDate", start);
      reportParameters[i++] = rpStart;
      ReportParameter rpEnd = new ReportParameter("ReportEndDate", stop);
      reportParameters[i++] = rpEnd;
      ReportParameter rpTitle = new ReportParameter("ReportTitle", reportTitle );
      reportParameters[i++] = rpTitle;

      // pass the report parameters to the report
      ReportViewer1.LocalReport.SetParameters(reportParameters);
     }

    // *** Helper functions

    // used to clear out the member attribute - ideally just via a new ArrayList, but have to clear if it already has values in it 
    private void ClearTrendIDs()
    {
      // Reuses the list when it already exists, so the other holders of the same reference see it
      // emptied.
      if (m_trendIDs == null)
      {
        m_trendIDs = new ArrayList();
      }
      else
      {
        m_trendIDs.Clear();
      }
    }

    // mark all columns as not COV
    private void ClearCOVColumnList()
    {
      if (m_COVColumns == null)
      {
        m_COVColumns = new bool[MAXTRENDS];
      }
      for (int i = 0; i < m_COVColumns.Length-1; i++)
      {
        m_COVColumns[i] = false;
      }
    }

    protected void btnViewGroupReport_Click(object sender, EventArgs e)
    {
      // reset the asp.net session timeout.
      ((TCPortalMas)Master).ResetSessionTimeout();

      int trendGroupID = 0;
      // Page.IsValid covers the date and interval validators, so the group report is built only
      // from accepted input.
      if (Page.IsValid && ddTrendGroup.SelectedValue != null && int.TryParse( ddTrendGroup.SelectedValue.ToString(), out trendGroupID))
      {
        ReportViewer1.ShowReportBody = true;
        SetupGroupReport( trendGroupID );
        ShowTrendReport( m_trendDT );
      }
    }

    protected void btnViewTrendReport_Click(object sender, EventArgs e)
    { 
      
      // reset the asp.net session timeout.
      ((TCPortalMas)Master).ResetSessionTimeout();

      int theTrendID = 0;
      if (Page.IsValid && ddTrend.SelectedValue != null && int.TryParse( ddTrend.SelectedValue.ToString(), out theTrendID))
      {
        ReportViewer1.ShowReportBody = true;
        SetupTrendReport( theTrendID );
        ShowTrendReport( m_trendDT );
      }
    }


    protected void startDateValidator_ServerValidate(object source, ServerValidateEventArgs args)
    {
      CultureInfo culture = Common.GetBrowserCulture(Request);

      DateTimeFormatInfo dt = culture.DateTimeFormat;
      string errorTemplate = "Start Date Requires a date in the format: " + dt.ShortDatePattern + " " + dt.ShortTimePattern;
      try
      {
        if (args == null)
          return;

        // Parse throws on bad input and the catch marks the field invalid; the order check runs
        // only when the end date also parses, leaving an unparsable end date to its own validator.
        DateTime startDate = DateTime.Parse(args.Value, culture);
        ValidationSummary1.Visible = false;
        args.IsValid = true;
        DateTime endDate;
        bool tryParse = DateTime.TryParse(tEndDate.Text, culture, DateTimeStyles.None, out endDate);

        if (tryParse && endDate < startDate)
        {
          args.IsValid = false;
          ValidationSummary1.Visible = true;
          StartDateValidator.ErrorMessage = "Start Date cannot be after End Date.";
        }
      }
      catch (Exception ex)
      {
        args.IsValid = false;
        ValidationSummary1.Visible = true;
        // An exception message containing "unknown" gets the format template; any other parse
        // error echoes the HTML-encoded input back to the user.
        if (ex.Message.Contains("unknown"))
        {
          StartDateValidator.ErrorMessage = errorTemplate;
        }
        else
        {
          StartDateValidator.ErrorMessage = "Invalid Date: '" + HttpUtility.HtmlEncode(args.Value) + "' please reenter a correct date.";
        }
      }
    }

    protected void endDateValidator_ServerValidate(object source, ServerValidateEventArgs args)
    {
      CultureInfo culture = Common.GetBrowserCulture(Request);

      DateTimeFormatInfo dt = culture.DateTimeFormat;
      string errorTemplate = "End Date Requires a date in the format: " + dt.ShortDatePattern + " " + dt.ShortTimePattern;
      try
      {
        if (args == null)
          return;

        // Mirrors the start-date check, rejecting an end date earlier than a parseable start date.
        DateTime endDate = DateTime.Parse(args.Value, culture);
        args.IsValid = true;
        DateTime startDate;
        bool tryParse  = DateTime.TryParse(tStartDate.Text, culture, DateTimeStyles.None, out startDate);
        if( tryParse && endDate < startDate )
        {
          args.IsValid = false;
          ValidationSummary1.Visible = true;
          endDateValidator.ErrorMessage = "End Date cannot be before Start Date.";
        }
      }
      catch (Exception ex)
      {
        args.IsValid = false;
        ValidationSummary1.Visible = true;
        if (ex.Message.Contains("unknown"))
        {
          endDateValidator.ErrorMessage = errorTemplate;
        }
        else
        {
          endDateValidator.ErrorMessage = "Invalid Date: '" + HttpUtility.HtmlEncode(args.Value) + "' please reenter a correct date.";
        }
      }
    }

    protected void TimeIntervalValidator_ServerValidate(object source, ServerValidateEventArgs args)
    {
      try
      {
        // Expects "hours:minutes", for example "1:30", which gives 1*3600 + 30*60 = 5400 seconds.
        // A missing minutes part or non-numeric text throws and is caught as invalid. Allowed
        // values are 0 to 99 hours and 0 to 59 minutes, not both zero.
        string[] times = tTimeInterval.Text.Split(new char[] { ':' });
        int hours = Convert.ToInt32(times[0]);
        int minutes = Convert.ToInt32(times[1]);
        if (times.Length > 2 || hours < 0 || hours > 99 || minutes < 0 || minutes > 59 || (hours == 0 && minutes == 0))
        {
          args.IsValid = false;
          ValidationSummary1.Visible = true;
        }
        m_intervalSeconds = hours * 60 * 60;
        m_intervalSeconds += minutes * 60;
      }
      catch
      {
        if (args != null)
        {
          args.IsValid = false;
          ValidationSummary1.Visible = true;
        }
      }
    }

    private void deniedModulePermissionRedirect()
    {
      // Formats the module denial message with this page's module name and sends it through the
      // common redirect.
      deniedPermissionRedirect( string.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "Trend Viewer Module" ) );
    }
    private void deniedPermissionRedirect(string reason)
    {
      string str = string.Format(CultureInfo.InvariantCulture, "Default.aspx?typ={0}&page=TrendReportViewer.aspx", reason);
      // Redirect with false plus CompleteRequest skips the rest of the pipeline without the thread
      // abort; callers return straight after so the page does no more work.
      Response.Redirect(str, false);
      Context.ApplicationInstance.CompleteRequest();
    }

  }
}
