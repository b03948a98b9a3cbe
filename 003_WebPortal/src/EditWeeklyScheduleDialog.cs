/*
 * Declares a delegate for schedule property changes and an enum of add or edit operations on
 * weekly schedules and KMD overrides.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NortaZo.TC.WebPortal
{   public delegate void MySchedulePropertiesChangedHandler(object sender, MySchedulePropertiesChangedEventArgs e);

    public enum WeeklyDialogOperation
    {
        /// <summary>
        /// Zero is also the value an unassigned enum field holds.
        /// </summary>
        Unknown = 0,
        WeeklySchedule_Adding,
        WeeklySchedule_Editing,
        KMDOverride_Adding,
        KMDOverride_Editing
    }
}
