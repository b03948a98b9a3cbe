/*
 * Code-behind for a modal time-value editor. On load, the control includes its client script once
 * per page. It then queues a startup call to hide_rest_of_dom for '.actualModalDiv'. On unload, it
 * queues the matching unhide_dom call.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace NortaZo.TC.WebPortal.UserControls
{
  public partial class TimeValueEditControl : UserControl
  {
    protected void Page_Load(object sender, EventArgs e)
    {
      // Checking the key first means the script include is emitted only once, even if several
      // instances of this control sit on one page.
      if (!Page.ClientScript.IsClientScriptIncludeRegistered(typeof(Page), "tvScriptKey"))
      {
        Page.ClientScript.RegisterClientScriptInclude(typeof(Page), "tvScriptKey",
                                                    ResolveClientUrl("~/Scripts/tvpScript.js"));
      }

      String csname = "tvModalAddScript";
      // The function removes itself from the load event after its first run, so each registration
      // fires once, 50 ms after the client load event.
      String cstext = "function f(){setTimeout(function(){{hide_rest_of_dom('.actualModalDiv'); }},50);Sys.Application.remove_load(f);}Sys.Application.add_load(f);";
      ScriptManager.RegisterStartupScript(Page, typeof(Page), csname, cstext, true);
    }

    protected void Page_Unload()
    {
      String csname = "tvModalRemoveScript";
      // This uses a different key from the load script, so both can be registered on the same page
      // without one replacing the other.
      String cstext = "function f(){setTimeout(function(){{unhide_dom('.actualModalDiv'); }},50);Sys.Application.remove_load(f);}Sys.Application.add_load(f);";
      ScriptManager.RegisterStartupScript(Page, typeof(Page), csname, cstext, true);
    }
  }
}
