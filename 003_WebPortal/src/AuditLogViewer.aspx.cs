/*
 * Shows a paged audit log in a grid and adds search, purge and CSV export panels. Page_Load checks
 * permissions on the first request, and on postbacks it routes the posted event arguments
 * "doDownload", "doExport" and "doRefresh". The grid's NeedDataSource calls getFilterData, which
 * picks either keyset references or a page number from the previously loaded page. RefreshData
 * then reads one page through processRetrieveAuditLogData and keeps the rows, page count and date
 * range in the user's session, and bindNewData sets the pager size and the auto-refresh timer.
 * Purges run on a remote service and purgeTimer polls them; exports write caret-separated CSV
 * files on a background thread, exportTimer watches the shared session state, and a script
 * postback finally zips and downloads the files. The session flags "Purging" and "Exporting" keep
 * the two jobs apart and disable the menu buttons while either runs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;
using System.Data;
using Telerik.Web.UI;
using Telerik.Windows.Zip;
using System.Text;
using System.IO;
using NortaZo.TC.ServiceClients;
using System.Threading;
using System.Globalization;
using System.Runtime.InteropServices;

namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// Members such as _dal, LoggedIn, UserId, UserName, Rank, AllowAnonymousAccess and
    /// checkAnonymousMode are used here without a declaration in this class, so they come from
    /// PageBase or its bases. Instance fields are rebuilt on every request, while values that must
    /// survive between requests go through the session-backed static properties below.
    /// </summary>
    public class AuditLogViewer : PageBase
    {
        #region Constructor

        public AuditLogViewer()
        {
        }
        #endregion // Constructor

        #region Private Members
        /// <summary>
        /// Rows per page for grid reads. getFilterData sets it from RadGrid1.PageSize before each
        /// read, so the initial 20 matters only if that read is never reached.
        /// </summary>
        private int count = 20;
        /// <summary>
        /// Assigned to lblError at the start of every Page_Load, so an error shown in an earlier
        /// request does not carry over.
        /// </summary>
        private const string UnknownMessage = "";
        /// <summary>
        /// Lower bound used when no start date is set, and the starting reference date when paging
        /// oldest first or when a saved date cannot be parsed.
        /// </summary>
        private static DateTime MINDATE = new DateTime(2000, 1, 1);
        /// <summary>
        /// Static, so one value is shared by every request and user in the application domain.
        /// Page_Load's first-request branch overwrites it with the end of the current year, or of
        /// next year in December. It serves as the default end date and as the starting reference
        /// date for newest-first paging and export.
        /// </summary>
        private static DateTime MAXDATE = new DateTime(9999, 12, 30);

        /// <summary>
        /// Href of the purge panel's close link. Following it reloads the page without a postback,
        /// and Page_Load's PurgeClose branch then clears the purge flag and re-enables the menus.
        /// The href is emptied while a purge runs and restored when it finishes or is cancelled.
        /// </summary>
        private const string purgeClose = "AuditLogViewer.aspx?PurgeClose=0";
        /// <summary>
        /// Same pattern for the export panel. The ExportClose branch of Page_Load clears the export
        /// flag; btnExport_Click empties this href while an export runs, and exportTimer_Tick or a
        /// cancel puts it back.
        /// </summary>
        private const string exportClose = "AuditLogViewer.aspx?ExportClose=0";

        // What the viewer and its export keep between requests is the user's own: it is kept in the user's session,
        // and the export's thread, which runs on after its request ended, uses the session the export was started from.
        [ThreadStatic]
        private static HttpSessionState exportSession;

        /// <summary>
        /// Within a request, HttpContext.Current carries the session. The background export thread
        /// has no current context, so it falls back to exportSession, which Page_Load's doExport
        /// branch sets on that thread only.
        /// </summary>
        private static HttpSessionState UserSession
        {
            get { return HttpContext.Current != null && HttpContext.Current.Session != null ? HttpContext.Current.Session : exportSession; }
        }

        /// <summary>
        /// Returns initial when the key is absent and otherwise casts the stored object to T. Each
        /// key below is written only by its own property setter, so the stored type matches the
        /// type being read. Example: currentPage reads 1 before any write and the stored int
        /// afterwards.
        /// </summary>
        private static T userState<T>(string key, T initial)
        {
            return UserSession[key] == null ? initial : (T)UserSession[key];
        }

        /// <summary>
        /// Page count of the last read for the current filter and page size, and 0 until a read has
        /// run. getNewPageCount raises 0 to 1, so the pager and the newest-page tests have at least
        /// one page to work with.
        /// </summary>
        private static int numberofPages { get { return userState("AuditLog.numberofPages", 0); } set { UserSession["AuditLog.numberofPages"] = value; } }
        /// <summary>
        /// 1-based number of the page whose rows are in _ReportList. getFilterData compares the
        /// grid's requested page with it to choose between a next-page read, a previous-page read
        /// and a jump.
        /// </summary>
        private static int currentPage { get { return userState("AuditLog.currentPage", 1); } set { UserSession["AuditLog.currentPage"] = value; } }

        /// <summary>
        /// Raised while code, not the user, changes comboAuditRefresh. While it is set,
        /// comboAuditRefresh_SelectedIndexChanged neither saves the index to Session["auditTimer"]
        /// nor starts a refresh; that handler also clears the flag in its else branch.
        /// </summary>
        private bool manualTimerChange = false;

        /// <summary>
        /// Rows of the last page read, parents and their child rows together, kept per user between
        /// requests. It is null before the first read, and RefreshData replaces it with an empty
        /// list before reading. The grid shows rows with Id above 0 at the top level and attaches
        /// the others as detail rows by ParentId. getFilterData takes the keys for the next or
        /// previous page from its last and first rows.
        /// </summary>
        private static BindingList<AuditLogReportObject> _ReportList { get { return userState<BindingList<AuditLogReportObject>>("AuditLog._ReportList", null); } set { UserSession["AuditLog._ReportList"] = value; } }
        /// <summary>
        /// Date range of the records that match the filter, as returned by the page-count query. It
        /// is shown in the custom pager's status text.
        /// </summary>
        private static DateTime _reportStartDate { get { return userState("AuditLog._reportStartDate", new DateTime()); } set { UserSession["AuditLog._reportStartDate"] = value; } }
        private static DateTime _reportEndDate { get { return userState("AuditLog._reportEndDate", new DateTime()); } set { UserSession["AuditLog._reportEndDate"] = value; } }

        /// <summary>
        /// Per-request cache of the session hashtable, loaded by ExpandedStates on first use.
        /// getFilterData resets it to null when the page number changes.
        /// </summary>
        private Hashtable _auditsExpandedState;

        /// <summary>
        /// True only within a request that went through refreshPage. getFilterData then loads the
        /// newest page, whatever page number the grid asks for.
        /// </summary>
        private bool _refreshing = false;
        /// <summary>
        /// Set by the first search-criteria edit and cleared after the next successful read. While
        /// it is set, auto refresh is paused and Timer1_Tick does not refresh. getFilterData also
        /// ignores the previous page's keys and reloads page 1 with the new criteria.
        /// </summary>
        private static bool selectionChanged { get { return userState("AuditLog.selectionChanged", false); } set { UserSession["AuditLog.selectionChanged"] = value; } }

        #region Search Parameters
        /// <summary>
        /// Default search range, used to fill a date picker that was left empty.
        /// btnMenuSearch_Click resets it and btnSearch_Click stores the picked range. The end
        /// default is replaced by MAXDATE on the first load.
        /// </summary>
        private static DateTime viewerStartDate { get { return userState("AuditLog.viewerStartDate", new DateTime(1980, 1, 1)); } set { UserSession["AuditLog.viewerStartDate"] = value; } }
        private static DateTime viewerEndDate { get { return userState("AuditLog.viewerEndDate", new DateTime(2099, 12, 31)); } set { UserSession["AuditLog.viewerEndDate"] = value; } }
        #endregion

        #region Export
        /// <summary>
        /// Folder that holds this user's CSV files from the time the export thread writes them
        /// until sendResponseToClient zips them. It is set to empty after the download or on
        /// cancel.
        /// </summary>
        private static string _exportDir { get { return userState("AuditLog._exportDir", string.Empty); } set { UserSession["AuditLog._exportDir"] = value; } }
        private static bool _exportDone { get { return userState("AuditLog._exportDone", false); } set { UserSession["AuditLog._exportDone"] = value; } }
        /// <summary>
        /// Progress shared through the same session by two parties: the export thread writes these
        /// values and exportTimer_Tick reads them. The current step counts finished files; the
        /// total comes from PrepareToSave.
        /// </summary>
        private static int _currentExportStep { get { return userState("AuditLog._currentExportStep", 0); } set { UserSession["AuditLog._currentExportStep"] = value; } }
        private static int _totalExportSteps { get { return userState("AuditLog._totalExportSteps", 0); } set { UserSession["AuditLog._totalExportSteps"] = value; } }
        /// <summary>
        /// Set by the export thread after it writes its last file. exportTimer_Tick clears it on
        /// the next tick and starts the download, so one export yields one download.
        /// </summary>
        private static bool _exportReady { get { return userState("AuditLog._exportReady", false); } set { UserSession["AuditLog._exportReady"] = value; } }
        #endregion

        #region Purge
        /// <summary>
        /// Endpoint and id of the service that runs purges and export bookkeeping. These are
        /// instance fields, so Page_Load loads them on every request, before any event handler that
        /// builds a service client runs.
        /// </summary>
        private string _systemMonitorIP;
        private int _systemMonitorPort;
        private int _systemMonitorID;

        /// <summary>
        /// Snapshot of Session["Purging"], taken in Page_Load before any click handler runs.
        /// btnPurge_Click uses it together with the button text to treat a click as Cancel.
        /// </summary>
        private bool purgeInProgress = false;
        #endregion

        /// <summary>
        /// Same signature as processRetrieveAuditLogData, so RefreshData can run that method
        /// through BeginInvoke and collect its out values with EndInvoke.
        /// </summary>
        protected delegate bool RetrieveAuditLogDataDelegate(int count, string userName, int serviceType, DateTime startDate, DateTime endDate, string phrase, 
                                                            string deviceSearchString, string objectSearchString, 
                                                            bool mostRecentFirst, bool next, int refAuditId, DateTime refDate, int jumpToPageNum,
                                                            out int newPageCount, out BindingList<AuditLogReportObject> reportList,
                                                            out DateTime reportStartDate, out DateTime reportEndDate, out string errorMessage);
        #endregion // Private Members

        #region Controls
        protected ScriptManagerProxy ScriptManagerProxy1;
        protected HiddenField hdnColumnWidth;
        protected HiddenField hdnManualChange;
        /// <summary>
        /// When its value is "true", a change of comboAuditRefresh is applied to Timer1 but is not
        /// saved to the session and does not refresh the grid.
        /// </summary>
        protected HiddenField hdnRefreshPaused;
        protected UpdateProgress UpdateProgress1;
        protected UpdatePanel UpdatePanel3;
        protected System.Web.UI.Timer Timer1;
        protected RadButton btnMenuSearch;
        protected RadButton btnMenuPurge;
        protected RadButton btnMenuExport;
        protected RadLabel Label3;
        protected RadComboBox comboAuditRefresh;
        protected RadButton radbtnRefresh;
        protected RadLabel lblError;
        protected UpdatePanel UpdatePanel4;
        protected System.Web.UI.Timer purgeTimer;
        protected System.Web.UI.Timer exportTimer;
        /// <summary>
        /// Carries "true" to the page while the search-edit listeners are removed.
        /// removeSelectionChangeHandlers sets that value, and setSelectionChangeHandlers sets
        /// "false" when it adds the listeners back.
        /// </summary>
        protected HiddenField searchModified;
        protected Panel pSearch;
        protected CustomValidator cvALSearch;
        protected RadCheckBox cbxUserNameSearch;
        protected RadCheckBox cbxServiceTypeSearch;
        protected RadCheckBox cbxLogTimeSearch;
        protected RadCheckBox cbxDeviceObjSearch;
        protected RadCheckBox cbxPhraseSearch;
        protected HtmlGenericControl ALSLogTimeDiv;
        protected RadDateTimePicker ALSStartDateCalendar;
        protected HiddenField HfSStartDate;
        protected RadDateTimePicker ALSEndDateCalendar;
        protected HiddenField HfSEndDate;
        protected HtmlGenericControl ALSUserNameDiv;
        protected RadComboBox comboUserSearch;
        protected HtmlGenericControl ALSServiceTypeDiv;
        protected RadComboBox comboServiceTypeSearch;
        protected HtmlGenericControl ALSDeviceDiv;
        protected RadTextBox tbDeviceSearch;
        protected RadTextBox tbObjectSearch;
        protected HtmlGenericControl ALSPhraseDiv;
        protected RadTextBox tFreePhrase;
        protected RadButton btnSearch;
        protected RadButton btnSelectionChanged;
        protected Panel pPurge;
        protected HtmlAnchor hrefPurgeClose;
        protected HtmlGenericControl purgeTestText;
        protected CustomValidator cvALPurge;
        protected HtmlGenericControl lastPurgeStatus;
        protected RadDateTimePicker ALPurgeDateCalendar;
        protected HiddenField HfPDate;
        protected RadButton btnPurge;
        protected HtmlGenericControl progressDiv;
        protected RadLabel lblCurrentStep;
        protected RadLabel lblTotalSteps;
        protected HtmlGenericControl purgeProgressBar;
        protected Panel pExport;
        protected HtmlAnchor hrefExportClose;
        protected HtmlGenericControl Span1;
        protected HtmlGenericControl exportText;
        protected RadButton btnExport;
        protected RadButton btnPostbackDownload;
        protected HtmlGenericControl exportProgressDiv;
        protected RadLabel lblCurrentExportStep;
        protected RadLabel lblTotalExportSteps;
        protected HtmlGenericControl exportProgressBar;
        protected UpdatePanel UpdatePanel2;
        protected RadCheckBox cbxRecentFirst;
        protected RadCheckBox cbxExpandAll;
        protected RadAjaxPanel RadAjaxPanel1;
        protected RadGrid RadGrid1;
        #endregion // Controls

        #region Event Handlers

        #region Page Load
        /// <summary>
        /// Runs before any control event handler. The first request checks permissions, restores
        /// saved options and binds page 1, while a postback is routed on its posted event argument.
        /// Every request then refreshes the export button and the service endpoint and, unless a
        /// purge being polled is on screen, the purge status.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            lblError.Text = UnknownMessage;

            // Dates on this thread are formatted and parsed with the browser's culture. This
            // includes the date strings that SaveSearchCriteria stores and
            // getSearchCriteriaFromSession parses.
            CultureInfo culture = Common.GetBrowserCulture(this.Request);
            Thread.CurrentThread.CurrentCulture = culture;

            if (!Page.IsPostBack)
            {
                // Both timers start disabled and the stored report range is cleared. currentPage
                // is reset so the first read counts as page 1.
                initializeMemberVariables();
                currentPage = 1;

                #region Check Permission

                // Saved search criteria take precedence over the search controls in getFilterData
                // and drive the export, so they are dropped on every fresh load.
                Session["SearchCriteria"] = null;
                // Gate read by exportable. The purge and export menus set it to false while their
                // panel is open, and the close branches below set it back.
                Session["EnableALVExport"] = true;
                // Anonymous visitors continue only if Session["RefID"] is non-null after
                // checkAnonymousMode runs; otherwise the redirect ends the request.
                if (!LoggedIn)
                {
                    checkAnonymousMode();
                    if (Session["RefID"] == null)
                    {
                        deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                        return;
                    }
                }

                // A user without a direct module permission falls back, when AllowAnonymousAccess
                // is on, to the permission of the group named Anonymous. Any failed lookup or
                // missing permission redirects.
                if (!_dal.hasModulePermissions(TCModules.AuditLog, UserId))
                {
                    if (AllowAnonymousAccess)
                    {
                        int refID = -1;
                        if (!_dal.GetGroupID("Anonymous", ref refID))
                        {
                            deniedModulePermissionRedirect();
                            return;
                        }

                        bool hasPermission = false;
                        string errorMessage = string.Empty;
                        // Both a failed call and a successful call that reports no permission lead
                        // to the redirect.
                        if (!_dal.DoesGroupHaveModulePermission(refID, TCModules.AuditLog, ref hasPermission, ref errorMessage)
                            || !hasPermission)
                        {
                            deniedModulePermissionRedirect();
                            return;
                        }
                    }
                    else
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }
                }
                #endregion

                #region TimerValue
                // Reapplies the refresh interval the user last picked. The stored value is an
                // index into comboAuditRefresh.
                if (Session["auditTimer"] != null)
                {
                    manualTimerChange = true;
                    comboAuditRefresh.SelectedIndex = Int32.Parse(Session["auditTimer"].ToString());
                    manualTimerChange = false;
                }
                #endregion

                #region Query String

                // The close links of the purge and export panels reload the page with these query
                // keys. That turns off the panel, clears the session flag and re-enables the menu
                // buttons.
                if (Request.QueryString["PurgeClose"] != null)
                {
                    Session["Purging"] = false;
                    pPurge.Visible = false;
                    HfPDate.Value = null;

                    btnMenuSearch.Enabled = true;
                    Session["EnableALVExport"] = true;
                    btnMenuPurge.Enabled = true;

                    UpdatePanel3.Update();
                }

                // Clears the hidden fields that echo an invalid date typed into the search
                // pickers.
                if (Request.QueryString["SearchClose"] != null)
                {
                    pSearch.Visible = false;
                    HfSStartDate.Value = null;
                    HfSEndDate.Value = null;
                }

                if (Request.QueryString["ExportClose"] != null)
                {
                    Session["Exporting"] = false;
                    pExport.Visible = false;
                    btnMenuSearch.Enabled = true;
                    Session["EnableALVExport"] = true;
                    btnMenuPurge.Enabled = true;

                    UpdatePanel3.Update();
                }
                #endregion

                #region MostRecentFirst
                // cbxRecentFirst_CheckedChanged and cbxExpandAll_CheckedChanged save these as
                // bools, whose text parses back with bool.Parse.
                if (Session["MostRecentFirst"] != null)
                {
                    cbxRecentFirst.Checked = bool.Parse(Session["MostRecentFirst"].ToString());
                }
                #endregion

                #region Expanded All
                if (Session["ExpandAll"] != null)
                {
                    cbxExpandAll.Checked = bool.Parse(Session["ExpandAll"].ToString());
                }
                #endregion

                #region MAXDATE
                // The upper bound becomes 23:59:59 on 31 December of this year, or of next year
                // once it is December. Example: in any month but December of year Y it is Y-12-31
                // 23:59:59; in December of year Y it is (Y+1)-12-31 23:59:59.
                MAXDATE = DateTime.Now;
                Int32 year = MAXDATE.Year;
                if (DateTime.Now.Month == 12)
                {
                    year = MAXDATE.Year + 1;
                }
                MAXDATE = new DateTime(year, 12, 31, 23, 59, 59);
                viewerEndDate = MAXDATE;
                #endregion

                //for initial binding we want first page selected even if specified per item setting is any thing other than 1
                if (RadGrid1.CurrentPageIndex != 0)
                {
                    // The grid index is 0-based and NeedDataSource passes index + 1, so index 0
                    // asks getFilterData for page 1.
                    RadGrid1.CurrentPageIndex = 0;
                }

                // Uses cbxExpandAll as restored from the session above. Saved per-row expansion is
                // reapplied only when this is off.
                RadGrid1.MasterTableView.HierarchyDefaultExpanded = cbxExpandAll.Checked.HasValue && cbxExpandAll.Checked.Value ? true : false;
                RadGrid1.ClientSettings.Scrolling.SaveScrollPosition = false;
                // Rebind raises RadGrid1_NeedDataSource, which reads the first page through
                // getFilterData.
                RadGrid1.Rebind();
                UpdatePanel2.Update();
                // Lets client edits of the search controls post back through btnSelectionChanged.
                setSelectionChangeHandlers();
            }
            else
            {
                // Page.postEventSourceID and postEventArgumentID name the __EVENTTARGET and
                // __EVENTARGUMENT form fields, which carry the values passed to the client
                // postback call.
                string eventSource = Request.Params[postEventSourceID];
                string eventArgument = Request.Params[postEventArgumentID];

                // Posted by the script that exportTimer_Tick registers once the export is ready.
                // sendResponseToClient writes the zip and ends the response, so nothing else in
                // Page_Load runs.
                if (eventArgument.Equals("doDownload"))
                {
                    sendResponseToClient();
                    return;
                }
                else if (eventArgument.Equals("doExport"))
                {
                    string errorMessage = String.Empty;
                    // Posted by the script that btnExport_Click registers. The export starts with
                    // BeginInvoke on a pool thread, so this request returns at once. The session
                    // is captured here and stored in the thread-static exportSession inside the
                    // lambda, so only that worker thread sees it, and it is cleared when the
                    // export method returns.
                    HttpSessionState session = Session;
                    new Action(() => { exportSession = session; ExportAuditLogData(); exportSession = null; }).BeginInvoke(null, null);
                    return;
                }
                else if (eventArgument.Equals("doRefresh"))
                {
                    // Posted by client script. It refreshes like the refresh button, then
                    // continues with the common steps below.
                    this.refreshPage(false);
                }

                // Posted by the listeners from setSelectionChangeHandlers when a search control
                // changes. The argument names the control to refocus after the partial postback:
                // its quotes are trimmed and it is re-encoded as a quoted JavaScript string. The
                // registered load handler removes itself, so FocusControl runs once.
                if (eventSource.Equals(btnSelectionChanged.ClientID)) // Selection Changed
                {
                    setSelectionChanged();
                    if (!String.IsNullOrWhiteSpace(eventArgument))
                    {
                        string focusControl = "function focusingALSControl(){FocusControl(" + HttpUtility.JavaScriptStringEncode(eventArgument.Trim('\'', '"'), true) + "); Sys.Application.remove_load(focusingALSControl);}Sys.Application.add_load(focusingALSControl);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "focusControl", focusControl, true);
                    }
                }
            }

            string tooltipMessage;
            // Recomputed on every request because the session gate and the export settings can
            // change between requests.
            btnMenuExport.Enabled = exportable(out tooltipMessage);
            btnMenuExport.ToolTip = tooltipMessage;
            UpdatePanel3.Update();

            #region Purge
            // Loads the endpoint fields that every service request in this request uses.
            _dal.GetSmeServiceInfo(out _systemMonitorIP, out _systemMonitorPort, out _systemMonitorID);

            // The status query is skipped only when a purge is in progress and its panel is shown,
            // because purgeTimer_Tick is polling the same status then.
            purgeInProgress = Purging();
            if (!purgeInProgress || !pPurge.Visible)
            {
                getPurgingInfo();
            }
            #endregion
        }

        /// <summary>
        /// Two-step read that RefreshData runs on a pool thread: first the page-count query for the
        /// filter, then one page of rows. SearchByObject chooses the queries with device and object
        /// filters; otherwise the plain ones run. It touches only _dal, not the session, so it does
        /// not depend on HttpContext. It returns false on a failed call or an exception, with
        /// errorMessage holding the cause.
        /// </summary>
        protected bool processRetrieveAuditLogData(int count, string userName, int serviceType, DateTime startDate, DateTime endDate, string phrase, 
                                                    string deviceSearchString, string objectSearchString,
                                                    bool mostRecentFirst, bool next, int refAuditId, DateTime refDate, int jumpToPageNum,
                                                    out int newPageCount, out BindingList<AuditLogReportObject> reportList,
                                                    out DateTime reportStartDate, out DateTime reportEndDate, out string errorMessage)
        {
            // Defaults, so every return path leaves the out values set. On the zero-page path the
            // caller gets an empty list and a zero count.
            newPageCount = 0;
            errorMessage = string.Empty;
            reportStartDate = new DateTime();
            reportEndDate = new DateTime();
            reportList = new BindingList<AuditLogReportObject>();
            
            try
            {
                if (SearchByObject(deviceSearchString, objectSearchString))
                {
                    if (!_dal.GetPageCountTimePeriodWithDeviceOption(count, userName, serviceType, startDate, endDate, phrase,
                                                deviceSearchString, objectSearchString,
                                                ref newPageCount, ref reportStartDate, ref reportEndDate, ref errorMessage))
                    {
                        return false;
                    }

                    // No matches counts as success with an empty list. RefreshData clears
                    // errorMessage on success, so this text is not shown.
                    if (newPageCount == 0)
                    {
                        errorMessage = "No Audit Logs found";
                        return true;
                    }

                    // A jump past the end reads the last page instead. Example: page 7 requested
                    // while the filter now yields 5 pages reads page 5; getFilterData clamps
                    // currentPage the same way.
                    if (jumpToPageNum > newPageCount)
                    {
                        jumpToPageNum = newPageCount;
                    }

                    if (!_dal.ReadAuditLogDataWithDeviceOption(count, userName, serviceType, startDate, endDate, phrase,
                                                     deviceSearchString, objectSearchString,
                                                     mostRecentFirst, next, refAuditId, refDate, jumpToPageNum, ref reportList, ref errorMessage))
                    {
                        return false;
                    }
                }
                else
                {
                    // Same steps without the device and object filters.
                    if (!_dal.GetPageCountTimePeriod(count, userName, serviceType, startDate, endDate, phrase,
                                                        ref newPageCount, ref reportStartDate, ref reportEndDate, ref errorMessage))
                    {
                        return false;
                    }

                    if (newPageCount == 0)
                    {
                        errorMessage = "No Audit Logs found";
                        return true;
                    }

                    if (jumpToPageNum > newPageCount)
                    {
                        jumpToPageNum = newPageCount;
                    }

                    if (!_dal.ReadAuditLogData(count, userName, serviceType, startDate, endDate, phrase,
                                                     mostRecentFirst, next, refAuditId, refDate, jumpToPageNum, ref reportList, ref errorMessage))
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text, stack included, is passed back as the error.
                errorMessage = ex.ToString();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads one page for getFilterData and stores the results in the session-backed
        /// properties. The read runs through the delegate on a pool thread, but EndInvoke follows
        /// at once, so this method blocks until the read finishes. Storing happens back on the
        /// request thread, where the session is reachable. It returns false with errorMessage set
        /// on failure.
        /// </summary>
        protected bool RefreshData(int count, string userName, int serviceType, DateTime startDate, DateTime endDate, string freePhrase, 
                                                    string deviceSearchString, string objectSearchString,
                                                    bool mostRecentFirst, bool next, 
                                                    int refAuditId, DateTime refDate, int jumpToPageNum,
                                                    out string errorMessage)
        {
            try
            {
                // Cleared first, so an exception during the read leaves an empty list rather than
                // the previous page.
                _ReportList = new BindingList<AuditLogReportObject>();

                int pageCount;
                BindingList<AuditLogReportObject> reportList;
                DateTime reportStartDate, reportEndDate;
                RetrieveAuditLogDataDelegate caller = new RetrieveAuditLogDataDelegate(processRetrieveAuditLogData);
                IAsyncResult cookie = caller.BeginInvoke(count, userName, serviceType, startDate, endDate, freePhrase,
                                                            deviceSearchString, objectSearchString, 
                                                            mostRecentFirst, next,
                                                            refAuditId, refDate, jumpToPageNum,
                                                            out pageCount, out reportList, 
                                                            out reportStartDate, out reportEndDate, 
                                                            out errorMessage, null, null);

                //retrieve the result
                bool retrieved = caller.EndInvoke(out pageCount, out reportList, out reportStartDate, out reportEndDate, out errorMessage, cookie);
                // Stored before the result is checked, so a failed read still replaces the
                // previous count, rows and range with whatever the call returned.
                numberofPages = pageCount;
                _ReportList = reportList;
                _reportStartDate = reportStartDate;
                _reportEndDate = reportEndDate;
                if (!retrieved)
                {
                    return false;
                }

                //if no date was entered, record submitted date range
                if (!ALSStartDateCalendar.SelectedDate.HasValue)
                {
                    // Empty pickers are filled with the range the search used by default.
                    ALSStartDateCalendar.SelectedDate = viewerStartDate;
                }

                if (!ALSEndDateCalendar.SelectedDate.HasValue)
                {
                    ALSEndDateCalendar.SelectedDate = viewerEndDate;
                }

                errorMessage = string.Empty;

                return true;
            }
            catch (Exception ex)
            {
                // Only the message is passed on, unlike processRetrieveAuditLogData, which passes
                // the full exception text.
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// First-request reset of the stored report range and the service fields. Both timers stay
        /// off until a purge or an export starts them.
        /// </summary>
        private void initializeMemberVariables()
        {
            _reportStartDate = new DateTime();
            _reportEndDate = new DateTime();

            _systemMonitorIP = null;
            _systemMonitorPort = 0;
            _systemMonitorID = 0;

            purgeTimer.Enabled = false;
            exportTimer.Enabled = false;
        }

        /// <summary>
        /// Acts on the first edit only. It marks the session, has the client drop its edit
        /// listeners so further edits do not post back again, and pauses auto refresh.
        /// resetSelectionChanged undoes all three after the next successful read.
        /// </summary>
        private void setSelectionChanged()
        {
            if (!selectionChanged)
            {
                selectionChanged = true;

                removeSelectionChangeHandlers();
                pauseTimer();
            }
        }

        /// <summary>
        /// Called by getFilterData after a successful read, so the new criteria are in effect
        /// before auto refresh resumes.
        /// </summary>
        private void resetSelectionChanged()
        {
            if (selectionChanged)
            {
                selectionChanged = false;

                setSelectionChangeHandlers();
                resumeTimer();
            }
        }

        private void removeSelectionChangeHandlers()
        {
            searchModified.Value = "true";
            // The registered function calls RemoveALSEventListeners and then removes itself from
            // the client load event, so it runs once after this partial postback.
            string removeHandlers = "function removingALSHandlers(){RemoveALSEventListeners(); Sys.Application.remove_load(removingALSHandlers);}Sys.Application.add_load(removingALSHandlers);";
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "removeALSHandlers", removeHandlers, true);
        }

        /// <summary>
        /// Counterpart of removeSelectionChangeHandlers. Its one-shot load handler calls
        /// AddALSEventListeners.
        /// </summary>
        private void setSelectionChangeHandlers()
        {
            searchModified.Value = "false";
            string addHandlers = "function addingALSHandlers(){AddALSEventListeners(); Sys.Application.remove_load(addingALSHandlers);}Sys.Application.add_load(addingALSHandlers);";
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "addALSHandlers", addHandlers, true);
        }

        /// <summary>
        /// True when either string holds text other than the wildcard "*". Example: device "*" with
        /// object "AI-1" gives true; both "*", or both blank, give false, and the plain queries are
        /// used.
        /// </summary>
        private Boolean SearchByObject(string deviceSearchString, string objectSearchString)
        {
            return (!String.IsNullOrWhiteSpace(deviceSearchString) && !deviceSearchString.Equals("*")) ||
                    (!String.IsNullOrWhiteSpace(objectSearchString) && !objectSearchString.Equals("*"));
        }

        /// <summary>
        /// Holds the expanded persistent state per session
        /// </summary>
        private Hashtable ExpandedStates
        {
            get
            {
                if (_auditsExpandedState == null)
                {
                    // Lazy load. The first access in a request takes the hashtable from the
                    // session, creating and storing an empty one if none exists. The keys are the
                    // boxed Id values from the grid's data keys.
                    _auditsExpandedState = Session["_auditsExpandedState"] as Hashtable;
                    if (_auditsExpandedState == null)
                    {
                        _auditsExpandedState = new Hashtable();
                        Session["_auditsExpandedState"] = _auditsExpandedState;
                    }
                }

                return _auditsExpandedState;
            }
        }
        #endregion

        #region UpdateCountAndTimers
        /// <summary>
        /// Runs after each successful read. The pager count is set first because SetTimer tests
        /// currentPage against the count, which getNewPageCount may raise.
        /// </summary>
        protected void bindNewData()
        {
            getNewPageCount();
            SetTimer();
        }

        /// <summary>
        /// Gets the new page count base on the new search results and sets the RefreshInterval
        /// </summary>
        protected void getNewPageCount()
        {
            try
            {
                // The grid holds only one page of rows but pages virtually, so the item count is
                // pages times page size. Example: 12 pages of 20 rows give 240 items and a 12-page
                // pager.
                RadGrid1.VirtualItemCount = numberofPages * RadGrid1.MasterTableView.PageSize;
                if (numberofPages == 0)
                {
                    // When there are no records, getFilterData has set currentPage to 0. Both
                    // values are raised to 1 here, after the item count was set to 0.
                    numberofPages = 1;
                    currentPage = 1;
                }
            }
            catch (Exception ex)
            {
                lblError.Text = "GetNewPage : " + ex.Message;
            }
        }

        /// <summary>
        /// Auto refresh is on only on the newest page: the first page when newest first, the last
        /// page otherwise. The change handler is called directly because setting SelectedIndex
        /// raises no event. manualTimerChange keeps that handler from saving the index or calling
        /// refreshPage, which would rebind and come back here.
        /// </summary>
        private void SetTimer()
        {
            try
            {
                manualTimerChange = true;
                if ((cbxRecentFirst.Checked == true && currentPage == 1) ||
                    (cbxRecentFirst.Checked == false && currentPage == numberofPages))
                {
                    if (Session["auditTimer"] != null)
                    {
                        comboAuditRefresh.SelectedIndex = Int32.Parse(Session["auditTimer"].ToString());
                    }
                    else
                    {
                        // Default interval index used when the user never picked one. resumeTimer
                        // uses the same index.
                        comboAuditRefresh.SelectedIndex = 3;
                    }
                }
                else
                {
                    comboAuditRefresh.SelectedIndex = 0;
                    Timer1.Enabled = false;
                }
                comboAuditRefresh_SelectedIndexChanged(null, null);

                if (UpdatePanel3 != null)
                {
                    UpdatePanel3.Update();
                }
            }
            finally
            {
                manualTimerChange = false;
            }
        }

        private bool timerRunning()
        {
            return Timer1.Enabled;
        }

        /// <summary>
        /// Sets comboAuditRefresh to index 0 without touching Session["auditTimer"], so resumeTimer
        /// can restore the user's choice. The index is changed only if the current value is not
        /// "0".
        /// </summary>
        private void pauseTimer()
        {
            try
            {
                manualTimerChange = true;
                if (!comboAuditRefresh.SelectedValue.Equals("0"))
                {
                    comboAuditRefresh.SelectedIndex = 0;
                    comboAuditRefresh_SelectedIndexChanged(null, null);
                }
            }
            finally
            {
                manualTimerChange = false;
                UpdatePanel3.Update();
            }
        }

        /// <summary>
        /// Restores the saved interval index, or index 3 when none is saved. It applies the index
        /// through the change handler with manualTimerChange raised, so nothing is saved or
        /// refreshed.
        /// </summary>
        private void resumeTimer()
        {
            try
            {
                manualTimerChange = true;
                if (Session["auditTimer"] != null)
                {
                    comboAuditRefresh.SelectedIndex = Int32.Parse(Session["auditTimer"].ToString());
                }
                else
                {
                    comboAuditRefresh.SelectedIndex = 3;
                }

                comboAuditRefresh_SelectedIndexChanged(null, null);
            }
            finally
            {
                manualTimerChange = false;
                UpdatePanel3.Update();
            }
        }

        /// <summary>
        /// Points the 0-based grid index at the newest page. Example: oldest first with 5 pages
        /// gives index 4; with 0 pages the index stays 0.
        /// </summary>
        private void setRefreshingPage()
        {
            if (cbxRecentFirst.Checked == true)
            {
                RadGrid1.CurrentPageIndex = 0;
            }
            else
            {
                RadGrid1.CurrentPageIndex = numberofPages > 0 ? numberofPages - 1 : 0;
            }
        }

        /// <summary>
        /// Same newest-page test as SetTimer, on the 1-based currentPage. refreshPage uses it to
        /// detect that the page count grew during its read.
        /// </summary>
        private bool isRefreshingPage()
        {
            return (cbxRecentFirst.Checked == true && currentPage == 1) ||
                    (cbxRecentFirst.Checked != true && currentPage == numberofPages);
        }
        #endregion

        /// <summary>
        /// Export is allowed only when two conditions hold: the session gate is not false, and the
        /// report export settings give the "Audit Log" entry the EnableExportCsv flag. A missing
        /// entry counts as no flags. The gate is compared as lowercase text because a stored bool
        /// reads as "False".
        /// </summary>
        private Boolean exportable(out string tooltipMessage)
        {
            if (Session["EnableALVExport"] == null || Session["EnableALVExport"].ToString().ToLower().Equals("false"))
            {
                tooltipMessage = "Export to CSV is disabled";
                return false;
            }

            ReportExportSettings keyValuePairs;
            string errorMessage;
            _dal.GetReportExportSettings(out keyValuePairs, out errorMessage);

            ReportExportFlags flags;
            if (!keyValuePairs.TryGetValue("Audit Log", out flags))
            {
                flags = ReportExportFlagsExtension.None();
            }

            Boolean exportEnabled = flags.HasFlag(ReportExportFlags.EnableExportCsv);
            tooltipMessage = exportEnabled ? string.Empty : "Export to CSV is disabled";
            return exportEnabled;
        }

        /// <summary>
        /// The session flags are stored as bools and compared as lowercase text, so a missing key
        /// counts as not running.
        /// </summary>
        private Boolean Exporting()
        {
            return Session["Exporting"] != null && Session["Exporting"].ToString().ToLower().Equals("true");
        }

        private Boolean Purging()
        {
            return Session["Purging"] != null && Session["Purging"].ToString().ToLower().Equals("true");
        }

        #region Refresh
        /// <summary>
        /// Shared by the refresh button, the timer, doRefresh and the purge button. _refreshing
        /// makes getFilterData load the newest page.
        /// </summary>
        private void refreshPage(Boolean saveScrollPosition)
        {
            ((TCPortalMas)this.Master).ResetSessionTimeout();
            _refreshing = true;

            setRefreshingPage();
            RadGrid1.ClientSettings.Scrolling.SaveScrollPosition = saveScrollPosition;
            RadGrid1.Rebind();

            // The read inside Rebind can change numberofPages. Example: oldest first with 5 pages,
            // index 4 reads page 5, but the new count is 6. isRefreshingPage is then false, so the
            // index moves to 5 and the rebind reads page 6.
            if (!this.isRefreshingPage())
            {
                setRefreshingPage();
                RadGrid1.DataSource = null; //clear data source and rebind for last page / next page show udpated data
                RadGrid1.Rebind();
            }

            UpdatePanel2.Update();
        }

        /// <summary>
        /// Does the ajax call for a automatic refresh
        /// </summary>
        protected void Timer1_Tick(object sender, EventArgs e)
        {
            // Refreshes only on the newest page, with no pending search edit and no export
            // running. The client flag below is set on every tick either way.
            if (((cbxRecentFirst.Checked == true && currentPage == 1) ||
                    (cbxRecentFirst.Checked == false && currentPage == numberofPages)) &&
                !selectionChanged && !Exporting())
            {
                refreshPage(true);
            }

            // Sets timerTick to true in the page script after this partial postback, through a
            // load handler that removes itself.
            string key = "function settingTimer(){timerTick=true; Sys.Application.remove_load(settingTimer);}Sys.Application.add_load(settingTimer);";
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "key", key, true);
        }

        /// <summary>
        /// Polls the purge status on purgeTimer's 5-second interval and waits up to 60000 ms for
        /// the service's reply. A reply of another type leaves everything as it is, so polling
        /// continues.
        /// </summary>
        protected void purgeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                SynchronousServiceClient serviceClient = new SynchronousServiceClient(_systemMonitorID, _systemMonitorIP, _systemMonitorPort, UserName);
                TordavexRequestGetPurgeExportAuditLogStatus request = new TordavexRequestGetPurgeExportAuditLogStatus(_systemMonitorID);
                Response resp = serviceClient.ExecuteSynchronousRequest(request, 60000);
                if (resp is TordavexResponsePurgeExportAuditLogStatus)
                {
                    TordavexResponsePurgeExportAuditLogStatus response = resp as TordavexResponsePurgeExportAuditLogStatus;

                    // The purge has finished: hide the progress bar, clear the flag, restore the
                    // button and the close link, then show the service's last status.
                    if (!response.IsPurgeInProgress)
                    {
                        progressDiv.Style["display"] = "none";
                        purgeTimer.Enabled = false;

                        Session["Purging"] = false;
                        btnPurge.Text = "Purge";
                        btnPurge.Enabled = true;

                        hrefPurgeClose.HRef = purgeClose;
                        UpdatePurgeMessage("Purge completed.", false);
                        lastPurgeStatus.InnerText = response.LastPurgeStatus;

                        // Users below Rank 1 are redirected by the purge menu. For them the panels
                        // are closed and the menus and the export gate are restored; other users
                        // keep the purge panel open with the completion message.
                        if (this.Rank < 1)
                        {
                            btnMenuSearch.Enabled = true;
                            btnMenuPurge.Enabled = true;
                            Session["EnableALVExport"] = true;

                            string tooltipMessage;
                            btnMenuExport.Enabled = exportable(out tooltipMessage);
                            btnMenuExport.ToolTip = tooltipMessage;

                            pSearch.Visible = false;
                            pExport.Visible = false;
                            Session["SearchCriteria"] = null;
                            pPurge.Visible = false;

                            UpdatePanel3.Update();
                        }

                        UpdatePanel4.Update();
                    }
                    else
                    {
                        lastPurgeStatus.InnerText = response.LastPurgeStatus;
                        setPurgeProgressBar(response.CurrentStep, response.TotalSteps);
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text is shown as an error in the purge panel.
                UpdatePurgeMessage(ex.ToString(), true);
            }
            finally
            {
                UpdatePanel4.Update();
            }
        }

        /// <summary>
        /// Polls the export every 5 seconds and handles three states: ready, still running, or
        /// stopped without being ready because of an error or a cancel.
        /// </summary>
        protected void exportTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Ready is checked first because the export thread sets it while
                // Session["Exporting"] is still true. The flag is consumed and the UI reset, then
                // a one-shot script posts doDownload so Page_Load's download branch sends the zip.
                if (_exportReady)
                {
                    _exportReady = false;
                    exportTimer.Enabled = false;
                    Span1.InnerText = "Export completed. You may need to accept the file download at the bottom of this page.";
                    _currentExportStep = 0;
                    _totalExportSteps = 0;

                    exportProgressDiv.Style["display"] = "none";
                    btnExport.Text = "Export";
                    hrefExportClose.HRef = exportClose;

                    Session["Exporting"] = false;
                    UpdatePanel4.Update();

                    resetExportTime();

                    //bypass ajax call and initiate download directly
                    string postbackToDownload = "function postbackToDownload(){ doExportPostBack('doDownload'); Sys.Application.remove_load(postbackToDownload);}Sys.Application.add_load(postbackToDownload);";
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "postbackToDownload", postbackToDownload, true);
                }
                else if (Exporting())
                {
                    // Still running: redraw the progress from the shared step counters and send
                    // the update-export-time request, whose reply is ignored.
                    setExportProgressBar();

                    SynchronousServiceClient serviceClient = new SynchronousServiceClient(_systemMonitorID, _systemMonitorIP, _systemMonitorPort, UserName);
                    TordavexRequestUpdateAuditLogExportTime request = new TordavexRequestUpdateAuditLogExportTime(_systemMonitorID);
                    serviceClient.ExecuteSynchronousRequest(request, 60000);
                }
                else
                {
                    // Stopped without a ready result: clear the progress, show the error the
                    // export thread stored once and remove it, then resume auto refresh.
                    _currentExportStep = 0;
                    _totalExportSteps = 0;

                    exportProgressDiv.Style["display"] = "none";
                    exportTimer.Enabled = false;
                    if (Session["ExportError"] != null)
                    {
                        Span1.InnerText = Session["ExportError"].ToString();
                        Session["ExportError"] = null;
                    }

                    resumeTimer();

                    btnExport.Text = "Export";

                    UpdatePanel3.Update();
                    UpdatePanel4.Update();

                    resetExportTime();
                }
            }
            catch (Exception ex)
            {
                exportText.InnerText = ex.ToString();
            }
            finally
            {
                UpdatePanel4.Update();
            }
        }
        #endregion

        #region Search Criteria Menu
        /// <summary>
        /// Manual refresh; the scroll position is not kept.
        /// </summary>
        protected void radbtnRefresh_Click(object sender, EventArgs e)
        {
            refreshPage(false);
        }

        #endregion

        #region Main Menu

        /// <summary>
        /// Handle clicking menu Search
        /// </summary>
        protected void btnMenuSearch_Click(object sender, EventArgs e)
        {
            ((TCPortalMas)this.Master).ResetSessionTimeout();
            // Ignored while an export or purge runs; otherwise it opens the search panel with its
            // default range.
            if (!Exporting() && !Purging())
            {
                pSearch.Visible = true;
                viewerStartDate = new DateTime(1980, 1, 1);
                viewerEndDate = MAXDATE;
                ALSStartDateCalendar.SelectedDate = viewerStartDate;
                ALSEndDateCalendar.SelectedDate = viewerEndDate;
                UpdatePanel4.Update();
            }
        }
        /// <summary>
        /// Handle clicking menu Purge
        /// </summary>
        protected void btnMenuPurge_Click(object sender, EventArgs e)
        {
            ((TCPortalMas)this.Master).ResetSessionTimeout();
            if (!Exporting() && !Purging())
            {
                // Rank below 1 may not purge. The redirect shows the reason on the default page,
                // and CompleteRequest ends the request without the thread abort that
                // Response.Redirect(url, true) raises.
                if (this.Rank < 1)
                {
                    // You do not have permission to view this page
                    string redirectURL = string.Format(CultureInfo.InvariantCulture, "Default.aspx?typ={0}&page=AuditLogViewer.aspx", "Permission denied. A login with a higher group role is required to purge audit data.");
                    Response.Redirect(redirectURL, false);
                    Context.ApplicationInstance.CompleteRequest();
                    return;
                }

                // The menus and the export gate stay disabled while the purge panel is open; the
                // PurgeClose reload turns them back on.
                btnMenuSearch.Enabled = false;
                btnMenuPurge.Enabled = false;
                Session["EnableALVExport"] = false;

                btnMenuExport.Enabled = false;
                ALPurgeDateCalendar.SelectedDate = DateTime.Now;

                pSearch.Visible = false;
                pExport.Visible = false;
                Session["SearchCriteria"] = null;
                pPurge.Visible = true;
                UpdatePanel4.Update();
                UpdatePanel3.Update();
            }
        }

        /// <summary>
        /// Handle clicking menu Export
        /// </summary>
        protected void btnMenuExport_Click(object sender, EventArgs e)
        {
            string tooltipMessage;
            // Rechecked on click because the settings can change after the button was rendered. A
            // refused click only disables the button and updates its tooltip.
            if (!exportable(out tooltipMessage))
            {
                btnMenuExport.Enabled = false;
                btnMenuExport.ToolTip = tooltipMessage;

                UpdatePanel3.Update();
                return;
            }

            ((TCPortalMas)this.Master).ResetSessionTimeout();
            if (!Exporting() && !Purging())
            {
                btnMenuSearch.Enabled = false;
                btnMenuPurge.Enabled = false;
                Session["EnableALVExport"] = false;

                btnMenuExport.Enabled = false;
                // Saves the current filters to the session before the rebind. From here on,
                // getFilterData and the export read the same criteria instead of the controls.
                exportText.InnerHtml = SaveSearchCriteria() + "<br />";

                ((TCPortalMas)this.Master).ResetSessionTimeout();

                //for initial binding we want first page selected even if specified per item setting is any thing other than 1
                if (RadGrid1.CurrentPageIndex != 0)
                {
                    RadGrid1.CurrentPageIndex = 0;
                }

                RadGrid1.ClientSettings.Scrolling.SaveScrollPosition = false;
                // Rebinds from page 1 with the saved criteria, so the grid shows what will be
                // exported.
                RadGrid1.Rebind();

                pSearch.Visible = false;
                pPurge.Visible = false;
                pExport.Visible = true;
                UpdatePanel3.Update();
                UpdatePanel4.Update();
                UpdatePanel2.Update();
            }
        }
        #endregion

        #region Purge
        /// <summary>
        /// One button serves three states, told apart by its text: "Cancel" while a purge runs,
        /// "Cancelling..." after a cancel was sent, and "Purge" otherwise.
        /// </summary>
        protected void btnPurge_Click(object sender, EventArgs e)
        {
            try
            {
                #region Cancel Purge
                ((TCPortalMas)this.Master).ResetSessionTimeout();
                String message = string.Empty;
                // Cancel path, using purgeInProgress, the Page_Load snapshot of the purge flag.
                // The button stays disabled as "Cancelling..." until purgeTimer_Tick sees that the
                // purge has stopped and resets it.
                if (purgeInProgress && btnPurge.Text.Equals("Cancel"))
                {
                    bool cancelled = cancelPurge(out message);
                    progressDiv.Style["display"] = "none";
                    UpdatePurgeMessage(message, cancelled);

                    btnPurge.Text = "Cancelling...";
                    btnPurge.Enabled = false;

                    hrefPurgeClose.HRef = purgeClose;
                    UpdatePanel4.Update();

                    return;
                }
                #endregion

                // Nothing happens while a cancel is pending or while any purge or export runs.
                if (btnPurge.Text.Equals("Cancelling...") || Exporting() || Purging()) { return; }
                UpdatePurgeMessage("Preparing to purge Auditlog...", false);

                // Text the picker could not parse fails the validator and is kept in HfPDate so it
                // can be echoed back.
                if (ALPurgeDateCalendar.InvalidTextBoxValue.Length > 0)
                {
                    cvALPurge.IsValid = false;
                    cvALPurge.ErrorMessage = "Invalid dateTime format (month/day/year hour:minute (AM or PM)).";
                    HfPDate.Value = ALPurgeDateCalendar.InvalidTextBoxValue;
                    ALPurgeDateCalendar.ToolTip = "Invalid date";
                }
                else
                {
                    this.HfPDate.Value = null;

                    if (Exporting())
                    {
                        UpdatePurgeMessage("Please wait for exporting", true);
                    }
                    else
                    {
                        if (ALPurgeDateCalendar.SelectedDate.HasValue)
                        {
                            // A refused or failed start is shown as an error. In both cases the
                            // grid refreshes to the newest page.
                            if (PurgeAuditLogData(ALPurgeDateCalendar.SelectedDate.Value, out message))
                            {
                                UpdatePurgeMessage(message, false);
                            }
                            else
                            {
                                UpdatePurgeMessage(message, true);
                            }
                            this.refreshPage(false);
                        }
                        else
                        {
                            cvALPurge.IsValid = false;
                            cvALPurge.ErrorMessage = "Please select a date to purge";
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                UpdatePurgeMessage("Error occured while purging : " + ex.Message, true);
            }
            finally { UpdatePanel2.Update(); }
        }
        #endregion

        #region Export
        /// <summary>
        /// Starts or cancels the export, depending on the button text. A start first asks the
        /// service, and the reply type decides what happens: a status reply means a purge may be
        /// running, and a success reply lets the export begin.
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                ((TCPortalMas)this.Master).ResetSessionTimeout();
                // Cancel clears the shared state. The export thread checks Session["Exporting"]
                // before each batch and stops once it is false; _exportDir is emptied as well.
                if (btnExport.Text.Equals("Cancel"))
                {
                    _currentExportStep = 0;
                    _totalExportSteps = 0;

                    exportProgressDiv.Style["display"] = "none";
                    btnExport.Text = "Export";
                    hrefExportClose.HRef = exportClose;

                    Session["Exporting"] = false;
                    resumeTimer();

                    UpdatePanel3.Update();
                    UpdatePanel4.Update();

                    _exportDir = string.Empty;
                    return;
                }

                if (!Exporting() && !Purging())
                {
                    ((TCPortalMas)this.Master).ResetSessionTimeout();
                    // The same update-export-time request the timer sends while exporting; here
                    // its reply decides whether the export may start.
                    SynchronousServiceClient serviceClient = new SynchronousServiceClient(_systemMonitorID, _systemMonitorIP, _systemMonitorPort, UserName);
                    TordavexRequestUpdateAuditLogExportTime request = new TordavexRequestUpdateAuditLogExportTime(_systemMonitorID);
                    Response resp = serviceClient.ExecuteSynchronousRequest(request, 60000);
                    if (resp is TordavexResponsePurgeExportAuditLogStatus)
                    {
                        TordavexResponsePurgeExportAuditLogStatus response = resp as TordavexResponsePurgeExportAuditLogStatus;
                        lastPurgeStatus.InnerText = response.LastPurgeStatus;

                        // A running purge blocks the export. The page switches to the purge panel
                        // with progress and starts polling, as getPurgingInfo does. A status reply
                        // without a running purge changes only the last-status text.
                        if (response.IsPurgeInProgress)
                        {
                            btnMenuSearch.Enabled = false;
                            btnMenuPurge.Enabled = false;
                            Session["EnableALVExport"] = false;

                            btnMenuExport.Enabled = false;

                            Session["Purging"] = true;
                            this.btnPurge.Text = "Cancel";
                            if (this.Rank < 1)
                            {
                                btnPurge.Enabled = false;
                            }
                            this.hrefPurgeClose.HRef = string.Empty;

                            UpdatePurgeMessage("Export failed because purging Auditlogs older than " + response.PurgeDateTime + " is in progress.", false);

                            pSearch.Visible = false;
                            pExport.Visible = false;
                            Session["SearchCriteria"] = null;
                            pPurge.Visible = true; //Show the purge progress bar

                            UpdatePanel4.Update();
                            UpdatePanel3.Update();

                            setPurgeProgressBar(response.CurrentStep, response.TotalSteps);

                            purgeTimer.Enabled = true;
                            purgeTimer.Interval = 5000;
                        }
                    }
                    else if (resp is TORDAVEXResponseSuccess)
                    {
                        // Export accepted: start the 5-second export poll, raise the export flag,
                        // pause auto refresh and turn the button into Cancel.
                        Span1.InnerText = "Exporting large amount of data may take a while.";
                        exportProgressDiv.Style["display"] = "block";
                        exportTimer.Interval = 5000;
                        exportTimer.Enabled = true;

                        Session["Exporting"] = true;
                        pauseTimer();

                        btnExport.Text = "Cancel";
                        hrefExportClose.HRef = string.Empty;

                        UpdatePanel3.Update();
                        UpdatePanel4.Update();

                        //bypass ajax call and initiate export directly
                        string postbackToExport = "function postbackToExport(){ doExportPostBack('doExport'); Sys.Application.remove_load(postbackToExport);}Sys.Application.add_load(postbackToExport);";
                        // The export itself starts on a separate postback with the argument
                        // doExport, which Page_Load hands to a background thread.
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "postbackToExport", postbackToExport, true);
                    }
                    else
                    {
                        // Any other reply is shown as text and nothing starts.
                        lblError.Text = resp.ToString();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
            }
        }


        /// <summary>
        /// Turns the checked search filters into a dictionary stored as Session["SearchCriteria"],
        /// plus an HTML summary for the export panel. Dates are stored as text in the current
        /// culture and parsed back by getSearchCriteriaFromSession. User-typed text is HTML-encoded
        /// only in the summary, not in the dictionary.
        /// </summary>
        private string SaveSearchCriteria()
        {
            string exportMsg = string.Empty;
            Dictionary<String, String> searchCriteria = new Dictionary<string, string>();
            if (cbxUserNameSearch.Checked.HasValue && cbxUserNameSearch.Checked.Value)
            {
                searchCriteria.Add("username", comboUserSearch.Text);
                exportMsg += "Username : " + HttpUtility.HtmlEncode(comboUserSearch.Text) + "<br />";
            }

            if (cbxServiceTypeSearch.Checked.HasValue && cbxServiceTypeSearch.Checked.Value)
            {
                searchCriteria.Add("servicetype", comboServiceTypeSearch.SelectedValue);
                exportMsg += "Servicetype : " + comboServiceTypeSearch.SelectedItem.Text + "<br />";
            }

            if (cbxLogTimeSearch.Checked.HasValue && cbxLogTimeSearch.Checked.Value)
            {
                // A checked time filter stores both dates together; empty pickers give MINDATE or
                // MAXDATE.
                string startDate = MINDATE.ToString();

                if (ALSStartDateCalendar.SelectedDate != null)
                {
                    startDate = ALSStartDateCalendar.SelectedDate.Value.ToString();
                }
                searchCriteria.Add("startdate", startDate);
                exportMsg += "Startdate : " + startDate + "<br />";

                string endDate = null;
                if (ALSEndDateCalendar.SelectedDate == null)
                {
                    endDate = MAXDATE.ToString();
                }
                else
                {
                    endDate = ALSEndDateCalendar.SelectedDate.Value.ToString();
                }
                searchCriteria.Add("enddate", endDate);
                exportMsg += "Enddate : " + endDate + "<br />";
            }

            if (cbxPhraseSearch.Checked.HasValue && cbxPhraseSearch.Checked.Value)
            {
                // A blank phrase is left out, so it reads back as the wildcard.
                if (!string.IsNullOrWhiteSpace(tFreePhrase.Text))
                {
                    searchCriteria.Add("phrase", tFreePhrase.Text);
                    exportMsg += "Phrase : " + HttpUtility.HtmlEncode(tFreePhrase.Text) + "<br />";
                }
            }

            if (cbxDeviceObjSearch.Checked.HasValue && cbxDeviceObjSearch.Checked.Value)
            {
                // Blank device or object text becomes the wildcard "*" and is written back into
                // the text box as well. SearchByObject treats the pair as no device filter when
                // both are "*".
                if (string.IsNullOrWhiteSpace(tbDeviceSearch.Text))
                {
                    tbDeviceSearch.Text = "*";
                }

                searchCriteria.Add("device", tbDeviceSearch.Text);
                exportMsg += "Device : " + HttpUtility.HtmlEncode(tbDeviceSearch.Text) + "<br />";

                if (string.IsNullOrWhiteSpace(tbObjectSearch.Text))
                {
                    tbObjectSearch.Text = "*";
                }
                searchCriteria.Add("object", tbObjectSearch.Text);
                exportMsg += "Object : " + HttpUtility.HtmlEncode(tbObjectSearch.Text) + "<br />";
            }

            // An empty dictionary is stored as null. getSearchCriteriaFromSession then returns
            // false, and getFilterData reads the controls instead.
            if (searchCriteria.Count > 0)
            {
                Session["SearchCriteria"] = searchCriteria;
            }
            else
            {
                Session["SearchCriteria"] = null;
            }

            if (!string.IsNullOrWhiteSpace(exportMsg))
            {
                return "<br /> Exporting Filtered Auditlog <br />" + exportMsg;
            }

            return "<br /> Exporting Entire Auditlog <br />";
        }
        #endregion
        #endregion

        #region Export Helper Methods

        #region Purge

        /// <summary>
        /// Shows msg in the purge panel and marks it with the ErrorMsg class when error is true.
        /// </summary>
        private void UpdatePurgeMessage(string msg, bool error)
        {
            purgeTestText.InnerText = msg;
            if (error)
            {
                purgeTestText.Attributes["class"] = "ErrorMsg";
            }
            else
            {
                purgeTestText.Attributes["class"] = "";
            }
            UpdatePanel4.Update();

        }

        /// <summary>
        /// Sends the purge request for purgeDate and reads the status reply. If an export is in
        /// progress, the purge is refused and nothing changes. Otherwise the page enters the
        /// purging state and starts polling. It does so even when the reply says another purge is
        /// already running; that case is reported as a failure while the running purge's progress
        /// is shown.
        /// </summary>
        protected bool PurgeAuditLogData(DateTime purgeDate, out string message)
        {
            try
            {
                SynchronousServiceClient serviceClient = new SynchronousServiceClient(_systemMonitorID, _systemMonitorIP, _systemMonitorPort, UserName);
                TORDAVEXRequestPurgeAuditLog request = new TORDAVEXRequestPurgeAuditLog(_systemMonitorID, purgeDate);
                Response resp = serviceClient.ExecuteSynchronousRequest(request, 60000);
                if (resp is TordavexResponsePurgeExportAuditLogStatus)
                {
                    TordavexResponsePurgeExportAuditLogStatus response = resp as TordavexResponsePurgeExportAuditLogStatus;
                    if (response.IsExportInProgress)
                    {
                        message = "Purge failed because there is an export in progress. Please wait for it to finish.";
                        return false;
                    }

                    Session["Purging"] = true;
                    this.btnPurge.Text = "Cancel";
                    this.hrefPurgeClose.HRef = string.Empty;

                    UpdatePanel4.Update();

                    purgeTimer.Enabled = true;
                    purgeTimer.Interval = 5000;

                    lastPurgeStatus.InnerText = response.LastPurgeStatus;
                    if (response.IsPurgeInProgress)
                    {
                        setPurgeProgressBar(response.CurrentStep, response.TotalSteps);
                        message = "Purge failed because another purge in progress.";
                        return false;
                    }

                    // A new purge starts with an empty bar until the first poll reports its steps.
                    setPurgeProgressBar(0, 0);
                    message = "Purge started..";
                    return true;
                }
                else
                {
                    // Any other reply type is an error and carries the reply's text.
                    message = "Error Purging Audit Data : " + resp.ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                message = "Error Purging Audit Data : " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Only a success reply counts as cancelled. Any other reply returns false with an empty
        /// message, and an exception returns its full text.
        /// </summary>
        private bool cancelPurge(out String message)
        {
            message = string.Empty;
            try
            {
                SynchronousServiceClient serviceClient = new SynchronousServiceClient(_systemMonitorID, _systemMonitorIP, _systemMonitorPort, UserName);
                TORDAVEXRequestCancelPurgeAuditLog request = new TORDAVEXRequestCancelPurgeAuditLog(_systemMonitorID);
                Response resp = serviceClient.ExecuteSynchronousRequest(request, 60000);
                if (resp is TORDAVEXResponseSuccess)
                {
                    message = "Cancelling purge...";
                    return true;
                }
            }
            catch (Exception ex)
            {
                message = ex.ToString();
            }

            return false;
        }

        /// <summary>
        /// Reads the current purge and export status when the page loads. An export in progress
        /// shows a notice if the purge panel is open. A purge in progress puts the page into the
        /// same locked state that PurgeAuditLogData sets, shows the panel with progress and starts
        /// polling. Otherwise an open panel gets the idle notice, and a reply of another type shows
        /// the last status as not available.
        /// </summary>
        private void getPurgingInfo()
        {
            SynchronousServiceClient serviceClient = new SynchronousServiceClient(_systemMonitorID, _systemMonitorIP, _systemMonitorPort, UserName);
            TordavexRequestGetPurgeExportAuditLogStatus request = new TordavexRequestGetPurgeExportAuditLogStatus(_systemMonitorID);
            Response resp = serviceClient.ExecuteSynchronousRequest(request, 60000);
            if (resp is TordavexResponsePurgeExportAuditLogStatus)
            {
                TordavexResponsePurgeExportAuditLogStatus response = resp as TordavexResponsePurgeExportAuditLogStatus;
                lastPurgeStatus.InnerText = response.LastPurgeStatus;

                if (response.IsExportInProgress)
                {
                    if (pPurge.Visible) { UpdatePurgeMessage("Auditlog export is in progress. Please wait for it to finish.", true); }
                    return;
                }
                else if (response.IsPurgeInProgress)
                {
                    btnMenuSearch.Enabled = false;
                    btnMenuPurge.Enabled = false;
                    Session["EnableALVExport"] = false;

                    btnMenuExport.Enabled = false;

                    Session["Purging"] = true;
                    this.btnPurge.Text = "Cancel";
                    // Lower ranks see the running purge but cannot cancel it.
                    if (this.Rank < 1)
                    {
                        btnPurge.Enabled = false;
                    }
                    this.hrefPurgeClose.HRef = string.Empty;

                    UpdatePurgeMessage("Purging Auditlogs older than " + response.PurgeDateTime + " is in progress.", false);

                    pSearch.Visible = false;
                    pExport.Visible = false;
                    Session["SearchCriteria"] = null;
                    pPurge.Visible = true; //show the progress bar

                    UpdatePanel4.Update();
                    UpdatePanel3.Update();

                    setPurgeProgressBar(response.CurrentStep, response.TotalSteps);

                    purgeTimer.Enabled = true;
                    purgeTimer.Interval = 5000;

                    return;
                }
                else
                {
                    if (pPurge.Visible) { UpdatePurgeMessage("Deleting large amount of data may take a while.", false); }
                }
            }
            else
            {
                lastPurgeStatus.InnerText = "Not available";
            }
        }

        /// <summary>
        /// The percentage uses integer division on uint, so it rounds down. Example: 3 of 8 steps
        /// gives 300 / 8 = 37, shown as "37%" and used as the bar width. A zero total shows 0% and
        /// avoids dividing by zero.
        /// </summary>
        private void setPurgeProgressBar(uint currentStep, uint totalSteps)
        {
            progressDiv.Style["display"] = "block";

            lblTotalSteps.Text = totalSteps.ToString();
            lblCurrentStep.Text = currentStep.ToString();

            if (totalSteps == 0)
            {
                purgeProgressBar.InnerHtml = "0%";
                purgeProgressBar.Style["width"] = "0%";
                purgeProgressBar.Attributes["class"] = "clearProgress";
            }
            else
            {
                string percentage = (((currentStep * 100) / totalSteps)).ToString() + "%";

                purgeProgressBar.InnerHtml = percentage;
                purgeProgressBar.Style["width"] = percentage;
                purgeProgressBar.Attributes["class"] = "greenProgress";
            }
        }
        #endregion

        #region Export

        /// <summary>
        /// Same drawing as setPurgeProgressBar, fed by the session counters that the export thread
        /// updates; the current step counts finished files.
        /// </summary>
        private void setExportProgressBar()
        {
            exportProgressDiv.Style["display"] = "block";

            lblTotalExportSteps.Text = _totalExportSteps.ToString();
            lblCurrentExportStep.Text = _currentExportStep.ToString();

            if (_totalExportSteps == 0)
            {
                exportProgressBar.InnerHtml = "0%";
                exportProgressBar.Style["width"] = "0%";
                exportProgressBar.Attributes["class"] = "clearProgress";
            }
            else
            {
                string percentage = (((_currentExportStep * 100) / _totalExportSteps)).ToString() + "%";

                exportProgressBar.InnerHtml = percentage;
                exportProgressBar.Style["width"] = percentage;
                exportProgressBar.Attributes["class"] = "greenProgress";
            }

            UpdatePanel4.Update();
        }

        /// <summary>
        /// Sends the reset-export-time request after an export ends or fails; the reply is ignored.
        /// </summary>
        private void resetExportTime()
        {
            SynchronousServiceClient serviceClient = new SynchronousServiceClient(_systemMonitorID, _systemMonitorIP, _systemMonitorPort, UserName);
            TordavexRequestResetAuditLogExportTime request = new TordavexRequestResetAuditLogExportTime(_systemMonitorID);
            serviceClient.ExecuteSynchronousRequest(request, 60000);
        }

        #region PropertyMenu
        /// <summary>
        /// Returns fileName if no such file exists; otherwise it tries the next numbered name
        /// recursively. A trailing _number is incremented, and any other name gets _1. Example: if
        /// a_b.csv exists, "b" is not a number, so a_b_1.csv is tried; if that exists too,
        /// a_b_2.csv, and so on.
        /// </summary>
        private string GetRightFileName(string fileName)
        {
            if (File.Exists(fileName))
            {
                string rightFileName = fileName;
                rightFileName = Path.GetFileNameWithoutExtension(rightFileName);

                int index = 0;
                int indOfUnderScore = rightFileName.LastIndexOf("_");
                // An underscore at position 0 or at the very end is not treated as the start of a
                // number suffix.
                if (indOfUnderScore > 0 && indOfUnderScore < rightFileName.Length - 1)
                {
                    if (Int32.TryParse(rightFileName.Substring(indOfUnderScore + 1), out index))
                    {
                        rightFileName = rightFileName.Substring(0, indOfUnderScore);
                    }
                }
                index++;
                rightFileName += "_" + index;
                rightFileName = GetRightFileName(Path.GetDirectoryName(fileName) + "\\" + rightFileName + Path.GetExtension(fileName));

                return rightFileName;
            }
            return fileName;
        }

        /// <summary>
        /// Directory counterpart of GetRightFileName. It picks the first free name under path with
        /// the same numbering and creates that directory. It returns only the name, not the full
        /// path.
        /// </summary>
        private string GetRightDirName(string path, string dirName)
        {
            string rightDirName = dirName;
            string lFullPath = path + Path.DirectorySeparatorChar + rightDirName + Path.DirectorySeparatorChar;

            if (Directory.Exists(lFullPath))
            {

                int index = 0;
                int indOfUnderScore = rightDirName.LastIndexOf("_");
                if (indOfUnderScore > 0 && indOfUnderScore < rightDirName.Length - 1)
                {
                    if (Int32.TryParse(rightDirName.Substring(indOfUnderScore + 1), out index))
                    {
                        rightDirName = rightDirName.Substring(0, indOfUnderScore);
                    }
                }
                index++;
                rightDirName += "_" + index;

                rightDirName = GetRightDirName(path, rightDirName);
            }
            else
            {
                // Creating the directory here takes the name before the caller uses it.
                Directory.CreateDirectory(lFullPath);
            }
            
            return rightDirName;
        }
        #endregion

        /// <summary>
        /// Runs on the background thread started by Page_Load's doExport branch and reaches the
        /// session through exportSession. It writes the matching records, newest first, into one or
        /// more CSV files of up to 100 batches of 500 rows each, in a fresh folder under the temp
        /// path named after the site. Each file after the first resumes from the keys the previous
        /// file saved in the session. A failure stores Session["ExportError"] and clears the export
        /// flag, which exportTimer_Tick then reports; success sets _exportReady.
        /// </summary>
        protected void ExportAuditLogData()
        {
            string userName = "*";
            int serviceType = -1;
            string freePhrase = "*";
            DateTime startDate = MINDATE;
            DateTime endDate = MAXDATE;
            string deviceSearchString = "*";
            string objectSearchString = "*";
            string errorMessage;

            try
            {
                // The defaults above stay in place when no criteria were saved;
                // btnMenuExport_Click saves them before the export can start.
                getSearchCriteriaFromSession(out userName, out serviceType, out freePhrase, out startDate, out endDate, out deviceSearchString, out objectSearchString);

                string siteName = _dal.getSiteName();

                //To work around the windows folder permission access
                string startPath = System.IO.Path.Combine(Path.GetTempPath(), "Temp" + Path.DirectorySeparatorChar);
                // The site name becomes the export folder, numbered by GetRightDirName if a folder
                // with that name already exists.
                _exportDir = System.IO.Path.Combine(startPath, GetRightDirName(startPath, siteName) + Path.DirectorySeparatorChar);

                int totalSteps = 0;
                // Counts the pages first. Zero matches fail with "No data to export", which
                // exportTimer_Tick shows.
                if (!PrepareToSave(userName, serviceType, freePhrase, startDate, endDate, deviceSearchString, objectSearchString,
                                        out totalSteps, out errorMessage))
                {
                    Session["Exporting"] = false;
                    Session["ExportError"] = errorMessage;
                    return;
                }

                bool lastFile;
                // The first file starts at the newest possible keys with page 1 requested. Later
                // files pass page 0, so each read continues from the saved keys instead.
                DateTime refDate = MAXDATE;
                Int32 refAuditId = int.MaxValue;
                Int32 jumpToPage = 1;

                _currentExportStep = 0;
                _totalExportSteps = totalSteps;

                if (!SaveAuditLogData(userName, serviceType, freePhrase, startDate, endDate, deviceSearchString, objectSearchString,
                                        _exportDir, siteName, refDate, refAuditId, jumpToPage, out lastFile, out errorMessage))
                {
                    Session["Exporting"] = false;
                    Session["ExportError"] = errorMessage;
                    return;
                }

                _currentExportStep = 1;
                while (!lastFile)
                {
                    ((TCPortalMas)this.Master).ResetSessionTimeout();
                    // Cancel check between files; btnExport_Click has already cleared the flag, so
                    // the method just returns.
                    if (!Exporting()) { errorMessage = "Exporting Auditlog canceled"; return; }

                    // Keys of the last parent row of the previous file, stored in the session by
                    // SaveAuditLogData.
                    refDate = DateTime.Parse(Session["LastDate"].ToString());
                    refAuditId = Int32.Parse(Session["LastId"].ToString());
                    jumpToPage = 0;

                    if (!SaveAuditLogData(userName, serviceType, freePhrase, startDate, endDate, deviceSearchString, objectSearchString,
                                        _exportDir, siteName, refDate, refAuditId, jumpToPage, out lastFile, out errorMessage))
                    {
                        Session["Exporting"] = false;
                        Session["ExportError"] = errorMessage;
                        return;
                    }
                    _currentExportStep++;
                }

                // Picked up by exportTimer_Tick, which then starts the download.
                _exportReady = true;
            }
            catch (Exception ex)
            {
                Session["Exporting"] = false;
                errorMessage = ex.Message;
            }
        }


        /// <summary>
        /// Counts the pages of 500 rows that match the filter and turns them into file steps, each
        /// file holding up to 100 pages. Example: 250 pages gives 250 / 100 + 1 = 3 steps, matching
        /// files of 100, 100 and 50 pages. Any query failure is replaced by a generic message.
        /// </summary>
        public bool PrepareToSave(string userName, int serviceType, string phrase, DateTime startDate, DateTime endDate, 
                                    string deviceSearchString, string objectSearchString, 
                                    out int totalSteps, out string errorMessage)
        {
            totalSteps = 0;
            errorMessage = string.Empty;
            int count = 500;
            int progress = 100;

            DateTime reportStartDate = new DateTime();
            DateTime reportEndDate = new DateTime();
            if (SearchByObject(deviceSearchString, objectSearchString))
            {
                if (!_dal.GetPageCountTimePeriodWithDeviceOption(count, userName, serviceType, startDate, endDate, phrase,
                                                deviceSearchString, objectSearchString,
                                                ref totalSteps, ref reportStartDate, ref reportEndDate, ref errorMessage))
                {
                    errorMessage = "Error while preparing to save audit data.";
                    return false;
                }
            }
            else
            {
                if (!_dal.GetPageCountTimePeriod(count, userName, serviceType, startDate, endDate, phrase,
                                                ref totalSteps, ref reportStartDate, ref reportEndDate, ref errorMessage))
                {
                    errorMessage = "Error while preparing to save audit data.";
                    return false;
                }
            }


            // With no matches the export stops before any file is created.
            if (totalSteps == 0)
            {
                errorMessage = "No data to export";
                return false;
            }

            totalSteps = (totalSteps / progress) + 1;

            errorMessage = String.Empty;
            return true;
        }

        /// <summary>
        /// Fills the criteria from Session["SearchCriteria"], with wildcards, -1, MINDATE and
        /// MAXDATE as defaults. It returns false when nothing is saved, which tells getFilterData
        /// to read the controls. An unparseable service type or date falls back to its default. The
        /// end date is read only when a start date was saved, and the object only when a device was
        /// saved, matching how SaveSearchCriteria writes them in pairs.
        /// </summary>
        private bool getSearchCriteriaFromSession(out string userName, out int serviceType, out string phrase, 
                                                    out DateTime startDate, out DateTime endDate,
                                                    out string deviceSearchString, out string objectSearchString)
        {
            userName = "*";
            serviceType = -1;
            phrase = "*";
            startDate = MINDATE;
            endDate = MAXDATE;
            deviceSearchString = "*";
            objectSearchString = "*";

            Dictionary<String, String> sc = (Dictionary<String, String>)Session["SearchCriteria"];
            if (sc == null) { return false; }

            String value;
            if (sc.TryGetValue("username", out value)) { userName = value; }
            // Int32.TryParse sets serviceType to 0 on failure, so it is reset to -1 explicitly.
            if (sc.TryGetValue("servicetype", out value) && !Int32.TryParse(value, out serviceType)) { serviceType = -1; }

            if (sc.TryGetValue("startdate", out value))
            {
                if (!DateTime.TryParse(value, out startDate)) { startDate = MINDATE; }
                sc.TryGetValue("enddate", out value);
                if (!DateTime.TryParse(value, out endDate)) { endDate = MAXDATE; }
            }

            if (sc.TryGetValue("phrase", out value) && !value.Trim().Equals("")) { phrase = value; }

            if (sc.TryGetValue("device", out value))
            {
                if (!String.IsNullOrWhiteSpace(value)) { deviceSearchString = value; }
                sc.TryGetValue("object", out value);
                if (!String.IsNullOrWhiteSpace(value)) { objectSearchString = value; }
            }
            return true;
        }


        /// <summary>
        /// Writes one CSV file from up to 100 reads of 500 rows each, newest first. Reading starts
        /// after the given reference keys, or at jumpToPage when that is not 0. Rows go to a temp
        /// file, which is renamed after its first and last timestamps once rows were written, and
        /// the keys of the last parent row are saved in the session for the next call. lastFile
        /// becomes true when a read returns no rows or fails; it stays false when all 100 reads
        /// returned rows, so the caller writes another file.
        /// </summary>
        private bool SaveAuditLogData(string userName, int serviceType, string phrase, DateTime startDate, DateTime endDate,
                                        string deviceSearchString, string objectSearchString,
                                        string dirName, string fileName, DateTime efileDateName, Int32 refAuditId, int jumpToPage,
                                        out bool lastFile, out string errorMessage)
        {
            BindingList<AuditLogReportObject> reportList = new BindingList<AuditLogReportObject>();
            int count = 500;
            int progress = 100;

            string tempFileName = dirName + fileName + "Temp.csv";
            fileName = System.IO.Path.Combine(dirName, fileName);

            try
            {
                DateTime tempStartReadDate = startDate;
                lastFile = false;
                bool hasError = false;
                errorMessage = string.Empty;
                bool first = true;

                StringBuilder headerString = new StringBuilder();
                // The sep=^ line tells spreadsheet programs to split fields on ^ instead of
                // commas.
                headerString.AppendLine("sep=^");
                headerString.AppendLine("ID^ Timestamp^ Message^ User Name^ Component^ Service Name (ID)^ Device^ Object");
                File.WriteAllText(tempFileName, headerString.ToString());

                for (int index = 0; index < progress; index++)
                {
                    // Checked before every read, so a cancel stops the export within one batch of
                    // 500 rows.
                    if (!Exporting()) { errorMessage = "Exporting audit logs canceled"; return false; }

                    if (SearchByObject(deviceSearchString, objectSearchString))
                    {
                        if (!_dal.ReadAuditLogDataWithDeviceOption(count, userName, serviceType, startDate, endDate, phrase,
                                                        deviceSearchString, objectSearchString,
                                                        true, true, 
                                                        refAuditId, efileDateName, jumpToPage,
                                                        ref reportList, ref errorMessage))
                        {
                            hasError = true;
                            lastFile = true;
                            break;
                        }
                    }
                    else
                    {
                        if (!_dal.ReadAuditLogData(count, userName, serviceType, startDate, endDate, phrase, 
                                                        true, true,
                                                        refAuditId, efileDateName, jumpToPage,
                                                        ref reportList, ref errorMessage))
                        {
                            hasError = true;
                            lastFile = true;
                            break;
                        }
                    }

                    if (reportList.Count > 0)
                    {
                        // The page jump applies only to the first read; later reads continue from
                        // the keys set below.
                        jumpToPage = 0;

                        if (first)
                        {
                            // Timestamp of the file's first row, used as the first date in the
                            // file name.
                            tempStartReadDate = reportList.First().RowTimeStamp;
                            first = false;
                        }
                        AuditLogReportObject obj = reportList.Last();

                        // When the last row is a child, paging continues from its parent: the
                        // parent's Id and timestamp become the reference for the next read.
                        if (obj.IsChild)
                        {
                            refAuditId = obj.ParentId;
                            obj = reportList.FirstOrDefault(ob => ob.Id == refAuditId);
                        }
                        else
                        {
                            refAuditId = obj.Id;
                        }

                        efileDateName = obj.RowTimeStamp;

                        StringBuilder strBuilder = new StringBuilder();
                        foreach (AuditLogReportObject reportObj in reportList)
                        {
                            // Rows with Id -1 get an empty ID field.
                            strBuilder.Append(reportObj.Id == -1 ? "" : reportObj.Id.ToString());
                            strBuilder.Append("^" + reportObj.TimeStampString);
                            strBuilder.Append("^\"" + reportObj.ActionString + "\"");
                            strBuilder.Append("^" + reportObj.UserName);
                            strBuilder.Append("^" + reportObj.ServiceType);
                            strBuilder.Append("^" + reportObj.Service);
                            strBuilder.Append("^" + reportObj.DeviceName);
                            strBuilder.AppendLine("^" + reportObj.ObjectName);
                        }

                        File.AppendAllText(tempFileName, strBuilder.ToString());
                    }
                    else
                    {
                        lastFile = true;
                        break;
                    }
                }

                // A file is kept and renamed only if it received rows; the saved keys then point
                // past its last parent row.
                if (!first)
                {
                    RenameAuditCsvFile(tempFileName, fileName, tempStartReadDate, efileDateName);
                    Session["LastDate"] = efileDateName;
                    Session["LastId"] = refAuditId;
                }

                if (hasError)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                errorMessage = "Error while saving audit data : " + ex.Message;
                lastFile = true;
                return false;
            }
            finally
            {
                // The temp file is deleted on every path; after a successful rename it no longer
                // exists. An empty folder is removed too, for example when the first read finds no
                // rows.
                if (File.Exists(tempFileName))
                {
                    File.Delete(tempFileName);
                }

                if (Directory.GetFiles(dirName).Length == 0)
                {
                    Directory.Delete(dirName);
                }
            }
        }

        /// <summary>
        /// Builds &lt;fileName&gt;_&lt;begin&gt;_&lt;end&gt;.csv, with both times formatted
        /// MMddyyyyhhmmsstt: a 12-hour clock followed by the AM/PM designator. GetRightFileName
        /// numbers the name if it is already taken.
        /// </summary>
        private void RenameAuditCsvFile(string tempFileName, string fileName, DateTime beginFileDate, DateTime endFileDate)
        {
            string newFileName = string.Empty;
            newFileName = beginFileDate.ToString("MMddyyyyhhmmsstt") + "_";
            newFileName += endFileDate.ToString("MMddyyyyhhmmsstt") + ".csv";

            newFileName = fileName + "_" + newFileName.Replace(":", String.Empty).Replace("/", String.Empty);
            newFileName = GetRightFileName(newFileName);

            File.Move(tempFileName, newFileName);
        }

        /// <summary>
        /// Handles the doDownload postback. It zips every file in _exportDir in memory and writes
        /// the zip as the attachment auditlogs.zip. It then deletes the exported files, removes the
        /// folder if it is empty and clears _exportDir. Response.End stops page processing, so no
        /// page markup follows the zip.
        /// </summary>
        private void sendResponseToClient()
        {
            string errorMessage = string.Empty;
            try
            {
                Response.Clear();
                Response.ClearContent();
                Response.ClearHeaders();
                Response.AddHeader("Content-Disposition", "attachment; filename=auditlogs.zip");

                using (MemoryStream ms = new MemoryStream())
                {
                    // leaveOpen is true, so the memory stream stays usable after the archive is
                    // disposed and has finished writing its entries.
                    using (ZipArchive archive = new ZipArchive(ms, ZipArchiveMode.Create, true, null))
                    {
                        foreach (string fullPath in Directory.GetFiles(_exportDir))
                        {
                            using (ZipArchiveEntry zipArchiveEntry = archive.CreateEntry(Path.GetFileName(fullPath)))
                            {
                                // Each CSV is read as text and written into its entry through a
                                // StreamWriter, which is flushed before the entry is disposed.
                                StreamWriter streamWriter = new StreamWriter(zipArchiveEntry.Open());
                                var text = File.ReadAllText(fullPath);
                                streamWriter.Write(text);
                                streamWriter.Flush();
                            }
                        }
                    }

                    using (var outputStream = Response.OutputStream)
                    {
                        ms.Seek(0, SeekOrigin.Begin);
                        ms.CopyTo(outputStream);
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            finally
            {
                if (!String.IsNullOrWhiteSpace(_exportDir) && System.IO.Directory.Exists(_exportDir))
                {
                    foreach (string fullPath in Directory.GetFiles(_exportDir))
                    {
                        // Only files that are not .zip are deleted, and the folder is removed only
                        // when nothing at all remains in it.
                        if (!Path.GetExtension(fullPath).Equals(".zip"))
                        {
                            File.Delete(fullPath);
                        }
                    }


                    if (Directory.GetFiles(_exportDir).Length == 0 && Directory.GetDirectories(_exportDir).Length == 0)
                    {
                        Directory.Delete(_exportDir);
                    }
                }

                _exportDir = string.Empty;

                Response.SuppressContent = false;
                Response.Flush();
                Response.End();
            }
        }
        #endregion
        #endregion

        #region Search Criteria Overlay
        /// <summary>
        /// Applies the chosen interval: the value "0" stops Timer1, and any other value is a number
        /// of seconds. Example: the value "30" gives an Interval of 30000 ms. Only a change made by
        /// the user, with manualTimerChange false and refresh not paused on the client, is saved to
        /// the session and followed by an immediate refresh.
        /// </summary>
        protected void comboAuditRefresh_SelectedIndexChanged(object sender, EventArgs e)
        {
            ((TCPortalMas)this.Master).ResetSessionTimeout();
            if (comboAuditRefresh.SelectedValue == "0")
            {
                Timer1.Enabled = false;
            }
            else
            {
                Timer1.Enabled = true;
                Timer1.Interval = Convert.ToInt32(comboAuditRefresh.SelectedValue) * 1000;
            }

            if (!manualTimerChange && !hdnRefreshPaused.Value.Equals("true"))
            {
                Session["auditTimer"] = comboAuditRefresh.SelectedIndex;
                if (!comboAuditRefresh.SelectedValue.Equals("0"))
                {
                    refreshPage(false);
                }
            }
            else
            {
                // Clears the flag here as well; callers also reset it in their finally blocks.
                manualTimerChange = false;
            }
        }
        #endregion

        #region DataGrid Overlay

        /// <summary>
        /// Handles the top-level binding only. It reads the page the grid asks for, 1-based, and
        /// shows rows with Id above 0; detail tables bind from the same list in
        /// RadGrid1_DetailTableDataBind.
        /// </summary>
        protected void RadGrid1_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
            if (!e.IsFromDetailTable)
            {
                getFilterData(RadGrid1.CurrentPageIndex + 1);
                RadGrid1.DataSource = (_ReportList != null) ? _ReportList.Where(obj => obj.Id > 0).ToList() : new List<AuditLogReportObject>();
            }
        }

        protected void RadGrid1_DetailTableDataBind(object source, GridDetailTableDataBindEventArgs e)
        {
            GridDataItem dataItem = e.DetailTableView.ParentItem as GridDataItem;

            if (_ReportList != null)
            {
                // The children of a row are the rows in the current page's list whose ParentId
                // equals that row's Id data key.
                e.DetailTableView.DataSource = _ReportList.Where(obj => obj.ParentId == (int)dataItem.GetDataKeyValue("Id")).ToList();
            }
            else
            {
                e.DetailTableView.DataSource = new List<AuditLogReportObject>();
            }
        }

        /// <summary>
        /// Runs after binding, so the expansion set here applies to what is rendered.
        /// </summary>
        protected void RadGrid1_PreRender(object sender, EventArgs e)
        {
            HideExpandColumnRecursive(RadGrid1.MasterTableView);
        }

        /// <summary>
        /// This function is used to hide + expansion symbol for the row with no children
        /// and set the row data to be expanded as needed
        /// </summary>
        public void HideExpandColumnRecursive(GridTableView tableView)
        {
            // Handles the nested items of the given table view. Rows whose detail table is empty
            // lose their expand button and their nested row. Saved per-row expansion is reapplied
            // only when expand-all is off and at least one row is saved.
            GridItem[] nestedViewItems = tableView.GetItems(GridItemType.NestedView);

            bool persistExpandedItemsAcrossPages = !RadGrid1.MasterTableView.HierarchyDefaultExpanded && ExpandedStates != null && ExpandedStates.Count > 0;
            foreach (GridNestedViewItem nestedViewItem in nestedViewItems)
            {
                foreach (GridTableView nestedView in nestedViewItem.NestedTableViews)
                {
                    //Hide the expanded button column
                    if (nestedView.Items.Count == 0)
                    {
                        // The button is hidden, and the cell is given a non-breaking space so it
                        // does not collapse.
                        nestedView.ParentItem["ExpandColumn"].Controls[0].Visible = false;

                        //Fixed shifted Expand Column to be after ServiceType
                        nestedView.ParentItem["ExpandColumn"].Text = "&nbsp";

                        nestedViewItem.Visible = false;
                    }
                    else if (persistExpandedItemsAcrossPages && ExpandedStates.ContainsKey(nestedView.ParentItem.GetDataKeyValue("Id")))
                    {
                        ((GridItem)nestedView.ParentItem).Expanded = true;
                    }
                }
            }
        }


        /// <summary>
        /// e.Item.Expanded holds the state before the toggle: a collapsed row is about to expand
        /// and is saved, while an expanded row is removed. Writing the hashtable back stores in the
        /// session the same object that ExpandedStates loaded.
        /// </summary>
        protected void RadGrid1_ItemCommand(object sender, GridCommandEventArgs e)
        {
            if (e.CommandName == "ExpandCollapse")
            {

                GridDataItem dataItem = e.Item as GridDataItem;

                if (!e.Item.Expanded)
                {
                    ExpandedStates[dataItem.GetDataKeyValue("Id")] = true;
                }
                else
                {
                    ExpandedStates.Remove(dataItem.GetDataKeyValue("Id"));
                }

                Session["_auditsExpandedState"] = _auditsExpandedState;
            }
        }

        /// <summary>
        /// Rebind reads the new page. getFilterData compares the new number with currentPage to
        /// decide between the next or previous keys and a page jump.
        /// </summary>
        protected void RadGrid1_PageIndexChanged(object sender, GridPageChangedEventArgs e)
        {
            RadGrid1.CurrentPageIndex = e.NewPageIndex;
            RadGrid1.ClientSettings.Scrolling.SaveScrollPosition = false;
            RadGrid1.Rebind();
            UpdatePanel2.Update();
        }

        #endregion

        #region Search
        /// <summary>
        /// Each search checkbox marks a pending edit, which pauses auto refresh, then shows or
        /// hides its inputs. The user list starts with admin, adds the stored users except any
        /// named admin in any letter case, then three fixed account names, and selects the first
        /// entry.
        /// </summary>
        protected void cbxUserNameSearch_CheckChanged(object sender, EventArgs e)
        {
            setSelectionChanged();

            if (cbxUserNameSearch.Checked.HasValue && cbxUserNameSearch.Checked.Value)
            {
                ALSUserNameDiv.Style["display"] = "block";
                comboUserSearch.Items.Clear();
                comboUserSearch.Items.Add(new RadComboBoxItem("admin", "admin"));

                var list = new Dictionary<Int32, string>();
                _dal.getUserList(list);
                IDictionaryEnumerator enumerator = list.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    String usr = enumerator.Value.ToString();
                    if (!usr.ToUpper().Equals("ADMIN"))
                    {
                        comboUserSearch.Items.Add(new RadComboBoxItem(usr, usr));
                    }
                }

                comboUserSearch.Items.Add(new RadComboBoxItem("SystemMonitorService", "SystemMonitorService"));
                comboUserSearch.Items.Add(new RadComboBoxItem("BACnet PDS", "BACnet PDS"));
                comboUserSearch.Items.Add(new RadComboBoxItem("Protocol Gateway", "Protocol Gateway"));

                comboUserSearch.Items[0].Selected = true;
            }
            else
            {
                ALSUserNameDiv.Style["display"] = "none";
            }

            UpdatePanel4.Update();
        }
        protected void cbxServiceTypeSearch_CheckChanged(object sender, EventArgs e)
        {
            setSelectionChanged();

            if (cbxServiceTypeSearch.Checked.HasValue && cbxServiceTypeSearch.Checked.Value)
            {
                ALSServiceTypeDiv.Style["display"] = "block";
                comboServiceTypeSearch.Items.Clear();
                // "All" maps to -1, the same default getFilterData uses when no service filter is
                // set. Every enum member follows, with underscores shown as spaces and its integer
                // value as the item value.
                comboServiceTypeSearch.Items.Add(new RadComboBoxItem("All", "-1"));

                foreach (var value in Enum.GetValues(typeof(TordavexModule)))
                {
                    comboServiceTypeSearch.Items.Add(new RadComboBoxItem(value.ToString().Replace("_", " "), ((int)value).ToString()));
                }
            }
            else
            {
                ALSServiceTypeDiv.Style["display"] = "none";
            }

            UpdatePanel4.Update();
        }
        protected void cbxLogTimeSearch_CheckChanged(object sender, EventArgs e)
        {
            setSelectionChanged();

            if (cbxLogTimeSearch.Checked.HasValue && cbxLogTimeSearch.Checked.Value)
            {
                ALSLogTimeDiv.Style["display"] = "block";
            }
            else
            {
                ALSLogTimeDiv.Style["display"] = "none";
            }

            UpdatePanel4.Update();
        }
        protected void cbxPhraseSearch_CheckChanged(object sender, EventArgs e)
        {
            setSelectionChanged();

            if (cbxPhraseSearch.Checked.HasValue && cbxPhraseSearch.Checked.Value)
            {
                ALSPhraseDiv.Style["display"] = "block";
            }
            else
            {
                ALSPhraseDiv.Style["display"] = "none";
            }

            UpdatePanel4.Update();
        }
        protected void cbxDeviceObjSearch_CheckChanged(object sender, EventArgs e)
        {
            setSelectionChanged();

            if (cbxDeviceObjSearch.Checked.HasValue && cbxDeviceObjSearch.Checked.Value)
            {
                ALSDeviceDiv.Style["display"] = "block";
            }
            else
            {
                ALSDeviceDiv.Style["display"] = "none";
            }

            UpdatePanel4.Update();
        }
        /// <summary>
        /// Checks only when the time filter is on. An empty picker holding unparseable text fails
        /// and echoes that text into a hidden field, while an empty picker without text takes the
        /// viewer default. The end date must be strictly later than the start date, which is
        /// checked only when no failure was recorded yet. Exceptions fail validation with the full
        /// exception text.
        /// </summary>
        protected void cvALSearch_ServerValidate(object source, ServerValidateEventArgs args)
        {
            try
            {
                HfSStartDate.Value = null;
                HfSEndDate.Value = null;

                if (cbxLogTimeSearch.Checked.HasValue && cbxLogTimeSearch.Checked.Value)
                {
                    if (!ALSStartDateCalendar.SelectedDate.HasValue)
                    {
                        RadDateInput dateInput = ALSStartDateCalendar.DateInput;
                        if (!string.IsNullOrWhiteSpace(dateInput.InvalidTextBoxValue))
                        {
                            cvALSearch.IsValid = false;
                            args.IsValid = false;
                            cvALSearch.ErrorMessage = "Invalid start date";
                            HfSStartDate.Value = dateInput.InvalidTextBoxValue;
                            ALSStartDateCalendar.ToolTip = "Invalid start date";
                        }
                        else
                        {
                            ALSStartDateCalendar.SelectedDate = viewerStartDate;
                        }
                    }

                    if (!ALSEndDateCalendar.SelectedDate.HasValue)
                    {
                        RadDateInput dateInput = ALSEndDateCalendar.DateInput;
                        if (!string.IsNullOrWhiteSpace(dateInput.InvalidTextBoxValue))
                        {
                            // When the start date already failed, the message is widened to cover
                            // both dates.
                            if (cvALSearch.IsValid)
                            {
                                cvALSearch.IsValid = false;
                                args.IsValid = false;
                                cvALSearch.ErrorMessage = "Invalid end date";
                            }
                            else
                            {
                                cvALSearch.ErrorMessage = "Invalid start and end date";
                            }

                            HfSEndDate.Value = dateInput.InvalidTextBoxValue;
                            ALSEndDateCalendar.ToolTip = "Invalid end date";
                        }
                        else
                        {
                            ALSEndDateCalendar.SelectedDate = viewerEndDate;
                        }
                    }

                    if (this.Page.IsValid)
                    {
                        DateTime? end = ALSEndDateCalendar.SelectedDate;
                        DateTime? start = ALSStartDateCalendar.SelectedDate;
                        // Equal dates also fail, since the test is end <= start.
                        if (end.HasValue && start.HasValue && end.GetValueOrDefault() <= start.GetValueOrDefault())
                        {
                            cvALSearch.IsValid = false;
                            args.IsValid = false;
                            cvALSearch.ErrorMessage = "End date should be greater than start date.";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cvALSearch.IsValid = false;
                args.IsValid = false;
                cvALSearch.ErrorMessage = ex.ToString();
            }
            finally { UpdatePanel4.Update(); }
        }
        /// <summary>
        /// Stores the validated range as the new viewer defaults and reads from page 1. The
        /// pending-edit flag makes getFilterData take the page-1 path and then clear the flag.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            ((TCPortalMas)this.Master).ResetSessionTimeout();
            if (this.Page.IsValid)
            {
                viewerStartDate = ALSStartDateCalendar.SelectedDate.Value;
                viewerEndDate = ALSEndDateCalendar.SelectedDate.Value;

                //for initial binding we want first page selected even if specified per item setting is any thing other than 1
                if (RadGrid1.CurrentPageIndex != 0)
                {
                    RadGrid1.CurrentPageIndex = 0;
                }

                RadGrid1.ClientSettings.Scrolling.SaveScrollPosition = false;
                RadGrid1.Rebind();
                UpdatePanel2.Update();
            }
        }
        #endregion

        /// <summary>
        /// Builds the query for the page the grid asks for and loads it. Criteria come from the
        /// session when saved, otherwise from the checked search controls. The read mode follows
        /// from the page change: the newest page on refresh, keyset reads for one step forward or
        /// back, a page-number jump for other pages, and page 1 after a criteria change or when no
        /// earlier page is loaded.
        /// </summary>
        protected void getFilterData(int newPageNum)
        {
            string userName = "*";
            int serviceType = -1;
            string phrase = "*";
            Boolean mostRecentFirst = true;
            Boolean next = true;
            Int32 refAuditId = 0;
            int jumpToPageNum = 0;           //If 0 the show the exact time said refDate
            DateTime startDate = MINDATE;
            DateTime endDate = MAXDATE;
            string deviceSearchString = "*";
            string objectSearchString = "*";


            string errorMessage;

            try
            {
                count = RadGrid1.PageSize;

                DateTime refDate;
                // Starting keys depend on the order: newest first starts at MAXDATE and
                // int.MaxValue, oldest first at MINDATE and 0.
                if (cbxRecentFirst.Checked.HasValue && cbxRecentFirst.Checked.Value)
                {
                    refAuditId = Int32.MaxValue;
                    refDate = MAXDATE;
                    mostRecentFirst = true;
                }
                else
                {
                    refAuditId = 0;
                    refDate = MINDATE;
                    mostRecentFirst = false;
                }

                if (!getSearchCriteriaFromSession(out userName, out serviceType, out phrase, out startDate, out endDate, out deviceSearchString, out objectSearchString))
                {
                    // The controls are read only when no criteria are saved; unchecked filters
                    // keep their wildcard defaults.
                    if (cbxUserNameSearch.Checked.HasValue && cbxUserNameSearch.Checked.Value)
                    {
                        userName = comboUserSearch.Text;
                    }

                    if (cbxServiceTypeSearch.Checked.HasValue && cbxServiceTypeSearch.Checked.Value)
                    {
                        try
                        {
                            // A non-numeric selection is ignored and keeps -1.
                            serviceType = Convert.ToInt32(comboServiceTypeSearch.SelectedValue);
                        }
                        catch { }
                    }

                    if (cbxLogTimeSearch.Checked.HasValue && cbxLogTimeSearch.Checked.Value)
                    {
                        if (ALSStartDateCalendar.SelectedDate == null)
                        {
                            startDate = MINDATE;
                        }
                        else
                        {
                            startDate = ALSStartDateCalendar.SelectedDate.Value;
                        }

                        if (ALSEndDateCalendar.SelectedDate == null)
                        {
                            endDate = MAXDATE;
                        }
                        else
                        {
                            endDate = ALSEndDateCalendar.SelectedDate.Value;
                        }
                    }

                    if (cbxPhraseSearch.Checked.HasValue && cbxPhraseSearch.Checked.Value)
                    {
                        if (!String.IsNullOrWhiteSpace(tFreePhrase.Text.Trim()))
                        {
                            phrase = (tFreePhrase.Text);
                        }
                    }

                    if (cbxDeviceObjSearch.Checked.HasValue && cbxDeviceObjSearch.Checked.Value)
                    {
                        if (!String.IsNullOrWhiteSpace(tbDeviceSearch.Text))
                        {
                            deviceSearchString = (tbDeviceSearch.Text);
                        }

                        if (!String.IsNullOrWhiteSpace(tbObjectSearch.Text))
                        {
                            objectSearchString = (tbObjectSearch.Text);
                        }
                    }
                }

                // A refresh reads the newest page by number: page 1 when newest first, the last
                // counted page otherwise.
                if (_refreshing)
                {
                    if (cbxRecentFirst.Checked.HasValue && cbxRecentFirst.Checked.Value)
                    {
                        newPageNum = 1;
                        jumpToPageNum = 1;
                        next = true;
                    }
                    else
                    {
                        newPageNum = numberofPages;
                        jumpToPageNum = numberofPages;
                        next = true;
                    }
                }
                else if (!selectionChanged
                         && newPageNum != 1
                         && newPageNum == currentPage + 1
                         && _ReportList.Count > 0)
                {
                    //going to Next Page
                    next = true;
                    // Next page, one step forward from currentPage, reads after the last row of
                    // the loaded page. When that row is a child, its parent's Id and timestamp are
                    // the reference. Example: currentPage 3, new page 4.
                    AuditLogReportObject obj = _ReportList[_ReportList.Count - 1];

                    if (obj.IsChild)
                    {
                        refAuditId = obj.ParentId;
                        obj = _ReportList.FirstOrDefault(ob => ob.Id == refAuditId);
                    }
                    else
                    {
                        refAuditId = obj.Id;
                    }

                    if (obj != null) { refDate = obj.RowTimeStamp; }
                }
                else if (!selectionChanged
                         && newPageNum != 1
                         && newPageNum == currentPage - 1
                         && _ReportList.Count > 0)
                {
                    //going to Previous Page
                    next = false;

                    // Previous page, one step back, reads before the first row of the loaded page
                    // with next set to false. Example: currentPage 3, new page 2.
                    AuditLogReportObject obj = _ReportList[0];

                    refAuditId = obj.Id;
                    refDate = obj.RowTimeStamp;
                }
                else if (!selectionChanged
                         && newPageNum > 0
                         && newPageNum <= numberofPages
                         && _ReportList.Count > 0)
                {
                    // Any other page within the count, page 1 included, is read by number.
                    // Example: currentPage 3, new page 7 of 10.
                    next = true;
                    jumpToPageNum = newPageNum;
                }
                else
                {
                    //For case StartDate EndDate shown random result 
                    newPageNum = 1;
                    // Reached after a criteria change, when no rows are loaded, or when the page
                    // is out of range.
                    jumpToPageNum = 1;
                    next = true;
                }

                if (RefreshData(count, userName, serviceType, startDate, endDate, phrase, deviceSearchString, objectSearchString,
                                mostRecentFirst, next, refAuditId, refDate, jumpToPageNum, out errorMessage))
                {
                    // Saved row expansion belongs to one page, so it is dropped when the page
                    // number changes.
                    if (currentPage != newPageNum)
                    {
                        _auditsExpandedState = null;
                        Session["_auditsExpandedState"] = null;
                    }

                    resetSelectionChanged();

                    // Page bookkeeping after the read. No records give 0, which getNewPageCount
                    // raises to 1. A jump past the new count lands on the last page, just as
                    // processRetrieveAuditLogData clamped the read.
                    if (numberofPages == 0)
                    {
                        currentPage = 0;
                    }
                    else if (jumpToPageNum > numberofPages)
                    {
                        currentPage = numberofPages;
                    }
                    else
                    {
                        currentPage = newPageNum;
                    }

                    bindNewData();
                }
                else
                {
                    // A failed read leaves currentPage and the pending-edit flag unchanged and
                    // shows the message.
                    lblError.Text = errorMessage;
                }
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
            }
        }

        /// <summary>
        /// Expand-all becomes the grid's default expansion and is saved for later loads; the scroll
        /// position is kept across the rebind.
        /// </summary>
        protected void cbxExpandAll_CheckedChanged(object sender, EventArgs e)
        {
            ((TCPortalMas)this.Master).ResetSessionTimeout();
            RadGrid1.MasterTableView.HierarchyDefaultExpanded = (sender as RadCheckBox).Checked.HasValue && (sender as RadCheckBox).Checked.Value ? true : false;
            Session["ExpandAll"] = (sender as RadCheckBox).Checked.HasValue && (sender as RadCheckBox).Checked.Value;
            RadGrid1.ClientSettings.Scrolling.SaveScrollPosition = true;
            RadGrid1.Rebind();
            UpdatePanel2.Update();
        }

        /// <summary>
        /// Switching the order restarts at page 1, since the starting keys and the newest-page
        /// tests depend on the order. The choice is saved for later loads.
        /// </summary>
        protected void cbxRecentFirst_CheckedChanged(object sender, EventArgs e)
        {
            ((TCPortalMas)this.Master).ResetSessionTimeout();

            //for initial binding we want first page selected even if specified per item setting is any thing other than 1
            if (RadGrid1.CurrentPageIndex != 0)
            {
                RadGrid1.CurrentPageIndex = 0;
            }

            Session["MostRecentFirst"] = (sender as RadCheckBox).Checked.HasValue && (sender as RadCheckBox).Checked.Value;
            RadGrid1.ClientSettings.Scrolling.SaveScrollPosition = false;
            RadGrid1.Rebind();
            UpdatePanel2.Update();
        }

        private void deniedLinkPermissionRedirect()
        {
            deniedPermissionRedirect(Common.LinkPermissionDeniedMsg);
        }

        private void deniedModulePermissionRedirect()
        {
            deniedPermissionRedirect(string.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "Audit Log Viewer Module"));
        }

        /// <summary>
        /// The reason goes into the typ query value of the default page. Redirect with false plus
        /// CompleteRequest ends the request without a thread abort, so callers return right after
        /// calling this.
        /// </summary>
        private void deniedPermissionRedirect(string reason)
        {
            string redirectUrl = string.Format(CultureInfo.InvariantCulture, "Default.aspx?typ={0}&page=AuditLogViewer.aspx", reason);
            Response.Redirect(redirectUrl, false);
            Context.ApplicationInstance.CompleteRequest();
        }

        /// <summary>
        /// Replaces the grid's built-in pager with a MyPager control. Its status text comes from
        /// the report range, or is empty when the current page has no rows.
        /// </summary>
        protected void RadGrid1_ItemEvent(object sender, GridItemEventArgs e)
        {
            if (e.EventInfo is GridInitializePagerItem)
            {
                var pagerEventArgs = e.EventInfo as GridInitializePagerItem;
                //suppress the built-in pager
                e.Canceled = true;
                var item = e.Item as GridPagerItem;
                //add the custom pager to the pager container cell
                MyPager pager = new MyPager(pagerEventArgs.PagingManager, e.Item.OwnerTableView);
                pager.ID = "customAuditPager";
                item.PagerContentCell.Controls.Add(pager);
                pager.GridStatus = _ReportList == null || _ReportList.Count == 0 ? String.Empty : "Result range from " + _reportStartDate + " to " + _reportEndDate;
            }
        }
    }
}
