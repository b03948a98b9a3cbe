/*
 * Sets up the portal master page on each first (non-postback) load. It stores renderer,
 * help-button and status-icon preferences from the database in session, then takes either a kiosk
 * path or a regular path. Each path fills the header, footer, login label and navigation menu, and
 * writes a client-side timedRedirect timer script into the body's onLoad attribute. That timer
 * rotates kiosk pages, returns anonymous visitors to their home page, or sends logged-on users to
 * Logout.aspx after the session length plus five seconds. License and site details come from
 * synchronous requests to a monitoring service whose address is read from the database. The
 * database accessor, site name and customer site name are static, so once filled they are shared
 * by every request in the application domain.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using NortaZo.TC.Globals;
using NortaZo.TC.ServiceClients;
using NortaZo.TC.DAL;
using System.Drawing;
using ComponentArt.Web.UI;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using System.IO;


namespace NortaZo.TC.WebPortal
{
    public partial class TCPortalMas : System.Web.UI.MasterPage
    {
        // FIELDS ///////////////////////////////////////////////////////////////////////////////////
        private static String m_CustomerSiteName = String.Empty;
        /// <summary>
        /// Defaults to true. When false, the regular path adds no logout timer for sites that
        /// require login, and ResetSessionTimeout raises the session to the maximum length instead
        /// of scheduling a redirect.
        /// </summary>
        private bool _allowTimeout = true;
        private const int MILLISECONDS_PER_SECOND = 1000;
        /// <summary>
        /// 525600 minutes is 365 × 24 × 60, one year. ResetSessionTimeout uses it as the session
        /// length when timeouts are turned off on anonymous-access sites.
        /// </summary>
        public const int MAX_SESSION_TIMEOUT_IN_MINUTES = 525600;
        public const int DEFAULT_SESSION_TIMEOUT_IN_MINUTES = 20;
        /// <summary>
        /// Used when the session has no KioskPageTimeout. That session value is in seconds, so a
        /// stored 45 becomes 45000 milliseconds in the timer script.
        /// </summary>
        private const int DEFAULT_KIOSK_PAGE_TIMEOUT_IN_MILLISECONDS = 30000;
        private const string SHOW_HELP_MENU_BUTTON = "ShowHelpMenuButton";

        // PROPERTIES ////////////////////////////////////////////////////////////
        private static ITcData Dal
        {
            // Builds the SQL Server accessor lazily from the dbServer and dbName app settings on
            // first use. The field is static, so every user and request shares the same instance
            // afterwards.
            get
            {
                if (m_Dal == null)
                {
                    m_Dal = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"],
                                                  ConfigurationManager.AppSettings["dbName"]);
                }

                return m_Dal;
            }
        }
        private static ITcData m_Dal;

        private static String SiteName
        {
            // Only a null field triggers the database read, so a successful result is cached for
            // the life of the application domain and a null result is read again on the next
            // access.
            get
            {
                if (null == m_SiteName)
                {
                    m_SiteName = Dal.getSiteName();
                }

                return m_SiteName;
            }
        }
        private static String m_SiteName;

        protected int UserId
        {
            // An absent RefID reads as -1, the same value handleAnonymousModePageLoad stores for
            // anonymous visitors. The getter casts directly, so the session entry must hold a
            // boxed int.
            get
            {
                // Anonymous user is -1 
                if (null == Session["RefID"]) 
                {
                    return -1;
                }
                else
                {
                    return (int)(Session["RefID"]);
                }
            }
            set
            {
                Session["RefID"] = value;
            }
        }

        protected bool AllowAnonymousAccess
        {
            get
            {
               return PageBase.GetAnonymousAccess(Dal, Session);
            }
        }

        protected int InactivityTimeoutInMinutes
        {
            get
            {
                return PageBase.GetInactivityTimeoutInMinutes(Dal, Session);
            }
        }

        protected bool KioskMode
        {
            get
            {
                // Kiosk mode means PageBase resolves a kiosk id other than -1 for this request and
                // session.
                return (PageBase.GetKioskId(Dal, Request, Session) != -1);
            }
        }

	    public String UserName
        {
            get
            {
                return PageBase.GetUserName(Session);
            }
        }

        /// <summary>
        /// The rendering method used by TotalControlWeb for chartsand One-Line graphics
        /// </summary>
        protected bool RenderWithHtml5
        {
            // An absent session entry counts as true, so HTML5 is the default until Page_Load
            // stores an explicit decision.
            get
            {
                return  (null == Page.Session["UseHtml5"] || (bool)Page.Session["UseHtml5"]);
            }
            set
            {
                Page.Session["UseHtml5"] = value;
            }
        }

        /// <summary>
        /// Property whether or not the user is allowed to select the rendering method used by TotalControlWeb for charts and OneLines
        /// </summary>
        protected bool UserMayOverrideRenderer
        {
            get
            {
                return (null == Page.Session["UserMayOverrideRenderer"] || (bool)Page.Session["UserMayOverrideRenderer"]);
            }
            set
            {
                Page.Session["UserMayOverrideRenderer"] = value;
            }
        }

        /// <summary>
        /// The rendering method used by TotalControlWeb for Status Color icons
        /// </summary>
        protected bool ShowMinimalStatusIcons
        {
            get
            {
                // An absent entry reads as true, but Page_Load always writes an explicit value on
                // a first load, and that value defaults to false.
                return (null == Page.Session["UseMinimalStatusIcon"] || (bool)Page.Session["UseMinimalStatusIcon"]);
            }
            set
            {
                Page.Session["UseMinimalStatusIcon"] = value;
            }
        }

        /// <summary>
        /// Whether to show or hide the help button on the top menu
        /// </summary>
        protected bool ShowHelpMenuButton
        {
            get
            {
                return (null == Page.Session[SHOW_HELP_MENU_BUTTON] || (bool)Page.Session[SHOW_HELP_MENU_BUTTON]);
            }
            set
            {
                Page.Session[SHOW_HELP_MENU_BUTTON] = value;
            }
        }

        public string CustomerSiteName
        {
            // The static cache is filled from a site-info request to the monitoring service with a
            // 10000 timeout. A non-empty service site name is used as is, and an empty one falls
            // back to the database site name. Any other response or an exception leaves the cache
            // empty, so the next read tries again. displayHeader also overwrites this cache on
            // each successful site-info call.
            get
            {
                if (m_CustomerSiteName.Length == 0)
                {
                    // Get the customer site name for the header area.
                    string serviceAddress;
                    int servicePort;
                    int serviceId;
                    Dal.GetSmeServiceInfo(out serviceAddress, out servicePort, out serviceId);

                    SynchronousServiceClient serviceClient = new SynchronousServiceClient(serviceId, serviceAddress, servicePort, UserName);
                    NortaZo.TC.Globals.TORDAVEXRequestSiteInfo request = new NortaZo.TC.Globals.TORDAVEXRequestSiteInfo(serviceId);
                    try
                    {
                        NortaZo.TC.Globals.Response response = serviceClient.ExecuteSynchronousRequest(request, 10000);
                        // Only a site-info response fills the cache; error responses leave it
                        // empty.
                        if (response is NortaZo.TC.Globals.TORDAVEXSiteInfoResponse)
                        {
                            NortaZo.TC.Globals.TORDAVEXSiteInfoResponse siteInfo = (NortaZo.TC.Globals.TORDAVEXSiteInfoResponse)response;

                            if (!string.IsNullOrEmpty(siteInfo.SiteName))
                            {
                                m_CustomerSiteName = siteInfo.SiteName;
                            }
                            else
                            {
                                m_CustomerSiteName = Dal.getSiteName();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Suppress the error.  There is no need to display something to the user in this case.
                    }
                }

                return m_CustomerSiteName;
            }
        }

        public Label LoginStatusLabel
        {
            get { return lLogInStatus; }
        } 

        public bool AllowTimeout
        {
            get
            {
                return _allowTimeout;
            }
            set
            {
                _allowTimeout = value;
            }
        }

        // METHODS //////////////////////////////////////////////////////////////////
        public bool CheckLicense(out string errorMessage)
        {
            // Passes the inactivity timeout from PageBase, whereas the other callers of the
            // private overload pass Session.Timeout.
            return this.checkLicense(this.InactivityTimeoutInMinutes, out errorMessage);
        }

        /// <summary>
        /// Installs a client timer matching the server session and renews the license lease. With
        /// anonymous access on and timeouts allowed, it checks the license for the inactivity
        /// timeout, sets Session.Timeout to that value and schedules a redirect; with timeouts off
        /// it only raises Session.Timeout to the maximum. With anonymous access off, it checks the
        /// license against the current Session.Timeout and schedules a redirect to Logout.aspx. Any
        /// exception is swallowed, leaving the page without a timer.
        /// </summary>
        public void ResetSessionTimeout()
        {
            try
            {
                if (AllowAnonymousAccess)
                {
                    if (AllowTimeout)
                    {
                        // Check to see that a valid TotalControl license is present.
                        string errorMessage = String.Empty;
                        if (!this.CheckLicense(out errorMessage))
                        {
                            // A valid TotalControl license is not present
                            Response.Redirect(this.body.ResolveUrl("~/Default.aspx") + "?typ=" + errorMessage, false);
                            // Redirect is called with endResponse false, so this return is what
                            // stops the rest of the method; the page itself still finishes
                            // processing.
                            return;
                        }

                        String source = this.body.ResolveUrl("~/default.aspx");

                        // Homepage is the first requested Uri, stored there by Page_Load, so when
                        // present the target becomes its full absolute URL.
                        if (Session["Homepage"] != null)
                            source = Session["Homepage"].ToString();

                        // send them to default.aspx for anonymous
                        // Build Javascript to reset the session timer.
                        int jsRedirTime = ((this.InactivityTimeoutInMinutes * 60) * MILLISECONDS_PER_SECOND) + 5000; // We set the clock for 5 seconds after the logout deadline so the logout triggers first if we're at the end.
                        // The delay is minutes × 60 × 1000 plus 5000. An inactivity timeout of 20
                        // gives 1,205,000 ms, so the client fires five seconds after the server
                        // session would expire.
                        String checkSessionScript = String.Empty;
                        if (UserName != "Anonymous")
                        {
                            /// NOTE: Logout now passes required page to default.aspx as parameter
                            Uri uri = new Uri(source);
                            String requiredPage = uri.Segments[uri.Segments.Length - 1] + (String.IsNullOrEmpty(uri.Query) ? String.Empty : uri.Query);
                            checkSessionScript = "window.setTimeout(timedRedirect.bind(null, " + jsRedirTime + ", '" + HttpUtility.JavaScriptStringEncode(this.body.ResolveUrl("~/Logout.aspx") + "?logout=" + UserName + "|" + requiredPage) + "', false), " + jsRedirTime + " );";
                        }
                        else // For anonymous logouts we don't need to go through Logout.aspx since nobody has to be logged out explicitly.
                        {
                            // Anonymous visitors are sent straight back to the home page URL. The
                            // URL is JavaScript-string encoded because it sits inside single
                            // quotes in the script.
                            checkSessionScript = "window.setTimeout(timedRedirect.bind(null, " + jsRedirTime + ", '" + HttpUtility.JavaScriptStringEncode(source) + "', false), " + jsRedirTime + " );";
                        }

                        this.addOnLoadValue(checkSessionScript);
                        // Sets the server session length to the same minutes used for the client
                        // delay, so both expire together apart from the five-second margin.
                        Session.Timeout = this.InactivityTimeoutInMinutes;
                    }
                    else
                    {
                        Session.Timeout = MAX_SESSION_TIMEOUT_IN_MINUTES;
                    }
                }
                else
                {
                    // Check to see that a valid TotalControl license is present.
                    string errorMessage = String.Empty;
                    // The license lease requested here uses the current session length rather than
                    // the inactivity setting.
                    if (!this.checkLicense(this.Session.Timeout, out errorMessage))
                    {
                        // A valid TotalControl license is not present
                        Response.Redirect(this.body.ResolveUrl("~/Default.aspx") + "?typ=" + errorMessage, false);
                        return;
                    }

                    // login required no matter where they go.
                    int jsRedirTime = (Session.Timeout * 60 * MILLISECONDS_PER_SECOND) + 5000; // We wait 5 seconds longer for the logout to make sure we've actually timed out.
                    // The same five-seconds-late timer, but it always targets Logout.aspx with the
                    // user name in typ.
                    string checkSessionScript = "window.setTimeout(timedRedirect.bind(null, " + jsRedirTime + ", '" + HttpUtility.JavaScriptStringEncode(this.body.ResolveUrl("~/Logout.aspx") + "?typ=" + UserName) + "', false), " + jsRedirTime + ")";
                    this.addOnLoadValue(checkSessionScript);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the monitoring service's id, address and port from the database and builds a
        /// client for the given user. Any exception from the lookup or the constructor becomes a
        /// false result carrying the exception text, and the client is then null.
        /// </summary>
        public static bool GetSystemMonitorServiceClient(string userName, out SynchronousServiceClient serviceClient, out string errorMessage)
        {
            try
            {
                string serviceAddress = null;
                int servicePort = 0;
                int serviceID = 0;

                Dal.GetSmeServiceInfo(out serviceAddress, out servicePort, out serviceID);
                serviceClient = new SynchronousServiceClient(serviceID, serviceAddress, servicePort, userName);
                errorMessage = String.Empty; //success 
                return true;
            }
            catch (Exception e)
            {
                serviceClient = null;
                errorMessage = e.ToString();
                return false;
            }
        }

        /// <summary>
        /// Runs setup only on a first, non-postback load; postbacks keep the session values and
        /// control state from earlier loads. The order is root URL, home page, the four session
        /// flags, then the kiosk or regular display path.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Page.Header.DataBind();


                if (Application["RootURL"] == null)
                {
                    string[] urlSegments = Request.Url.AbsoluteUri.Split(new char[] { '/' });
                    if (urlSegments.Length > 2)
                    {
                        string rootUrl = urlSegments[0] + "/" + urlSegments[1] + "/" + urlSegments[2] + "/";
                        if (urlSegments.Length > 3 && urlSegments[3].ToLower() == "totalcontrolweb")
                        {
                            rootUrl += "TotalControlWeb/";
                        }
                        

                        Application["RootURL"] = rootUrl;
                    }
                }

                if (Session["Homepage"] == null)
                {
                    // Stores the Uri object itself; ResetSessionTimeout later reads it back
                    // through ToString.
                    Session["Homepage"] = Request.Url;
                }

                int pageID = 0;
                string serviceAddress = String.Empty;
                PageDisplayType pageDisplayType = PageDisplayType.PAGE_LEVEL_RENDER_WITH_FLASH;
                // The last path segment in lower case, for example 42.aspx.
                String url = Request.Url.Segments[Request.Url.Segments.Length - 1].ToLower();

                // Evaluates as (ends in .aspx and not numeric) OR lookup failed OR type is HTML5.
                // For default.aspx the name is not numeric, so HTML5 is chosen without a database
                // call. For 42.aspx, pageID becomes 42 and the database is asked, and Flash is
                // chosen only when that lookup succeeds with a non-HTML5 type. A segment not
                // ending in .aspx queries with pageID 0.
                if (url.EndsWith(".aspx") && !int.TryParse(url.Replace(".aspx", String.Empty), out pageID) || !Dal.GetFinalDisplayTypeForPage(pageID, ref pageDisplayType, ref serviceAddress) || pageDisplayType == PageDisplayType.PAGE_LEVEL_RENDER_WITH_HTML5)
                {
                    RenderWithHtml5 = true;
                }
                else
                {
                    RenderWithHtml5 = false;
                }

                bool userMayOverrideRenderer = true;
                // A failed read or a true value both allow overriding; only a successful read of
                // false forbids it. serviceAddress is passed by ref to each of these reads and may
                // be changed by them.
                if (!Dal.GetUserMayOverrideRenderer(ref userMayOverrideRenderer, ref serviceAddress) || userMayOverrideRenderer)
                {
                    UserMayOverrideRenderer = true;
                }
                else
                {
                    UserMayOverrideRenderer = false;
                }

                bool showHelpMenuButton = true;
                // Same rule: the help button is hidden only when the read succeeds and returns
                // false.
                if (!Dal.ReadShowHelpButton(ref showHelpMenuButton, ref serviceAddress) || showHelpMenuButton)
                {
                    ShowHelpMenuButton = true;
                }
                else
                {
                    ShowHelpMenuButton = false;
                }

                bool showMinimalStatusIcons = false;
                // The default is inverted here: minimal icons are used only when the read succeeds
                // and returns true.
                if (!Dal.ReadShowMinimalStatusIcons(ref showMinimalStatusIcons, ref serviceAddress) || !showMinimalStatusIcons)
                {
                    ShowMinimalStatusIcons = false;
                }
                else
                {
                    ShowMinimalStatusIcons = true;
                }

                // Kiosk pages get a fixed status label and page rotation; other pages get the menu
                // and login state.
                if (KioskMode)
                {
                    handlePageLoadKioskMode();
                }
                else
                {
                    handlePageLoadNonKioskMode();
                }
            }
        }

        protected void SwitchToFlash(object sender, EventArgs e)
        {
        }

        protected void SwitchToHTML5(object sender, EventArgs e)
        {
        }


        // HELPERS //////////////////////////////////////////////////////////////
        private bool checkLicense(int timeout, out string errorMessage)
        {
            // Asks the monitoring service to register this session as a web user for timeout × 60
            // seconds, so 20 minutes becomes 1200. The client's reverse-DNS host name is sent when
            // it resolves, otherwise the raw address. A connection-failure response yields a fixed
            // message, any other error response yields its text, and every other reply counts as a
            // valid license.
            SynchronousServiceClient serviceClient = null;
            if (!GetSystemMonitorServiceClient(UserName, out serviceClient, out errorMessage))
                return false;

            // Request a check on the license status.
            string userHostName = Request.UserHostAddress;
            try
            {
                userHostName = Dns.GetHostEntry(Request.UserHostAddress).HostName;
            }
            catch
            {
                // If we can't get the host name, use the ip address as the user name.
            }
            NortaZo.TC.Globals.TORDAVEXRequestCheckWebUser request = new NortaZo.TC.Globals.TORDAVEXRequestCheckWebUser(serviceClient.ServiceID, Session.SessionID, userHostName, (timeout * 60));
            NortaZo.TC.Globals.Response genericResponse = serviceClient.ExecuteSynchronousRequest(request, 10000);
            // Tested before the general error type, so this case reports the fixed connection
            // message.
            if (genericResponse is NortaZo.TC.Globals.TORDAVEXErrorResponseServiceConnectionFailed)
            {
                errorMessage = "License check failed.  Could not connect to the System Monitor Service.";
                return false;
            }
            else if (genericResponse is NortaZo.TC.Globals.TORDAVEXErrorResponse)
            {
                errorMessage = genericResponse.ToString();
                return false;
            }

            errorMessage = String.Empty;
            return true;
        }

        /// <summary>
        /// Fills the kiosk labels and footer and disables caching. When the session holds kiosk
        /// pages, it either schedules the next page in the rotation or, for pages outside the
        /// rotation, requires a login or sets a logout timer. The header is drawn last.
        /// </summary>
        private void handlePageLoadKioskMode()
        {
            lLogInStatus.Text = "Kiosk Mode";

            this.Page.Title = "TotalControl Web Portal";

            Assembly thisAssembly = Assembly.GetAssembly(typeof(NortaZo.TC.Globals.Request));
            Object[] attrs = thisAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            AssemblyCopyrightAttribute ct = attrs[0] as AssemblyCopyrightAttribute;

            LabelCopyright.Text = ct.Copyright.Replace("Copyright", String.Empty).Trim() + " TORDAVEX Controls, all rights reserved";
            lblTCVersion.Text = "TotalControl v" + thisAssembly.GetName().Version.ToString();
            lblFooterSiteName.Text = CustomerSiteName;

            // Set caching to expire immediately so it doesn't get cached.
            Response.CacheControl = "no-cache";
            // The no-cache headers plus Expires -1 keep browsers from redisplaying a stale kiosk
            // page.
            Response.AddHeader("Pragma", "no-cache");
            Response.Expires = -1;

            List<int> kioskPages = Session["KioskPages"] as List<int>;
            if (kioskPages != null && kioskPages.Count > 0)
            {
                bool isTemplatePage = false;

                // Check to see if the current page is one of the kiosk pages.
                foreach (int kioskPage in kioskPages)
                {
                    // A page is in the rotation when its last segment ends with one of the
                    // configured ids followed by .aspx.
                    if (Request.Url.Segments[Request.Url.Segments.Length - 1].EndsWith(kioskPage.ToString() + ".aspx"))
                    {
                        // We are on a kiosk page  --  redirect to the next one.
                        isTemplatePage = true;
                        break;
                    }
                } 

                if (isTemplatePage)
                {
                    // Get the kiosk page timeout.
                    int timeout = (Session["KioskPageTimeout"] != null) ? ((int)Session["KioskPageTimeout"]) * MILLISECONDS_PER_SECOND : DEFAULT_KIOSK_PAGE_TIMEOUT_IN_MILLISECONDS;

                    // See which page we're going to next
                    int kioskCurrent = 0;
                    
                    // The code below stores this counter as a string, so it is converted here
                    // rather than cast.
                    if (null != Session["KioskCurrent"])
                    {
                        kioskCurrent = Convert.ToInt32(Session["KioskCurrent"]);
                    }
                    

                    // If the possible values splits out beyond the list, start over at the beginning.
                    String source = this.body.ResolveUrl("~/sites/" + Dal.DBName + "/" + (kioskPages[(kioskCurrent < kioskPages.Count) ? kioskCurrent : 0]) + ".aspx");
                    
                    // Build Javascript to reset the session timer.
                    String checkSessionScript = "window.setTimeout(timedRedirect.bind(null, " + timeout + ", '" + source + "', true), " + timeout + ");";
                    // The timer passes true as the third argument, unlike the logout timers. With
                    // pages [5, 7, 9] and KioskCurrent 1, it targets 7.aspx under sites/<database
                    // name>; the next stage then targets 9.aspx and wraps to 0. An out-of-range
                    // index targets the first page.
                    this.addOnLoadValue(checkSessionScript);


                    // See which page we're going to do next time we're at this stage in the redirect cycle.
                    if (kioskCurrent + 1 < kioskPages.Count)
                    {
                        // The counter advances on every rotation page load, so it names the page
                        // the next timer will load.
                        Session["KioskCurrent"] = (kioskCurrent + 1).ToString();
                    }
                    else
                    {
                        Session["KioskCurrent"] = "0";
                    }
                }
                else
                {
                    // Kiosk page set but not in kiosk mode  --  redirect to the login page and get the user to log in.
                    if (!Request.Url.ToString().ToLower().Contains("default.aspx"))
                    {
                        // A login is forced only for numeric pages such as 42.aspx, and only when
                        // the session has no allowed groups. Other pages, and Default.aspx itself,
                        // fall through to the logout timer.
                        String loginURL = "~/Default.aspx?typ=Login required." + "&page=" + Request.Url.Segments[Request.Url.Segments.Length - 1];
                        ArrayList allowedGroups = Session["Grp"] as ArrayList;
                        int notTimeout = 0;
                        if ((allowedGroups == null || allowedGroups.Count == 0) && int.TryParse(Request.Url.Segments[Request.Url.Segments.Length - 1].Replace(".aspx", String.Empty),out notTimeout))
                        {
                            Response.Redirect(loginURL, false);
                            return;
                        }
                    }

                    int jsRedirTime = (Session.Timeout * 60 * MILLISECONDS_PER_SECOND) + 5000; // We wait 5 seconds longer for the logout to make sure we've actually timed out.
                    string checkSessionScript = "window.setTimeout(timedRedirect.bind(null, " + jsRedirTime + ", '" + HttpUtility.JavaScriptStringEncode(this.body.ResolveUrl("~/Logout.aspx") + "?typ=" + UserName) + "', false), " + jsRedirTime + ")";
                    // Logout timer for pages outside the rotation, set five seconds past the
                    // session length.
                    this.addOnLoadValue(checkSessionScript);
                }
            }

            // Runs on every kiosk page load, in or out of the rotation, unless a login redirect
            // returned first.
            displayHeader();
        }

        /// <summary>
        /// Seeds the application-wide alarm values and site path once, sets up anonymous or timeout
        /// handling, fills the footer and header, then builds the menu. The session's navigation
        /// menu is used if present; otherwise a Log On item and an optional Help item are added.
        /// For a logged-on user on a site that requires login, it rechecks the license, then sets
        /// alarm panel visibility, the login label and the module, log-out and help menus.
        /// </summary>
        private void handlePageLoadNonKioskMode()
        {
            // setup application variables for the alarm monitor
            if (Application["CurrentAlarms"] == null)
                Application["CurrentAlarms"] = "0";
            // Stored as strings and written only when absent, so the first request in the
            // application sets them.
            if (Application["Alarming"] == null)
                Application["Alarming"] = "false";

            if (Application["SitePath"] == null)
                Application["SitePath"] = SiteName;

            // The anonymous path runs ResetSessionTimeout with its license check; the timeout
            // branch below only adds a logout script.
            if (AllowAnonymousAccess)
            {
                handleAnonymousModePageLoad();
            }
            else if (AllowTimeout)
            {
                // A 20-minute session gives 1,205,000 ms. The Logout query carries the user name
                // and, after a pipe, a fixed timed-out message.
                int jsRedirTime = (Session.Timeout * 60 * MILLISECONDS_PER_SECOND) + 5000; // We wait 5 seconds longer for the logout to make sure we've actually timed out.
                string checkSessionScript = "window.setTimeout(timedRedirect.bind(null, " + jsRedirTime + ", '" + HttpUtility.JavaScriptStringEncode(this.body.ResolveUrl("~/Logout.aspx") + "?typ=" + UserName + "|Web session timed out.  The user was automatically logged out") + "', false), " + jsRedirTime + ")";
                this.addOnLoadValue(checkSessionScript);
            }

            this.Page.Title = "TotalControl Web Portal";
            
            Assembly thisAssembly = Assembly.GetAssembly(typeof(NortaZo.TC.Globals.Request));
            Object[] attrs = thisAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            AssemblyCopyrightAttribute ct = attrs[0] as AssemblyCopyrightAttribute;
            
            LabelCopyright.Text = ct.Copyright.Replace("Copyright", String.Empty).Trim() + " TORDAVEX Controls, all rights reserved";
            lblTCVersion.Text = "TotalControl v" + thisAssembly.GetName().Version.ToString();
            lblFooterSiteName.Text =  CustomerSiteName;


            // Set caching to expire immediately so it doesn't get cached.
            Response.CacheControl = "no-cache";
            Response.AddHeader("Pragma", "no-cache");
            Response.Expires = -1;

            // When its site-info call fails and kiosk pages are in the session, displayHeader
            // installs its own timer script, which replaces the one set above.
            displayHeader();

            Menu1.Items.Clear();
            // The navigation menu is a prebuilt item held in session; when it is absent, a minimal
            // menu is built instead.
            if (Session["NavMenu"] != null)
                Menu1.Items.Add((ComponentArt.Web.UI.MenuItem)Session["NavMenu"]);
            else
            {
                // No customer menus were found
                // Build a basic top menu
                ComponentArt.Web.UI.MenuItem temp = new ComponentArt.Web.UI.MenuItem();
                temp.Text = "Log On";
                temp.NavigateUrl = "~/Default.aspx";
                temp.LookId = "NavOther";
                this.Menu1.Items.Add(temp);

                if (ShowHelpMenuButton)
                {
                    // Adds the custom help menu
                    ComponentArt.Web.UI.MenuItem tmpHelpMenu = new ComponentArt.Web.UI.MenuItem();
                    tmpHelpMenu.Text = "Help";
                    tmpHelpMenu.NavigateUrl = "~/Help/index.html";
                    tmpHelpMenu.LookId = "NavOther";
                    tmpHelpMenu.Target = "_blank";
                    Menu1.Items.Add(tmpHelpMenu);
                }
            }

            // Reached only by logged-on users on sites without anonymous access; anonymous-access
            // sites got their license check through ResetSessionTimeout.
            if (!AllowAnonymousAccess && -1 != UserId)
            {
                // TCL-1117 -- first check that the license is still valid at each page load.
                string errorMessage = String.Empty;
                // On a failed check the user is logged out with the reason. CompleteRequest skips
                // the rest of the pipeline, because Redirect was told not to end the response.
                if (!this.checkLicense(this.Session.Timeout, out errorMessage))
                {
                    Response.Redirect(this.body.ResolveUrl("~/Logout.aspx") + "?typ=" + UserName + "|" + errorMessage, false);
                    this.Context.ApplicationInstance.CompleteRequest();
                    return;
                }
                
                // Alarm panel visibility is set only when the header is on; otherwise the panel
                // keeps its markup default.
                bool headerVisible = Dal.HeaderVisible();
                if (headerVisible)
                {
                    // header visible setting is on at site level
                    if (Dal.hasModulePermissions(TCModules.AlarmManagement, UserId))
                        pAlarmMon.Visible = true;
                    else
                        pAlarmMon.Visible = false;
                }

                // Logged in display  
                lLogInStatus.Text = "Logged On: " + Dal.getFullName(UserId);
                
                // The module and log-out menus are session-prepared items, appended after the
                // navigation menu in that order.
                if (Session["ModMenu"] != null)
                    Menu1.Items.Add((ComponentArt.Web.UI.MenuItem)Session["ModMenu"]);

                if (Session["LogOutMenu"] != null)
                    Menu1.Items.Add((ComponentArt.Web.UI.MenuItem)Session["LogOutMenu"]);

                if (ShowHelpMenuButton)
                {
                    // Adds the custom help menu
                    ComponentArt.Web.UI.MenuItem tmpHelpMenu = new ComponentArt.Web.UI.MenuItem();
                    tmpHelpMenu.Text = "Help";
                    tmpHelpMenu.NavigateUrl = "~/Help/index.html";
                    tmpHelpMenu.LookId = "NavOther";
                    tmpHelpMenu.Target = "_blank";
                    Menu1.Items.Add(tmpHelpMenu);
                }
            }
        }

        /// <summary>
        /// When typ mentions a timeout, the session is reset to the Anonymous group's rank with
        /// RefID -1, so the visitor continues anonymously. The login label is hidden for RefID -1
        /// and otherwise shows the user name, then ResetSessionTimeout installs the timer.
        /// </summary>
        private void handleAnonymousModePageLoad()
        {
            string sTimeoutMsg = String.Empty;
            if (null != Request.QueryString["typ"] && Request.QueryString["typ"].Contains("timed out"))
            {
                // request is a redirect back to anonymous mode
                int refID = -1;
                int rank = 0;
                // refID stays -1 if the group lookup does not set it, and that value is then used
                // for the rank lookup.
                Dal.GetGroupID("Anonymous", ref refID);
                Dal.GetGroupRank(refID, ref rank, ref sTimeoutMsg);//Get Timeout msg from DB to display
                this.Session["rk"] = rank;
                this.Session["RefID"] = -1;
                LoginStatusLabel.Visible = false;
            }

            if (Session["RefID"] != null && (int)Session["RefID"] == -1)
            {
                LoginStatusLabel.Visible = false;  // Don't show "Login" for anonymous users
            }
            else
            {
                LoginStatusLabel.Text = String.Format(CultureInfo.InvariantCulture, "Logged in as '{0}'", UserName);
                LoginStatusLabel.Visible = true;
            }

            ResetSessionTimeout();
        }
        
        /// <summary>
        /// Queries site info on every call and chooses a text header, a custom banner image, a
        /// default image or an error display. It also refreshes the shared customer site name.
        /// Header, footer and menu panel visibility are read from the database at the end, whatever
        /// the outcome.
        /// </summary>
        private void displayHeader()
        {
            string serviceAddress;
            int servicePort;
            int serviceId;
            Dal.GetSmeServiceInfo(out serviceAddress, out servicePort, out serviceId);

            SynchronousServiceClient serviceClient = new SynchronousServiceClient(serviceId, serviceAddress, servicePort, UserName);
            NortaZo.TC.Globals.TORDAVEXRequestSiteInfo request = new NortaZo.TC.Globals.TORDAVEXRequestSiteInfo(serviceId);
            NortaZo.TC.Globals.Response response = null;
            try
            {
                response = serviceClient.ExecuteSynchronousRequest(request, 10000);
            }
            catch (Exception ex)
            {
                TCLogger.Write(ex.ToString(), "Error", 1, 1, TraceEventType.Error, "displayHeader()");
                // Exceptions are logged and turned into an error response, so the error display
                // below handles both failure kinds the same way.
                response = new NortaZo.TC.Globals.TORDAVEXErrorResponse(request, ex.Message);
            }

            if (response is NortaZo.TC.Globals.TORDAVEXSiteInfoResponse)
            {
                String header = String.Empty;
                String footer = String.Empty;
                String subHeader = String.Empty;
                bool boldFont = false;
                Color displayColor = Color.Empty;

                NortaZo.TC.Globals.TORDAVEXSiteInfoResponse siteInfo = (NortaZo.TC.Globals.TORDAVEXSiteInfoResponse)response;

                string siteName = String.Empty;
                // An empty service site name falls back to the cached database site name.
                if (String.IsNullOrEmpty(siteInfo.SiteName))
                {
                    siteName = SiteName;
                }
                else
                {
                    siteName = siteInfo.SiteName;
                }

                // Updates the static cache read by CustomerSiteName, so later requests show this
                // name in the footer.
                m_CustomerSiteName = siteName;

                // Expiry dates are shown in the browser's culture, not the server's.
                CultureInfo browserCulture = Common.GetBrowserCulture(Request);

                // Technician and developer keys use red bold text, with a header such as
                // "Technician Key Licensed to <tech> @ <site>"; the tech part is omitted when no
                // tech name is given.
                if (siteInfo.KeyType == NortaZo.TC.Globals.LicenseType.TechSupportLicense)
                {
                    displayColor = System.Drawing.Color.Red;
                    boldFont = true;
                    header = "Technician Key Licensed to ";
                    if (siteInfo.TechName.Length != 0)
                    {
                        header += siteInfo.TechName + " @ ";
                    }
                    header += siteName;
                    footer = "Licensed for Temporary Use Only";
                    // Expiry text other than "never" (in any case) is parsed first with the
                    // current culture, then as en-US, and shown in the browser's short date
                    // pattern. If both parses fail, the footer is replaced by an invalid-license
                    // message containing the raw text.
                    if (siteInfo.Expires.ToLower() != "never")
                    {
                        try
                        {
                            DateTime licExpDate = Convert.ToDateTime(siteInfo.Expires);
                            footer += " - License Expires on " + licExpDate.ToString(browserCulture.DateTimeFormat.ShortDatePattern);
                        }
                        catch (Exception)
                        {
                            try
                            {
                                CultureInfo ci2 = CultureInfo.CreateSpecificCulture("En-us");
                                DateTime licExpDate = DateTime.Parse(siteInfo.Expires, ci2);
                                footer += " - License Expires on " + licExpDate.ToString(browserCulture.DateTimeFormat.ShortDatePattern);
                            }
                            catch (Exception ex)
                            {
                                footer = "Invalid license info; License Expires on: " + siteInfo.Expires + "; Error: " + ex.Message;
                            }
                        }
                    }
                }
                else if (siteInfo.KeyType == NortaZo.TC.Globals.LicenseType.DeveloperInstallLicense)
                {
                    displayColor = System.Drawing.Color.Red;
                    boldFont = true;
                    header = "Developer Key Licensed to ";
                    if (siteInfo.TechName.Length != 0)
                    {
                        header += siteInfo.TechName + " @ ";
                    }
                    header += siteName + ".";
                    footer = "Licensed for Internal TORDAVEX Controls Use Only";
                    if (siteInfo.Expires.ToLower() != "never")
                    {
                        try
                        {
                            DateTime licExpDate = Convert.ToDateTime(siteInfo.Expires);
                            footer += " - License Expires on " + licExpDate.ToString(browserCulture.DateTimeFormat.ShortDatePattern);
                        }
                        catch (Exception)
                        {
                            try
                            {
                                CultureInfo ci2 = CultureInfo.CreateSpecificCulture("En-us");
                                DateTime licExpDate = DateTime.Parse(siteInfo.Expires, ci2);
                                footer += " - License Expires on " + licExpDate.ToString(browserCulture.DateTimeFormat.ShortDatePattern);
                            }
                            catch (Exception ex)
                            {
                                footer = "Invalid license info; License Expires on: " + siteInfo.Expires + "; Error: " + ex.Message;
                            }
                        }
                    }
                }
                else if (siteInfo.KeyType == NortaZo.TC.Globals.LicenseType.TORDAVEXBannerLicense)
                {
                    // Looks in the site's Images folder for a file named custom_banner with any
                    // extension. The first match supplies the image URL and, through subHeader,
                    // the physical path later used to size the image.
                    String imageUrl = "";

                    // Check for a custom banner being used as a title bar.
                    String imageDir = "~/sites/" + SiteName + "/Images/";
                    string[] custom_banner = null;
                    string directoryPath = Server.MapPath(imageDir);
                    if (Directory.Exists(directoryPath))
                    {
                        custom_banner = Directory.GetFiles(directoryPath, "custom_banner.*");
                        if (custom_banner != null && custom_banner.Length > 0)
                        {
                            imageUrl = imageDir + Path.GetFileName(custom_banner[0]);
                            subHeader = custom_banner[0];
                        }
                    }

                    // With no banner file, this falls back to a black site-name header. The footer
                    // starts empty here, so an expiry footer begins with " - License Expires on".
                    if (imageUrl.Length == 0)
                    {
                        // Using the custom title bar, but the could not locate the file.
                        imgCustomImage.Height = 0;
                        displayColor = System.Drawing.Color.Black;
                        header = siteName;
                        if (siteInfo.Expires.ToLower() != "never")
                        {
                            try
                            {
                                DateTime licExpDate = Convert.ToDateTime(siteInfo.Expires);
                                footer += " - License Expires on " + licExpDate.ToString(browserCulture.DateTimeFormat.ShortDatePattern);
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    CultureInfo ci2 = CultureInfo.CreateSpecificCulture("En-us");
                                    DateTime licExpDate = DateTime.Parse(siteInfo.Expires, ci2);
                                    footer += " - License Expires on " + licExpDate.ToString(browserCulture.DateTimeFormat.ShortDatePattern);
                                }
                                catch (Exception ex)
                                {
                                    footer = "Invalid license info; License Expires on: " + siteInfo.Expires + "; Error: " + ex.Message;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Using the custom title bar.
                        imgCustomImage.ImageUrl = imageUrl;
                    }
                }
                else
                {
                    // Not a technician, developer, banner or custom banner license.
                    displayColor = System.Drawing.Color.Black;
                    header = siteName;
                    if (siteInfo.Expires.ToLower() != "never")
                    {
                        try
                        {
                            DateTime licExpDate = Convert.ToDateTime(siteInfo.Expires);
                            footer += " - License Expires on " + licExpDate.ToString(browserCulture.DateTimeFormat.ShortDatePattern);
                        }
                        catch (Exception)
                        {
                            try
                            {
                                CultureInfo ci2 = CultureInfo.CreateSpecificCulture("En-us");
                                DateTime licExpDate = DateTime.Parse(siteInfo.Expires, ci2);
                                footer += " - License Expires on " + licExpDate.ToString(browserCulture.DateTimeFormat.ShortDatePattern);
                            }
                            catch (Exception ex)
                            {
                                footer = "Invalid license info; License Expires on: " + siteInfo.Expires + "; Error: " + ex.Message;
                            }
                        }
                    }
                }

                // A non-empty header selects text mode; the empty header left by a found banner
                // selects image mode.
                if (header.Length > 0)
                {
                    lblSiteInfo.Visible = true;
                    lblSiteInfo.Height = 30;
                    imgCustomImage.Height = 0;
                    imgCustomImage.Visible = false;
                    lblSiteInfo.Text = header;
                    lblSiteInfo.ForeColor = displayColor;
                    lblSiteInfo.Font.Bold = boldFont;

                    if (footer.Length > 0)
                    {
                        lblLicenseInfo.Visible = true;
                        lblLicenseInfo.Height = 30;
                        lblLicenseInfo.Text = footer;
                        lblLicenseInfo.ForeColor = displayColor;
                        lblLicenseInfo.Font.Bold = boldFont;
                    }
                    else
                    {
                        lblLicenseInfo.Height = 0;
                        lblLicenseInfo.Visible = false;
                    }
                }
                else
                {
                    lblSiteInfo.Height = 0;
                    lblLicenseInfo.Height = 0;

                    // Custom header image
                    if (!string.IsNullOrEmpty(subHeader))
                    {
                        // Sizes the image control from the banner file's pixel dimensions; the
                        // using block releases the file when done.
                        using (System.Drawing.Image img0 = System.Drawing.Image.FromFile(subHeader))
                        {
                            imgCustomImage.Height = img0.Height;
                            imgCustomImage.Width = img0.Width;
                        }
                    }
                    else
                    {
                        // Default image header.
                        imgCustomImage.Height = 60;
                        // The 775 × 60 default applies when the header is empty and no banner file
                        // was found.
                        imgCustomImage.Width = 775;
                    }

                    imgCustomImage.Visible = true;
                    lblSiteInfo.Visible = false;
                }
            }
            else
            {
                // When the site-info request fails during a kiosk session, a timer is still
                // installed so the rotation continues. Pages outside the rotation wait the session
                // length plus five seconds instead. KioskCurrent is read here but not advanced.
                if (Session["KioskPages"] != null)
                {
                    int timeout = (Session["KioskPageTimeout"] != null) ? ((int)Session["KioskPageTimeout"]) * MILLISECONDS_PER_SECOND : DEFAULT_KIOSK_PAGE_TIMEOUT_IN_MILLISECONDS;

                    List<int> kioskPages = Session["KioskPages"] as List<int>;
                    if (kioskPages != null && kioskPages.Count > 0)
                    {
                        int kioskCurrent = 0;
                        
                        if (Session["KioskCurrent"] != null)
                        {
                            int.TryParse(Session["KioskCurrent"].ToString(), out kioskCurrent);
                        }

                        // If the possible values splits out beyond the list, start over at the beginning.

                        String source = this.body.ResolveUrl("~/sites/" + Dal.DBName + "/" + (kioskPages[(kioskCurrent < kioskPages.Count) ? kioskCurrent : 0]) + ".aspx");
                        bool isTemplatePage = false;
                        foreach (int kioskPage in kioskPages)
                        {
                            if (Request.Url.Segments[Request.Url.Segments.Length - 1].EndsWith(kioskPage.ToString() + ".aspx"))
                            {
                                isTemplatePage = true;
                                break;
                            }
                        }
                        
                        if (!isTemplatePage)
                        {
                            timeout = Session.Timeout * 60 * MILLISECONDS_PER_SECOND + 5000; // We wait 5 seconds longer for the logout to make sure we've actually timed out.
                        }
                        
                        // Build Javascript to reset the session timer.
                        String checkSessionScript = "window.setTimeout(timedRedirect.bind(null, " + timeout + ", '" + source + "', " + isTemplatePage.ToString().ToLower() + "), " + timeout  + " );";
                        // The third argument is the rotation flag, written as a lower-case
                        // JavaScript literal.
                        this.addOnLoadValue(checkSessionScript);
                    }

                    lblSiteInfo.Visible = true;
                    imgCustomImage.Visible = false;
                    lblLicenseInfo.Visible = false;
                    lblSiteInfo.Height = 30;
                    lblLicenseInfo.Height = 0;
                    imgCustomImage.Height = 0;
                    // Shows the non-site-info response's text in red bold.
                    lblSiteInfo.Text = response.ToString();
                    lblSiteInfo.ForeColor = System.Drawing.Color.Red;
                    lblSiteInfo.Font.Bold = true;
                }

                // An error response overrides the label with its timestamp, in the browser's short
                // date and time patterns, followed by its message. Failures while logging it are
                // ignored.
                if (response is NortaZo.TC.Globals.TORDAVEXErrorResponse)
                {
                    NortaZo.TC.Globals.TORDAVEXErrorResponse errorResponse = (NortaZo.TC.Globals.TORDAVEXErrorResponse)response;

                    try
                    {
                        TCLogger.Write("Error response from RequestSiteInfo " + errorResponse.ErrorMessage, 
                            "Error", 
                            1, 
                            1, 
                            TraceEventType.Error, 
                            "SynchronousServiceClient.ExecuteSynchronousRequest( TORDAVEXRequiestSiteInfo, 10000, null )");
                    }
                    catch
                    {
                    }

                    lblSiteInfo.Visible = true;
                    lblSiteInfo.Height = 30;
                    imgCustomImage.Height = 0;
                    imgCustomImage.Visible = false;
                    CultureInfo ci1 = Common.GetBrowserCulture(Request);
                    lblSiteInfo.Text = errorResponse.TimeStamp.ToString(ci1.DateTimeFormat.ShortDatePattern)
                                       + " " + errorResponse.TimeStamp.ToString(ci1.DateTimeFormat.ShortTimePattern)
                                       + " " + errorResponse.ErrorMessage;
                    lblSiteInfo.ForeColor = System.Drawing.Color.Red;
                    lblSiteInfo.Font.Bold = true;
                }
            }

            // Read on every call, so database changes take effect on the next page load.
            bool headerVisible = Dal.HeaderVisible();
            pHeader.Visible = headerVisible;

            bool footerVisible = Dal.FooterVisible();
            pFooter.Visible = footerVisible;

            bool menuVisible = Dal.MenuVisible();
            pMenu.Visible = menuVisible;
        }

        /// <summary>
        /// Sets the body's onLoad attribute to the given script, replacing any existing value, so
        /// only the script from the last call in a request runs.
        /// </summary>
        private void addOnLoadValue(string onLoadValue)
        {
            if (this.body.Attributes["onLoad"] != null)
            {
                this.body.Attributes["onLoad"] = onLoadValue;
            }
            else
            {
                this.body.Attributes.Add("onLoad", onLoadValue);
            }
        }
    }
}
