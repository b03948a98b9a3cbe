using System.Web.UI;

namespace NortaZo.TC.WebPortal
{
    public partial class TCPortalMas
    {
        /// <summary>
        /// Whether the page was posted back by a timer (an asp:Timer refreshing it) rather than by the user.
        /// </summary>
        public bool IsPostedbackByTimer
        {
            get
            {
                string target = Request.Form["__EVENTTARGET"];
                return !string.IsNullOrEmpty(target) && Page.FindControl(target) is Timer;
            }
        }
    }
}
