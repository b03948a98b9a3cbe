/*
 * Renders a server control that embeds a Flash schedule movie and passes it three string values as
 * movie variables. MID, MaxTV and MaxEx keep their values in ViewState, so they last across
 * postbacks. RenderContents writes the fallback div first and then the script, because the
 * script's final write call replaces that div by its id.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace TCScheduleControlLibrary
{
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:TCScheduleControl1 runat=server></{0}:TCScheduleControl1>")]
    public class TCScheduleControl1 : WebControl
    {
        [
        Bindable(true),
        Category("Data"),
        DefaultValue("0"),
        Localizable(true)
        ]
        public string MID
        {
            get
            {
                // The DefaultValue attribute sets no value, so an unset MID reads as an empty
                // string rather than "0".
                String s = (String)ViewState["MID"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["MID"] = value;
            }
        }

        [
        Bindable(true),
        Category("Data"),
        DefaultValue("0"),
        Localizable(true)
        ]
        public string MaxTV
        {
            get
            {
                String s = (String)ViewState["MaxTV"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["MaxTV"] = value;
            }
        }

        [
        Bindable(true),
        Category("Data"),
        DefaultValue("0"),
        Localizable(true)
        ]
        public string MaxEx
        {
            get
            {
                String s = (String)ViewState["MaxEx"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["MaxEx"] = value;
            }
        }

        protected override void RenderContents(HtmlTextWriter output)
        {
            // The text inside this div shows only if the script cannot replace it, and the id must
            // match the argument to so.write.
            output.WriteLine("<div id=\"flashpage\">");

            output.WriteLine("    You do not have the proper flash player. Get it by <a href='http://www.adobe.com/shockwave/download/download.cgi?P1_Prod_Version=ShockwaveFlash&promoid=BIOW'>Clicking Here</a>");

            output.WriteLine("</div>");

            output.WriteLine("<script type=\"text/Javascript\">");

            // The movie path is relative to the page, the size is 700 by 535, "8" is the minimum
            // player version and the background is white.
            output.WriteLine("    var so = new SWFObject(\"Images/Flash/BACnetScheduleApp.swf\", \"movie\", \"700\", \"535\", \"8\", \"#FFFFFF\");");
            // JavaScriptStringEncode escapes quotes and backslashes so the value cannot end the
            // double-quoted literal early.
            output.WriteLine("    so.addVariable(\"MID\", \"" + HttpUtility.JavaScriptStringEncode(this.MID) + "\");");
            
            output.WriteLine("    so.addVariable(\"MAXEX\", \"" + HttpUtility.JavaScriptStringEncode(this.MaxEx) + "\");");
            
            output.WriteLine("    so.addVariable(\"MAXTV\", \"" + HttpUtility.JavaScriptStringEncode(this.MaxTV) + "\");");
            
            // This must run after the div has been written, or the element will not exist yet.
            output.WriteLine("    so.write(\"flashpage\");");

            output.WriteLine("</script>");

        }

    }
}
