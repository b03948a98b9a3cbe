// Stands in for Telerik UI for ASP.NET AJAX (Telerik.Web.UI, outside code that can't be had): the simple controls.
// Each derives from the nearest System.Web control and keeps its plain HTML, posted values and events; RadWindow is a
// panel shown and hidden by a tiny client-side object, so $find(id).show()/close()/set_title()/isVisible() work.
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class RadButton : Button
    {
    }

    public class RadLabel : Label
    {
    }

    public class RadTextBox : TextBox
    {
    }

    public class RadCheckBox : CheckBox
    {
        public new bool? Checked
        {
            get { return base.Checked; }
            set { base.Checked = value == true; }
        }

        // Mono's page parser leaves a markup Checked="..." (the hidden property) among the attributes.
        protected override void OnInit(EventArgs e)
        {
            string markup = Attributes["Checked"];
            if (markup != null)
            {
                Attributes.Remove("Checked");
                base.Checked = bool.Parse(markup);
            }
            base.OnInit(e);
        }
    }

    public class RadRadioButton : RadioButton
    {
        public event EventHandler Click;

        public RadRadioButton()
        {
            AutoPostBack = true;
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            if (Checked && Click != null)
                Click(this, e);
        }
    }

    public delegate void ImageButtonClickEventHandler(object sender, ImageButtonClickEventArgs e);

    public class ImageButtonClickEventArgs : EventArgs
    {
    }

    public class RadImageButton : ImageButton
    {
        public new event ImageButtonClickEventHandler Click;

        protected override void OnClick(ImageClickEventArgs e)
        {
            base.OnClick(e);
            Click?.Invoke(this, new ImageButtonClickEventArgs());
        }
    }

    public class RadAjaxPanel : Panel
    {
    }

    public class RadSplitter : Panel
    {
    }

    public class RadPane : Panel
    {
    }

    public class RadSplitBar : Panel
    {
    }

    public class RadCodeBlock : PlaceHolder
    {
    }

    // Shown only on hover or while a request runs: rendered hidden.
    public class RadToolTip : Panel
    {
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // No script in this stub ever shows the panel again, so it stays hidden; Telerik's
            // RadToolTip appears when its target is hovered.
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            base.AddAttributesToRender(writer);
        }
    }

    /// <summary>
    /// Inherits the always-hidden rendering, so it never appears during a request, unlike Telerik's
    /// loading panel.
    /// </summary>
    public class RadAjaxLoadingPanel : RadToolTip
    {
    }

    public delegate void AjaxRequestEventHandler(object sender, AjaxRequestEventArgs e);

    public class AjaxRequestEventArgs : EventArgs
    {
        public AjaxRequestEventArgs(string argument)
        {
            Argument = argument;
        }

        public string Argument { get; }
    }

    // Client side: $find(id).ajaxRequest(argument) posts back and raises AjaxRequest.
    public class RadAjaxManager : Control, IPostBackEventHandler
    {
        public event AjaxRequestEventHandler AjaxRequest;

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // ajaxRequest here is a full postback through __doPostBack, not Telerik's partial AJAX
            // request that updates only the configured controls.
            ClientShim.Register(this, "TCRadAjax('" + ClientID + "','" + UniqueID + "');");
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            AjaxRequest?.Invoke(this, new AjaxRequestEventArgs(eventArgument));
        }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    public class RadWindow : Panel
    {
        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(RadWindow))]
        [TemplateInstance(TemplateInstance.Single)]
        public ITemplate ContentTemplate { get; set; }

        public string Title
        {
            get { return (string)ViewState["Title"] ?? string.Empty; }
            set { ViewState["Title"] = value; }
        }

        protected override void OnInit(EventArgs e)
        {
            if (ContentTemplate != null)
                ContentTemplate.InstantiateIn(this);
            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The client object offers only show, close, isVisible and set_title over this inline
            // panel, a small part of Telerik's RadWindow client API, which opens a floating
            // window.
            ClientShim.Register(this, "TCRadWindow('" + ClientID + "');");
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"rwTitlebar\"><span id=\"" + ClientID + "_title\">" + System.Web.HttpUtility.HtmlEncode(Title)
                + "</span> <a href=\"#\" onclick=\"$find('" + ClientID + "').close();return false;\">&times;</a></div>");
            base.RenderContents(writer);
        }
    }

    // The client objects found with $find(id): registered with the MS AJAX application when the page loads.
    internal static class ClientShim
    {
        private const string Script =
            "function TCRad(id,o){if(!window.Sys||$find(id))return;o.get_id=function(){return id;};o.dispose=function(){};Sys.Application.addComponent(o);}\n"
            + "function TCRadWindow(id){TCRad(id,{show:function(){$get(id).style.display='block';},close:function(){$get(id).style.display='none';},"
            + "isVisible:function(){return $get(id).style.display!='none';},set_title:function(t){$get(id+'_title').innerHTML=t;}});}\n"
            + "function TCRadAjax(id,uid){TCRad(id,{ajaxRequest:function(a){__doPostBack(uid,a);}});}\n";

        public static void Register(Control control, string call)
        {
            control.Page.ClientScript.GetPostBackEventReference(control, string.Empty);
            ScriptManager.RegisterStartupScript(control, typeof(ClientShim), "TCRad", Script, true);
            ScriptManager.RegisterStartupScript(control, typeof(ClientShim), control.ClientID, call, true);
        }
    }
}
