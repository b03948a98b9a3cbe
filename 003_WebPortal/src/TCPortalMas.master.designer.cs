namespace NortaZo.TC.WebPortal
{
    public partial class TCPortalMas
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl body;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.HiddenField hdnTimedRedirect;
        protected global::System.Web.UI.WebControls.Panel pAlarmMon;
        protected global::System.Web.UI.WebControls.Image alarmMonitorBackground;
        protected global::System.Web.UI.WebControls.Image zigZagBackground;
        protected global::System.Web.UI.WebControls.Image redBellOverlay;
        protected global::System.Web.UI.WebControls.Image zigZag;
        protected global::System.Web.UI.WebControls.Image zigZagOverlay;
        protected global::System.Web.UI.WebControls.Image bell;
        protected global::System.Web.UI.WebControls.Image animationCover;
        protected global::System.Web.UI.WebControls.Panel pHeader;
        protected global::System.Web.UI.WebControls.Image imgCustomImage;
        protected global::System.Web.UI.WebControls.Label lblSiteInfo;
        protected global::System.Web.UI.WebControls.Label lblLicenseInfo;
        protected global::System.Web.UI.WebControls.Panel pMenu;
        protected global::System.Web.UI.WebControls.Label lLogInStatus;
        protected global::ComponentArt.Web.UI.Menu Menu1;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
        protected global::System.Web.UI.WebControls.Panel pFooter;
        protected global::System.Web.UI.WebControls.Label LabelCopyright;
        protected global::System.Web.UI.WebControls.Label lblFooterSiteName;
        protected global::System.Web.UI.WebControls.Label lblTCVersion;
    }
}
