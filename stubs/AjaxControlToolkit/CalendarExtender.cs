// Stands in for AjaxControlToolkit.CalendarExtender (AjaxControlToolkit, outside code that can't be had):
// no pop-up calendar; the target text box stays a plain input, and the expected date format is shown as its placeholder.
// AjaxControlToolkit.HTMLEditor is imported with nothing used from it: its one internal class lets other assemblies see it.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit.HTMLEditor { internal static class NamespaceAnchor { } }

namespace AjaxControlToolkit
{
    public class CalendarExtender : Control
    {
        public string Format { get; set; }
        public string TargetControlID { get; set; }
        public string PopupButtonID { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!string.IsNullOrEmpty(TargetControlID) && NamingContainer.FindControl(TargetControlID) is WebControl target)
                target.Attributes["placeholder"] = Format;
        }
    }
}
