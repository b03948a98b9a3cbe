/*
 * Serves a WebForms page that lists protocol services with their all-points snapshot status and
 * lets a user schedule, start or cancel snapshots through the System Monitor (SME) service.
 * Page_Load first gates access, then checks that an SME service record exists. It then picks one
 * of four panels from the query string: sch for scheduling, man for manual generation, cancel for
 * cancellation, or the service list when none is present. The list panel binds a repeater to the
 * service table, and the public display helpers build each row's text and link markup. The button
 * handlers reread the SME address, send one synchronous request and return to the list on success,
 * or show the error panel on failure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;
using System.Web.UI.WebControls;
using System.Globalization;
using NortaZo.TC.ServiceClients;

namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// The mode is chosen from the query string on every request, so the service ID passed with
    /// sch, man or cancel is parsed again by the button handlers rather than kept in view state.
    /// </summary>
    public class AllPointReportConfig : PageBase
    {
        protected System.Web.UI.ScriptManagerProxy ScriptManagerProxy1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        /// <summary>
        /// Timer that displayStatusInfo enables while a snapshot is being created; the postbacks it
        /// raises reach the rebinding branch of Page_Load when the page has no query string, so the
        /// progress figures are re-read.
        /// </summary>
        protected System.Web.UI.Timer refreshTool;
        protected System.Web.UI.WebControls.Panel pError;
        protected System.Web.UI.WebControls.Label lErrorMsg;
        protected System.Web.UI.WebControls.Button bRefresh;
        protected System.Web.UI.WebControls.Panel pMain;
        protected System.Web.UI.WebControls.Repeater rServices;
        protected System.Web.UI.WebControls.Panel pSchedule;
        protected System.Web.UI.WebControls.RadioButton rbSchedMonthly;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.DropDownList ddlMonth;
        protected System.Web.UI.WebControls.RadioButton rbSchedWeekly;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.DropDownList ddlWeek;
        protected System.Web.UI.WebControls.RadioButton rbNoSched;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.DropDownList ddlHour;
        protected System.Web.UI.WebControls.DropDownList ddlMinute;
        protected System.Web.UI.WebControls.DropDownList ddlAMPM;
        protected System.Web.UI.WebControls.Button bScheduleSubmit;
        protected System.Web.UI.WebControls.Button bScheduleCancel;
        protected System.Web.UI.WebControls.Panel pCancel;
        protected System.Web.UI.WebControls.Button bCancelContinue;
        protected System.Web.UI.WebControls.Button bCancelCancel;
        protected System.Web.UI.WebControls.Panel pManual;
        protected System.Web.UI.WebControls.Button bManualContinue;
        protected System.Web.UI.WebControls.Button bManualCancel;

        /// <summary>
        /// Filled by GetPdsServiceList and used as the repeater source; a new table comes with each
        /// page instance, so rows never carry over between requests.
        /// </summary>
        System.Data.DataTable myTable = new System.Data.DataTable();
        /// <summary>
        /// Data access built from the dbServer and dbName app settings; used for SME and report
        /// data, while the inherited _dal answers the permission checks in Page_Load.
        /// </summary>
        private ITcData oGenDAL = new SqlServerData2005(System.Configuration.ConfigurationManager.AppSettings["dbServer"], System.Configuration.ConfigurationManager.AppSettings["dbName"]);
        /// <summary>
        /// Set by deniedPermissionRedirect. The redirect passes false and ends the request with
        /// CompleteRequest instead of aborting the thread, so the page's postback event handlers
        /// can still run afterwards; the three handlers that contact the System Monitor check this
        /// flag first.
        /// </summary>
        private bool permissionDenied;

        protected void Page_Load(object sender, EventArgs e)
        {
            // checkAnonymousMode is called first, and only then is the session checked for RefID;
            // with no RefID the user is treated as having no site access.
            if (!LoggedIn)
            {
                checkAnonymousMode();

                if (Session["RefID"] == null)
                {
                    deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                    return;
                }
            }

            // Without direct permission on the Tridium module, access falls back to the module
            // permissions of the group named Anonymous, and only when anonymous access is allowed;
            // a failed group lookup, a failed permission query or a missing permission each
            // redirect away.
            if (!_dal.hasModulePermissions(TCModules.Tridium, UserId))
            {
                if(!AllowAnonymousAccess)
                {
                    deniedModulePermissionRedirect();
                    return;
                }

                int groupID = -1;
                if(!_dal.GetGroupID("Anonymous", ref groupID))
                {
                    deniedModulePermissionRedirect();
                    return;
                }

                bool hasModulePermission = false;
                string reason = string.Empty;
                if(!_dal.DoesGroupHaveModulePermission(groupID, TCModules.Tridium, ref hasModulePermission, ref reason) ||
                    !hasModulePermission)
                {
                    deniedModulePermissionRedirect();
                    return;
                }
            }

            // Panels and dropdowns are set up only on the first request; on postbacks the controls
            // keep the state they were given here through view state.
            if (!Page.IsPostBack)
            {
                this.Title = "TotalControl Web Portal";

                try
                {
                    //See if we have an SME service connected to database
                    string ipAddress = null; int ipPort = 0; int servID = 0;

                    // Only the returned address is tested below; a null address is taken to mean
                    // no SME service is configured, whatever the port and ID hold.
                    oGenDAL.GetSmeServiceInfo(out ipAddress, out ipPort, out servID);

                    if (ipAddress == null)
                    {
                        //If no Service exists then there is no point in showing anything
                        lErrorMsg.Text = "You do not have a System Monitor. You cannot view reports without a System Monitor Service.";
                        // Unlike the database-error branch below, this branch also hides the
                        // refresh button.
                        bRefresh.Visible = false;
                        pError.Visible = true;
                        pCancel.Visible = false;
                        pSchedule.Visible = false;
                        pMain.Visible = false;
                        pManual.Visible = false;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    ////Show error message
                    lErrorMsg.Text = "There was an error communicating to Database.";
                    // Any exception from the SME lookup lands here, and the page shows only the
                    // error panel.
                    pError.Visible = true;
                    pCancel.Visible = false;
                    pSchedule.Visible = false;
                    pMain.Visible = false;
                    pManual.Visible = false;
                    return;
                }

                //If we have Schedule variable then we want to set up for schedulling
                if (Request.QueryString["sch"] != null)
                {
                    // The query keys are tested in the order sch, man, cancel, so a query string
                    // holding several of them takes the first match; the key's value is not read
                    // until a button handler parses it.
                    pMain.Visible = false;
                    pManual.Visible = false;
                    pCancel.Visible = false;
                    pSchedule.Visible = true;
                    //Fill in the Minutes
                    for (int i = 0; i < 60; i++)
                    {
                        // Minute text is padded to two digits while the value stays unpadded, e.g.
                        // i = 5 gives text "05" and value "5", which the submit handler parses
                        // back to 5.
                        if (i < 10)
                        {
                            ddlMinute.Items.Add(new ListItem("0" + i.ToString(), i.ToString()));
                        }
                        else
                        {
                            ddlMinute.Items.Add(new ListItem(i.ToString(), i.ToString()));
                        }
                    }
                    // Preselects "00", which bScheduleSubmit_Click reads as minute 0.
                    ddlMinute.SelectedIndex = 0;

                    //Fill in the Days of month
                    for (int i = 1; i <= 31; i++)
                    {
                        ddlMonth.Items.Add(new ListItem(i.ToString(), i.ToString()));
                    }
                    // Day 1 is preselected; the values 1 to 31 go unchanged into the monthly
                    // schedule built in bScheduleSubmit_Click.
                    ddlMonth.SelectedIndex = 0;
                }
                else if (Request.QueryString["man"] != null)
                {
                    //This is for manual generation of the report
                    pMain.Visible = false;
                    // bManualContinue_Click reads the man value as the service to generate a
                    // report for.
                    pManual.Visible = true;
                    pCancel.Visible = false;
                    pSchedule.Visible = false;
                }
                else if (Request.QueryString["cancel"] != null)
                {
                    pMain.Visible = false;
                    pManual.Visible = false;
                    // bCancelContinue_Click reads the cancel value as the service whose snapshot
                    // is cancelled.
                    pCancel.Visible = true;
                    pSchedule.Visible = false;
                }
                else
                {
                    //print status information and add links
                    pMain.Visible = true;
                    // Plain list view, reached when none of the three query keys is present.
                    pManual.Visible = false;
                    pCancel.Visible = false;
                    pSchedule.Visible = false;

                    //bind repeater to datatable
                    this.oGenDAL.GetPdsServiceList(myTable);

                    // DataBind runs the repeater's row templates now, against the rows just loaded
                    // into myTable.
                    rServices.DataSource = myTable;
                    rServices.DataBind();
                }
            }
            else
            {
                // On postbacks only the plain list view, with no query string at all, reloads and
                // rebinds the service table; this is the path the refresh timer's postbacks take,
                // keeping status and progress current.
                if (Request.QueryString.Count == 0)
                {
                    //bind repeater to datatable
                    this.oGenDAL.GetPdsServiceList(myTable);

                    rServices.DataSource = myTable;
                    rServices.DataBind();
                }
            }
        }

        /// <summary>
        /// Returns a sentence describing the stored all-points schedule for the given service type;
        /// the runtime type of the schedule object picks the wording, and any other subclass gets
        /// the fallback text.
        /// </summary>
        public string displayScheduleInfo(int iServType)
        {
            TORDAVEXReportSchedule oSchedule = this.oGenDAL.getAllPointsReportSchedule(iServType);

            if (oSchedule == null)
            {
                return "No Schedule Set";
            }
            else if (oSchedule is TORDAVEXReportWeeklySchedule)
            {
                // Hour is shown as stored, in 24-hour form without padding, and the minute is
                // padded, e.g. Monday, Hour 14, Minute 5 gives "Snapshot will be taken every
                // Monday at 14:05".
                return "Snapshot will be taken every " + ((TORDAVEXReportWeeklySchedule)oSchedule).DayOfWeek.ToString() + " at " + oSchedule.Hour.ToString() + ":" + oSchedule.Minute.ToString("00");
            }
            else if (oSchedule is TORDAVEXReportMonthlySchedule)
            {
                string sMonth = "Snapshot will be taken on the " + ((TORDAVEXReportMonthlySchedule)oSchedule).DayOfMonth.ToString();
                int iDay = ((TORDAVEXReportMonthlySchedule)oSchedule).DayOfMonth;
                // Ordinal suffix: 1, 21 and 31 take st; 2 and 22 take nd; 3 and 23 take rd; every
                // other day, including 11, 12 and 13, takes th, e.g. 22 gives "22nd" and 12 gives
                // "12th".
                if ( (iDay == 1) || (iDay == 21) || (iDay == 31) )
                {
                    sMonth = sMonth + "st ";
                }
                else if ( (iDay == 2) || (iDay == 22) )
                {
                    sMonth = sMonth + "nd ";
                }
                else if ((iDay == 3) || (iDay == 23))
                {
                    sMonth = sMonth + "rd ";
                }
                else
                {
                    sMonth = sMonth + "th ";
                }

                // Hour and minute are formatted as in the weekly case, e.g. Hour 9, Minute 30 ends
                // the text with "at 9:30".
                return sMonth = sMonth + " of every month at " + oSchedule.Hour.ToString() + ":" + oSchedule.Minute.ToString("00");
            }
            return "Schedule Encountered a problem.";
        }

        /// <summary>
        /// Bacnet and KMD get their own labels, and every other value, including numbers outside
        /// the enum, gets the universal label.
        /// </summary>
        public static string serviceType(int iServType)
        {
            switch (iServType)
            {
                case (int)TORDAVEXProtocolType.Bacnet:
                    return "BACnet Protocol Service";

                case (int)TORDAVEXProtocolType.KMD:
                    return "KMD Protocol Service";

                default:
                    return "Universal Protocol service";
            }
        }

        /// <summary>
        /// Builds the HTML status block for one service from its report state: a message, the
        /// snapshot time and either the report links or a cancel link. While a snapshot is being
        /// created, iStatus is inserted as the percentage, e.g. "40" gives "Snapshot In Progress
        /// 40% Complete". A state the switch does not match returns null.
        /// </summary>
        public string displayStatusInfo(int ServiceID, AllPointReportState oState, string sError, string iStatus, string sDateTime)
        {
            string s = null;

            //Turn the DateTime format into our browser's language
            try
            {
                // Rewrites the stored date text with the browser culture's short date pattern plus
                // the long time; if the text cannot be parsed, the empty catch leaves it exactly
                // as it came in.
                DateTime dt = Convert.ToDateTime(sDateTime);
                sDateTime = dt.ToString(Common.GetBrowserCulture(Request).DateTimeFormat.ShortDatePattern) + " " + dt.ToLongTimeString();
            }
            catch
            { }

            //Attach relevent links to page
            TORDAVEXProtocolType ProtocolType = GetServiceProtcolType(ServiceID);
            string sButton = GetButtonText(ServiceID, ProtocolType);

            switch (oState)
            {
                ////Possible Current States
                case AllPointReportState.Nonexistant:
                    s = "There is no snapshot available. Please schedule or generate one.";
                    break;
                // None, Ready and Error render the same markup: the error text, the snapshot time
                // and the report buttons.
                case AllPointReportState.None:  // Error State
                    s = sError + "<br><i>Snapshot taken at: " + sDateTime.ToString() + "</i><br><br>" + sButton;
                    break;
                case AllPointReportState.Creating:
                    // Turning the timer on here makes the page post back by itself while the
                    // snapshot runs; the cancel link reopens this page in cancel mode for the same
                    // service ID.
                    refreshTool.Enabled = true;
                    s = "Snapshot In Progress " + iStatus + "% Complete<br><br>" + "<a href='AllPointReportConfig.aspx?cancel=" + ServiceID.ToString() + "'><img src='Images/WebGraphics/rpt_cancel.jpg' border='0' /></a>";
                    break;
                case AllPointReportState.Ready:
                    s = sError + "<br><i>Snapshot taken at: " + sDateTime.ToString() + "</i><br><br>" + sButton;
                    break;
                case AllPointReportState.Created:
                    // Created ignores sError and shows a fixed completion message before the time
                    // and buttons.
                    s = "This report is complete.<br><i>Snapshot taken at: " + sDateTime.ToString() + "</i><br><br>" + sButton;
                    break;
                case AllPointReportState.Error:
                    s = sError + "<br><i>Snapshot taken at: " + sDateTime.ToString() + "</i><br><br>" + sButton;
                    break;
            }

            return s;
        }

        /// <summary>
        /// Returns a fixed HTML table of report links, each carrying the service ID in its query
        /// string: four links for Bacnet, three for KMD, and an empty string for any other type.
        /// </summary>
        private static string GetButtonText(int ServiceID, TORDAVEXProtocolType ProtocolType)
        {
            string buttons = "";
            switch (ProtocolType)
            {
                case TORDAVEXProtocolType.Bacnet:
                    buttons = "<table cellpadding='3' cellspacing='0' width='325'>"+
                                "<tr>"+
                                    "<td width='100'>"+
                                        "<a href='RptAllPoint.aspx?serviceID=" + ServiceID.ToString() +"'>"+
                                            "<img src='Images/WebGraphics/rpt_allptreport.jpg' border='0' />"+
                                        "</a>"+
                                    "</td>"+
                                    "<td width='100'>"+
                                        "<a href='RptOverride.aspx?serviceID=" + ServiceID.ToString() +"'>"+
                                            "<img src='Images/WebGraphics/rpt_overriderpt.jpg' border='0' />"+
                                        "</a>"+
                                    "</td>"+
                                    "<td width='100'>"+
                                        "<a href='RptOutOfService.aspx?serviceID=" + ServiceID.ToString() +"'>"+
                                            "<img src='Images/WebGraphics/rpt_oosrpt.jpg' border='0' />"+
                                        "</a>"+
                                    "</td>"+
                                "</tr>"+
                                "<tr>"+
                                    "<td width='100'>"+
                                        "<a href='RptRuntime.aspx?serviceID=" + ServiceID.ToString() +"'>"+
                                            "<img src='Images/WebGraphics/rpt_runtimerpt.jpg' border='0' />"+
                                        "</a>" +
                                    "</td>"+
                                    "<td width='100'>"+
                                    "</td>"+
                                    "<td width='100'>"+
                                    "</td>"+
                                "</tr>"+
                              "</table>";
                    break;

                case TORDAVEXProtocolType.KMD:
                    buttons = "<table cellpadding='3' cellspacing='0' width='325'>"+
                                "<tr>"+
                                    "<td width='100'>"+
                                        "<a href='rptKmdAllPoint.aspx?serviceID=" + ServiceID.ToString() +"'>"+
                                            "<img src='Images/WebGraphics/rpt_allptreport.jpg' border='0' />"+
                                        "</a>"+
                                    "</td>"+
                                    "<td width='100'>"+
                                        "<a href='rptKmdDecom.aspx?serviceID=" + ServiceID.ToString() + "'>" +
                                            "<img src='Images/WebGraphics/rpt_decom.jpg' border='0' />" +
                                        "</a>" +
                                    "</td>"+
                                    "<td width='100'>"+
                                        "<a href='rptKmdManual.aspx?serviceID=" + ServiceID.ToString() + "'>" +
                                            "<img src='Images/WebGraphics/rpt_manual.jpg' border='0' />" +
                                        "</a>" +
                                    "</td>"+
                                "</tr>"+
                                "<tr>"+
                                "</tr>"+
                              "</table>";  
                    break;
                default:
                    break;
            }

            return buttons;
        }

        /// <summary>
        /// Starts from ushort.MaxValue cast to the enum and returns it unchanged when the database
        /// read throws, so callers never see the exception.
        /// </summary>
        private TORDAVEXProtocolType GetServiceProtcolType(int ServiceID)
        {
            TORDAVEXProtocolType prot = (TORDAVEXProtocolType)ushort.MaxValue;

            try
            {
                prot = oGenDAL.ReadServiceProtocolType(ServiceID);
            }
            catch (Exception sqlex)
            {
            }

            return prot;
        }

        /// <summary>
        /// Asks the System Monitor to cancel the running snapshot for the service ID in the cancel
        /// query value. Success returns to the list. An error response or any exception, including
        /// a missing or non-numeric cancel value, shows the error panel. Any other response type
        /// leaves the page as it is.
        /// </summary>
        protected void bCancelContinue_Click(object sender, EventArgs e)
        {
            if (permissionDenied)
                return;
            try
            {
                //Retrieve SME configuration data
                string ipAddress = null; int ipPort = 0; int servID = 0;

                // The SME address, port and service ID are reread from the database on each click
                // rather than carried over from Page_Load.
                oGenDAL.GetSmeServiceInfo(out ipAddress, out ipPort, out servID);

                // The logged-in user's name is passed to the client along with the SME service ID
                // and address.
                SynchronousServiceClient client = new SynchronousServiceClient(servID, ipAddress, ipPort, UserName);

                //Cancel a report
                TORDAVEXRequestCancelAllPointsReport oReportCancellation = new TORDAVEXRequestCancelAllPointsReport(servID, Convert.ToInt32(Request.QueryString["cancel"].ToString()));
                Response oResponse = client.ExecuteSynchronousRequest(oReportCancellation, 60000);
                bool bGo = false;
                // bGo becomes true only on a success response; an error response shows the error
                // panel instead, and any other response type does neither.
                if(oResponse is TORDAVEXResponseSuccess)
                {
                    bGo=true;
                }
                else if(oResponse is TORDAVEXErrorResponse)
                {
                    ////Show error message
                    lErrorMsg.Text = "There was an error communicating to the System Monitor";
                    pError.Visible = true;
                    pCancel.Visible = false;
                    pSchedule.Visible = false;
                    pMain.Visible = false;
                    pManual.Visible = false;
                }

                // The redirect uses false so the thread is not aborted, and CompleteRequest then
                // skips the remaining pipeline events for this request.
                if (bGo)
                {
                    //Takes us back to config page
                    Response.Redirect("AllPointReportConfig.aspx", false);
                    Context.ApplicationInstance.CompleteRequest();
                }
            }
            catch(Exception ex)
            {
                ////Show error message
                lErrorMsg.Text = "There was an error communicating to the System Monitor";
                pError.Visible = true;
                pCancel.Visible = false;
                pSchedule.Visible = false;
                pMain.Visible = false;
                pManual.Visible = false;
            }
        }

        /// <summary>
        /// Returns to the list view by reloading the page with no query string, without contacting
        /// the System Monitor.
        /// </summary>
        protected void bCancelCancel_Click(object sender, EventArgs e)
        {
            //Takes us back to config page
            Response.Redirect("AllPointReportConfig.aspx", false);
            Context.ApplicationInstance.CompleteRequest();
        }

        /// <summary>
        /// Same flow as bCancelContinue_Click, but sends a request to generate a report for the
        /// service ID in the man query value; a missing or non-numeric value ends in the catch and
        /// the error panel.
        /// </summary>
        protected void bManualContinue_Click(object sender, EventArgs e)
        {
            if (permissionDenied)
                return;
            try
            {
                //Retrieve SME configuration data
                string ipAddress = null; int ipPort = 0; int servID = 0;

                oGenDAL.GetSmeServiceInfo(out ipAddress, out ipPort, out servID);

                SynchronousServiceClient client = new SynchronousServiceClient(servID, ipAddress, ipPort, UserName);

                //Request a report
                TORDAVEXRequestAllPointsReport oReportRequest = new TORDAVEXRequestAllPointsReport(servID, Convert.ToInt32(Request.QueryString["man"].ToString()));
                Response oResponse = client.ExecuteSynchronousRequest(oReportRequest, 60000);
                bool bGo = false;
                if (oResponse is TORDAVEXResponseSuccess)
                {
                    bGo = true;
                }
                else if (oResponse is TORDAVEXErrorResponse)
                {
                    ////Show error message
                    lErrorMsg.Text = "There was an error communicating to the System Monitor";
                    pError.Visible = true;
                    pCancel.Visible = false;
                    pSchedule.Visible = false;
                    pMain.Visible = false;
                    pManual.Visible = false;
                }

                if (bGo)
                {
                    //Takes us back to config page
                    Response.Redirect("AllPointReportConfig.aspx", false);
                    Context.ApplicationInstance.CompleteRequest();
                }
            }
            catch (Exception ex)
            {
                ////Show error message
                lErrorMsg.Text = "There was an error communicating to the System Monitor";
                pError.Visible = true;
                pCancel.Visible = false;
                pSchedule.Visible = false;
                pMain.Visible = false;
                pManual.Visible = false;
            }
        }

        /// <summary>
        /// Returns to the list view without requesting a report.
        /// </summary>
        protected void bManualCancel_Click(object sender, EventArgs e)
        {
            //Takes us back to config page
            Response.Redirect("AllPointReportConfig.aspx", false);
            Context.ApplicationInstance.CompleteRequest();
        }

        /// <summary>
        /// With No Schedule checked, sends a clear-schedule request; otherwise builds a weekly or
        /// monthly schedule from the dropdowns and sends that. Either way the service ID comes from
        /// the sch query value, and the response is handled as in the other handlers: success
        /// redirects, an error response or exception shows the error panel.
        /// </summary>
        protected void bScheduleSubmit_Click(object sender, EventArgs e)
        {
            if (permissionDenied)
                return;
            try
            {
                if (rbNoSched.Checked)
                {
                    //Retrieve SME configuration data for Schedule Control
                    string ipAddress = null; int ipPort = 0; int servID = 0;

                    oGenDAL.GetSmeServiceInfo(out ipAddress, out ipPort, out servID);

                    SynchronousServiceClient client = new SynchronousServiceClient(servID, ipAddress, ipPort, UserName);

                    //Clear the report schedule
                    TORDAVEXRequestClearReportSchedule oReportCancellation = new TORDAVEXRequestClearReportSchedule(servID, Convert.ToInt32(Request.QueryString["sch"].ToString()));
                    Response oResponse = client.ExecuteSynchronousRequest(oReportCancellation, 60000);
                    bool bGo = false;

                    if (oResponse is TORDAVEXResponseSuccess)
                    {
                        bGo = true;
                    }
                    else if (oResponse is TORDAVEXErrorResponse)
                    {
                        ////Show error message
                        lErrorMsg.Text = "There was an error communicating to the System Monitor";
                        pError.Visible = true;
                        pCancel.Visible = false;
                        pSchedule.Visible = false;
                        pMain.Visible = false;
                        pManual.Visible = false;
                    }

                    if (bGo)
                    {
                        //Takes us back to config page
                        Response.Redirect("AllPointReportConfig.aspx", false);
                        Context.ApplicationInstance.CompleteRequest();
                    }
                }
                else
                {
                    //Set up schedule to use
                    TORDAVEXReportSchedule oSched;

                    //Retrieve SME configuration data for Schedule Control
                    string ipAddress = null; int ipPort = 0; int servID = 0;

                    //Create hour
                    int iMin = Convert.ToInt32(ddlMinute.SelectedValue);
                    int iHour;

                    if (ddlAMPM.SelectedValue == "PM")
                    {
                        iHour = Convert.ToInt32(ddlHour.SelectedValue) % 12 + 12;
                    }
                    else
                    {
                        iHour = Convert.ToInt32(ddlHour.SelectedValue) % 12;
                    }

                    // Monthly is used only when its radio button is checked; otherwise, including
                    // when neither weekly nor monthly is checked, a weekly schedule is built, with
                    // the ddlWeek value cast to DayOfWeek, where 0 is Sunday and 6 is Saturday.
                    if (rbSchedMonthly.Checked)
                    {
                        //Create monthly schedule
                        oSched = new TORDAVEXReportMonthlySchedule(Convert.ToInt32(Request.QueryString["sch"].ToString()), iHour, iMin, Convert.ToInt32(ddlMonth.SelectedValue));
                    }
                    else
                    {
                        //Create weekly Schedule
                        oSched = new TORDAVEXReportWeeklySchedule(Convert.ToInt32(Request.QueryString["sch"].ToString()), iHour, iMin, (DayOfWeek)Convert.ToInt32(ddlWeek.SelectedValue));
                    }

                    // The SME lookup happens after the schedule object is built, so a failure
                    // parsing the dropdowns or the sch value reaches the catch before any database
                    // call.
                    oGenDAL.GetSmeServiceInfo(out ipAddress, out ipPort, out servID);

                    SynchronousServiceClient client = new SynchronousServiceClient(servID, ipAddress, ipPort, UserName);

                    //Send the report schedule
                    TORDAVEXRequestReportSchedule oReportSchedule = new TORDAVEXRequestReportSchedule(servID, oSched);
                    Response oResponse = client.ExecuteSynchronousRequest(oReportSchedule, 60000);
                    bool bGo = false;

                    // Same outcome handling as the clear-schedule branch: only a success response
                    // leads to the redirect.
                    if (oResponse is TORDAVEXResponseSuccess)
                    {
                        bGo = true;
                    }
                    else if (oResponse is TORDAVEXErrorResponse)
                    {
                        ////Show error message
                        lErrorMsg.Text = "There was an error communicating to the System Monitor";
                        pError.Visible = true;
                        pCancel.Visible = false;
                        pSchedule.Visible = false;
                        pMain.Visible = false;
                        pManual.Visible = false;
                    }

                    if (bGo)
                    {
                        //Takes us back to config page
                        Response.Redirect("AllPointReportConfig.aspx", false);
                        Context.ApplicationInstance.CompleteRequest();
                    }
                }
            }
            catch (Exception ex)
            {
                ////Show error message
                lErrorMsg.Text = "There was an error communicating to the System Monitor";
                pError.Visible = true;
                pCancel.Visible = false;
                pSchedule.Visible = false;
                pMain.Visible = false;
                pManual.Visible = false;
            }
        }

        /// <summary>
        /// Leaves the schedule unchanged and returns to the list view.
        /// </summary>
        protected void bScheduleCancel_Click(object sender, EventArgs e)
        {
            //Takes us back to config page
            Response.Redirect("AllPointReportConfig.aspx", false);
            Context.ApplicationInstance.CompleteRequest();
        }

        /// <summary>
        /// Enables dropdowns according to the checked radio button, testing weekly first, then
        /// monthly, else none. Weekly uses ddlWeek and monthly uses ddlMonth, both alongside hour,
        /// minute and AM/PM; with neither checked, all five dropdowns are disabled.
        /// </summary>
        protected void rbSchedWeekly_CheckedChanged(object sender, EventArgs e)
        {
            if (rbSchedWeekly.Checked)
            {
                //Weekly Schedule, change controls
                ddlWeek.Enabled = true;
                ddlMonth.Enabled = false;
                ddlHour.Enabled = true;
                ddlMinute.Enabled = true;
                ddlAMPM.Enabled = true;
            }
            else if (rbSchedMonthly.Checked)
            {
                //Monthly Schedule, Change controls
                ddlWeek.Enabled = false;
                ddlMonth.Enabled = true;
                ddlHour.Enabled = true;
                ddlMinute.Enabled = true;
                ddlAMPM.Enabled = true;
            }
            else
            {
                //No Schedule, kill controls
                ddlWeek.Enabled = false;
                ddlMonth.Enabled = false;
                ddlHour.Enabled = false;
                ddlMinute.Enabled = false;
                ddlAMPM.Enabled = false;
            }

        }

        /// <summary>
        /// Reloads the page with no query string, which shows the list view and reruns the SME
        /// check.
        /// </summary>
        protected void bRefresh_Click(object sender, EventArgs e)
        {
            Response.Redirect("AllPointReportConfig.aspx", false);
            Context.ApplicationInstance.CompleteRequest();
        }

        protected void rServices_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
        }

        /// <summary>
        /// Fills this module's name into the shared module-denied message format.
        /// </summary>
        private void deniedModulePermissionRedirect()
        {
            deniedPermissionRedirect(string.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "All Point Report Module"));
        }

        /// <summary>
        /// Marks the page as denied, then sends the user to Default.aspx with the reason in typ and
        /// this page's name in page, so it can return here.
        /// </summary>
        private void deniedPermissionRedirect(string reason)
        {
            permissionDenied = true;
            string url = string.Format(CultureInfo.InvariantCulture, "Default.aspx?typ={0}&page=AllPointReportConfig.aspx", reason);
            Response.Redirect(url, false);
            Context.ApplicationInstance.CompleteRequest();
        }
    }
}
