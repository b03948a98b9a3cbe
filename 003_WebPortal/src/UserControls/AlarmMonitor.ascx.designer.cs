namespace NortaZo.TC.WebPortal.UserControls
{
    public partial class AlarmMonitor
    {
        protected global::System.Web.UI.WebControls.Image alarmMonitorBackground;
        protected global::System.Web.UI.WebControls.Image zigZagBackground;
        protected global::System.Web.UI.WebControls.Image redBellOverlay;
        protected global::System.Web.UI.WebControls.Image zigZag;
        protected global::System.Web.UI.WebControls.Image zigZagOverlay;
        protected global::System.Web.UI.WebControls.Image bell;
        protected global::System.Web.UI.WebControls.Image animationCover;
    }
}
