/*
 * Code-behind for the AlarmMonitor user control; its Page_Load handler does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NortaZo.TC.WebPortal.UserControls
{
    public partial class AlarmMonitor : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs ea)
        {

        }
    }
}
