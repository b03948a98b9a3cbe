using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using NortaZo.TC.DAL;
using NortaZo.TC.ServiceClients;
using NortaZo.TC.Globals;

namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// Page that logs the user out.
    /// </summary>
    public class LogOut : System.Web.UI.Page
    {
        // Data access layer
        private ITcData m_oGenDal = new SqlServerData2005(
            ConfigurationManager.AppSettings["dbServer"],
            ConfigurationManager.AppSettings["dbName"]);

        /// <summary>
        /// Gets a value indicating whether allow anonymous access.
        /// </summary>
        /// <value><c>true</c> if allow anonymous access; otherwise, <c>false</c>.</value>
        protected bool AllowAnonymousAccess
        {
            // Reads through the shared data layer on every access; the value is not cached on this
            // page.
            get
            {
                return PageBase.GetAnonymousAccess(m_oGenDal, Session);
            }
        }

        /// <summary>
        /// Gets a value indicating whether kiosk mode.
        /// </summary>
        /// <value><c>true</c> if kiosk mode; otherwise, <c>false</c>.</value>
        protected bool KioskMode
        {
            get
            {
                // A kiosk id of -1 means the request is not from a kiosk.
                return PageBase.GetKioskId(m_oGenDal, Request, Session) != -1;
            }
        }

        /// <summary>
        /// Gets or sets the name of the current user.
        /// </summary>
        public string UserName
        {
            get
            {
                return PageBase.GetUserName(Session);
            }
            set
            {
                PageBase.SetUserName(Session, ViewState, value);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // "?typ=user|reason" (time-out, licence) or "?logout=user|page" (anonymous mode); the menu's "Log Off" has neither.
            string[] query = (Request.QueryString["typ"] ?? Request.QueryString["logout"] ?? UserName).Split('|');
            // The first part is always the user name. A reason is passed only from "typ", and only
            // when there is a part after '|'. For example, "typ=jdoe|Session expired" gives user
            // "jdoe" and reason "Session expired". With "logout=jdoe|Home.aspx" the reason stays
            // empty, because that second part is a page.
            logout(query[0], Request.UserHostAddress, Request.QueryString["typ"] != null && query.Length > 1 ? query[1] : string.Empty);
        }

        /// <summary>
        /// LogOutFromSystemMonitor will log the user out both from the website and the
        /// System Monitor (if it is running).
        /// </summary>
        private bool logoutFromSystemMonitor(string userName, string hostName, out NortaZo.TC.Globals.Response response, out string errorMessage)
        {
            // Any exception, including one from the service call, gives false with a null
            // response. The caller still clears the session and redirects.
            try
            {
                string sSmeServer;
                int iSmePort;
                int iSmeSid;

                ((ISiteData)m_oGenDal).GetSmeServiceInfo(out sSmeServer, out iSmePort, out iSmeSid);

                // The client is created with the session's user name, while the exit request
                // carries the userName argument. The two can differ when "typ" or "logout" names
                // another user.
                NortaZo.TC.ServiceClients.SynchronousServiceClient sessionManager =
                    new NortaZo.TC.ServiceClients.SynchronousServiceClient(iSmeSid, sSmeServer, iSmePort, UserName);

                response = sessionManager.ExecuteSynchronousRequest(
                    new NortaZo.TC.Globals.TORDAVEXRequestExitWebUser(
                        sessionManager.ServiceID,
                        userName,
                        this.Session.SessionID,
                        hostName),
                    10000
                    );
                // Set whenever the call returns without throwing, whatever type of response came
                // back.
                UserName = "Anonymous";
                errorMessage = string.Empty;
                return true;
            }
            catch (Exception exception)
            {
                response = null;
                errorMessage = exception.ToString();
                return false;
            }
        }

        /// <summary>
        /// Performs the actual user logout - both from the web (gap) and kmdsme, if they
        /// are running.  Then it redirects the client to the Login page.
        /// </summary>
        private void logout(string userName, string hostName, string logoutReason)
        {
            try
            {
                NortaZo.TC.Globals.Response response = null;
                string msg = string.Empty;

                // On failure the session is still cleared, so the user leaves the site even when
                // the System Monitor cannot be reached.
                if (!logoutFromSystemMonitor(userName, hostName, out response, out msg))
                {
                    Session.RemoveAll();
                    redirectToDefault(logoutReason);
                    return;
                }
                // Prevent other applications in the same session from prematurely logging out
                // of System Monitor.
                Session.RemoveAll();

                // Success and any unrecognised response both go to the plain redirect. Only an
                // error response can supply its own text as the reason.
                if (response is TORDAVEXResponseSuccess)
                {
                    redirectToDefault(logoutReason);
                }
                else if (response is TORDAVEXErrorResponse)
                {
                    if (!string.IsNullOrEmpty(logoutReason))
                    {
                        Response.Redirect(("Default.aspx?typ=" + logoutReason), false);
                    }
                    else
                    {
                        Response.Redirect(("Default.aspx?typ=" + response.ToString()), false);
                    }
                }
                else
                {
                    redirectToDefault(logoutReason);
                }
            }
            catch (Exception)
            {
                // Whatever fails above, the client still ends up on the login page.
                redirectToDefault(logoutReason);
            }
        }

        /// <summary>
        /// Redirects to the default page.
        /// </summary>
        /// <param name="logoutReason">The logout reason.</param>
        private void redirectToDefault(string logoutReason)
        {
            string sRedirect = "Default.aspx";

            if (!string.IsNullOrEmpty(logoutReason))
            {
                sRedirect = sRedirect + "?typ=" + logoutReason;
            }
            //Go to the login page.
            Response.Redirect(sRedirect, false);
            // Redirect with false does not stop the page. CompleteRequest skips the remaining
            // pipeline events, so no thread abort is raised.
            Context.ApplicationInstance.CompleteRequest();
        }
    }
}
