/*
 * Keeps per-session sign-in state for web pages: whether the user is logged in, their id, rank,
 * user name, and whether the client is an anonymous visitor or a kiosk. The anonymous-access flag,
 * kiosk id and inactivity timeout are each read from the data layer on the first request of a
 * session and cached in session state, so later requests skip the database. Failures are logged
 * and replaced by a default that is also cached. A kiosk is recognised by the client's IP address;
 * once the monitor service accepts its attach request, the session is signed in as an anonymous
 * user.
 */
using System;
using System.Web.UI.WebControls;
using System.Data;
using NortaZo.TC.DAL;
using NortaZo.TC.ServiceClients;
using System.Configuration;
using NortaZo.TC.Globals;
using System.Diagnostics;
using System.Web.UI;
using System.Collections.Generic;
using System.Collections;

namespace NortaZo.TC.WebPortal
{
    public abstract class PageBase : Page
    {
        #region Fields

        private const string ANONYMOUS_MODE = "AnonymousMode";
        private const string KIOSK_ID = "Kiosk";

        /// <summary>
        /// The data object is built per page from the dbServer and dbName app settings.
        /// checkAnonymousMode casts it to ISecurityData, so its concrete type must implement that
        /// interface too.
        /// </summary>
        protected ITcData _dal = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"], ConfigurationManager.AppSettings["dbName"]);
        protected const string USER_NAME = "User";
        
        public const string LOGGED_IN = "loggedin";

        public const string INACTIVITY_TIMEOUT = "Timeout";

        #endregion Fields

        #region Protected Properties

        /// <summary>
        /// Returns false when the session key is absent; otherwise it assumes a bool was stored
        /// there.
        /// </summary>
        protected bool LoggedIn
        {
            get
            {
                if (Session[LOGGED_IN] == null) { return false; }
                else { return (bool)Session[LOGGED_IN]; }
            }
            set
            {
                Session[LOGGED_IN] = value;
            }
        }

        protected bool AllowAnonymousAccess
        {
            get { return GetAnonymousAccess(_dal, Session); }
        }

        /// <summary>
        /// The first read in a session does the kiosk lookup and attach through GetKioskId. Later
        /// reads use the cached id, where -1 means not a kiosk.
        /// </summary>
        protected bool KioskMode
        {
            get { return GetKioskId(_dal, Request, Session) != -1; }
        }

        /// <summary>
        /// Returns -1 when unset, the same value stored for anonymous and kiosk sessions.
        /// </summary>
        protected int UserId
        {
            get
            {
                if (Session["RefID"] == null) { return -1; }
                else { return (int)Session["RefID"]; }
            }
            set
            {
                Session["RefID"] = value;
            }
        }

        /// <summary>
        /// Returns 0 when unset. checkAnonymousMode stores the anonymous group's rank here, and a
        /// successful kiosk attach stores 3.
        /// </summary>
        protected int Rank
        {
            get
            {
                if(Session["rk"] == null) { return 0; }
                else { return (int)Session["rk"]; }
            }
        }

        public string UserName
        {
            get { return GetUserName(Session); }
            // Writes the name to both session and ViewState.
            set { SetUserName(Session, ViewState, value); }
        }

        #endregion Protected Properties

        #region Protected Methods

        /// <summary>
        /// The page's Master must be a TCPortalMas; otherwise the as cast yields null and hiding
        /// the label throws.
        /// </summary>
        protected void checkAnonymousMode()
        {
            if (AllowAnonymousAccess)
            {
                UserName = "Anonymous";
                LoggedIn = true;
                (Master as TCPortalMas).LoginStatusLabel.Visible = false;
                UserId = -1;
                ArrayList list = new ArrayList();
                int groupID = -1;
                // If the group lookup returns false, the group list stays empty. GetGroupRank is
                // still called with whatever groupID holds, and its result is not checked.
                if (((ISecurityData)_dal).GetGroupID("Anonymous", out groupID))
                {
                    list.Add(groupID);
                }
                Session["Grp"] = list;
                int rank = 0;
                string rname = string.Empty;
                ((ISecurityData)_dal).GetGroupRank(groupID, out rank, out rname);
                Session["rk"] = rank;
            }            
        }

        #endregion Protected Methods

        #region Public Methods

        //since the anonymous access doesn't change that often,
        //we're going to store it in a session variable to avoid unnecessary trips to the database.
        //every time the session starts over, we'll have to get it off the database.
        public static bool GetAnonymousAccess(ITcData dal, System.Web.SessionState.HttpSessionState session)
        {            
            try
            {
                // The result is cached under AnonymousMode, so the database is asked at most once
                // per session.
                if (session[ANONYMOUS_MODE] == null)
                {
                    bool isAnonymousAccessAllowed = false;
                    string errmsg = string.Empty;
                    if (!dal.GetWebAnonymousAccess(out isAnonymousAccessAllowed, out errmsg))
                    {
                        TCLogger.Write(errmsg, "Error", 1, 1, TraceEventType.Error, "PageBase.GetAnonymousAccess()");
                        isAnonymousAccessAllowed = false;
                    }
                    session[ANONYMOUS_MODE] = isAnonymousAccessAllowed;
                }
            }
            catch (Exception ex)
            {
                TCLogger.Write(ex.ToString(), "Error", 1, 1, TraceEventType.Error, "PageBase.GetAnonymousAccess()");
                // Caching false after an exception means later requests in the same session do not
                // retry; they deny anonymous access.
                session[ANONYMOUS_MODE] = false;
            }
            return (bool)session[ANONYMOUS_MODE];
        }

        public static int GetKioskId(ITcData dal, System.Web.HttpRequest request, System.Web.SessionState.HttpSessionState session)
        {
            try
            {
                // The id is stored before the attach is tried. A failed or rejected attach is
                // therefore not retried in this session.
                if (session[KIOSK_ID] == null)
                {
                    SynchronousServiceClient systemClient = null;

                    // The kiosk is looked up by the client's IP address.
                    int id = dal.getKioskId(request.UserHostAddress);

                    session[KIOSK_ID] = id;

                    string errMsg = string.Empty;

                    //get a system client service object to send kiosk sign in request, get kiosk pages               
                    if (id != -1 && TCPortalMas.GetSystemMonitorServiceClient(GetUserName(session), out systemClient, out errMsg))
                    {
                        //send kiosk sign in request
                        TORDAVEXResponse response = systemClient.ExecuteSynchronousRequest(new TORDAVEXRequestAttachKiosk(systemClient.ServiceID, id, session.SessionID, request.UserHostAddress, -1), 10 * 10 * 100);
                        // On success the session becomes a logged-in Anonymous user with rank 3,
                        // RefID -1 and an empty group list, matching what the properties above
                        // read.
                        if (response is TORDAVEXResponseSuccess)
                        {
                            session["rk"] = 3;
                            session["RefID"] = -1;
                            session["Grp"] = new ArrayList();
                            session[USER_NAME] = "Anonymous";
                            session[LOGGED_IN] = true;

                            //kiosk displaytime
                            session["KioskPageTimeout"] = dal.getKioskPageDisplayTime(id);

                            //get kiosk pages
                            List<int> kioskPages = new List<int>();
                            DataTable dt = null;
                            // If the page query fails, an empty list is still stored under
                            // KioskPages.
                            if (dal.getKioskPages(id, out dt, out errMsg))
                            {
                                foreach (DataRow row in dt.Rows)
                                {
                                    // PageID is converted through its string form, so any value
                                    // whose text parses as an integer is accepted.
                                    kioskPages.Add(Convert.ToInt32(row["PageID"].ToString()));
                                }
                            }
                            session["KioskPages"] = kioskPages;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TCLogger.Write(ex.ToString(), "Error", 1, 1, TraceEventType.Error, "PageBase.GetKioskId()");
                // This overwrites any id already stored above, so an exception during the attach
                // leaves KioskMode false.
                session[KIOSK_ID] = -1;
            }
            return (int)session[KIOSK_ID];
        }

        #endregion Public Methods

        #region Static

        /// <summary>
        /// A missing name is filled in as Anonymous and written back, so later reads always find a
        /// value.
        /// </summary>
        public static string GetUserName(System.Web.SessionState.HttpSessionState session)
        {
            if (session[USER_NAME] == null)
            {
                session[USER_NAME] = "Anonymous";
            }
            return session[USER_NAME].ToString();
        }

        public static void SetUserName(System.Web.SessionState.HttpSessionState session, System.Web.UI.StateBag viewState, string userName)
        {
            session[USER_NAME] = userName;
            viewState[USER_NAME] = userName;
        }

        public static int GetInactivityTimeoutInMinutes(ITcData dal, System.Web.SessionState.HttpSessionState session)
        {
            // Cached per session under Timeout.
            if (session[INACTIVITY_TIMEOUT] == null)
            {
                int timeoutInMinutes = 525600; // 1 year

                int timeOutInSeconds = 0;
                string message = string.Empty;
                if (dal.GetWebPageInactivityTime(out timeOutInSeconds, out message) && timeOutInSeconds > 0)
                {
                    // Seconds are converted to whole minutes by integer division: 90 seconds gives
                    // 1, 150 gives 2, and 30 gives 0, which is raised to 1 below. A zero or
                    // negative value, or a failed query, keeps 525600.
                    timeoutInMinutes = (timeOutInSeconds / 60);
                    if (timeoutInMinutes == 0)
                    {
                        timeoutInMinutes = 1;
                    }
                }
                else
                {
                    timeoutInMinutes = 525600; // 1 year
                }

                session[INACTIVITY_TIMEOUT] = timeoutInMinutes;
            }
            return (int)session[INACTIVITY_TIMEOUT];
        }

        #endregion Static
    }
}
