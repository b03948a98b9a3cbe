namespace NortaZo.TC.WebPortal.UserControls
{
    public partial class KMDAnnualYearView
    {
        protected global::System.Web.UI.HtmlControls.HtmlTable YearViewTable;
        protected global::Telerik.Web.UI.RadCalendar Cal1;
        protected global::Telerik.Web.UI.RadCalendar Cal2;
        protected global::Telerik.Web.UI.RadCalendar Cal3;
        protected global::Telerik.Web.UI.RadCalendar Cal4;
        protected global::Telerik.Web.UI.RadCalendar Cal5;
        protected global::Telerik.Web.UI.RadCalendar Cal6;
        protected global::Telerik.Web.UI.RadCalendar Cal7;
        protected global::Telerik.Web.UI.RadCalendar Cal8;
        protected global::Telerik.Web.UI.RadCalendar Cal9;
        protected global::Telerik.Web.UI.RadCalendar Cal10;
        protected global::Telerik.Web.UI.RadCalendar Cal11;
        protected global::Telerik.Web.UI.RadCalendar Cal12;
    }
}
