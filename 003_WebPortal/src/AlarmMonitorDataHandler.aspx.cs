/*
 * Keeps two application-wide values, "Alarming" and "CurrentAlarms", which every user and request
 * shares. Page_Init gives them defaults if they are unset, and Page_Load replaces both with the
 * posted alarming and alarmCount values, then replies with a plain success string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace NortaZo.TC.WebPortal
{
    public class AlarmMonitorDataHandler : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Panel FOO;

        /* ------- page_load ---------- */
        
        protected void Page_Init(object sender, EventArgs e)
        {
            if ( Application[ "CurrentAlarms" ] == null )
                Application[ "CurrentAlarms" ] = "0";

            if ( Application[ "Alarming" ] == null )
                Application[ "Alarming" ] = "false";
        }

        protected void Page_Load( object sender, EventArgs e )
        {
            string alarming = Request.Params[ "alarming" ];
            string count    = Request.Params[ "alarmCount" ];

            // Values are stored as text exactly as posted; a missing parameter stores null, which
            // the next request's Page_Init turns back into the default before Page_Load runs.
            Application[ "Alarming" ]      = alarming;
            Application[ "CurrentAlarms" ] = count;

            Response.Write( "result=success" );
        }
    }
}
