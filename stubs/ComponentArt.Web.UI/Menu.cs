// Stands in for ComponentArt.Web.UI.Menu and MenuItem (ComponentArt Web.UI, outside code that can't be had):
// the menu renders its items as nested lists of links; an item's LookId becomes its CSS class.
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ComponentArt.Web.UI
{
    public class MenuItem
    {
        public string Text { get; set; }
        public string NavigateUrl { get; set; }
        public string LookId { get; set; }
        public string Target { get; set; }
        public List<MenuItem> Items { get; } = new List<MenuItem>();
    }

    public class Menu : WebControl
    {
        public List<MenuItem> Items { get; } = new List<MenuItem>();

        public Menu() : base(HtmlTextWriterTag.Div)
        {
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RenderItems(writer, Items);
        }

        private void RenderItems(HtmlTextWriter writer, List<MenuItem> items)
        {
            if (items.Count == 0)
                return;
            writer.Write("<ul>");
            foreach (MenuItem item in items)
            {
                // LookId goes straight into the class attribute here, while in ComponentArt it
                // names an ItemLook of the menu, which supplies the CSS classes.
                writer.Write("<li class=\"" + HttpUtility.HtmlAttributeEncode(item.LookId) + "\">");
                if (string.IsNullOrEmpty(item.NavigateUrl))
                {
                    writer.Write("<span>" + HttpUtility.HtmlEncode(item.Text) + "</span>");
                }
                else
                {
                    writer.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(ResolveUrl(item.NavigateUrl)) + "\"");
                    if (!string.IsNullOrEmpty(item.Target))
                        writer.Write(" target=\"" + HttpUtility.HtmlAttributeEncode(item.Target) + "\"");
                    writer.Write(">" + HttpUtility.HtmlEncode(item.Text) + "</a>");
                }
                RenderItems(writer, item.Items);
                writer.Write("</li>");
            }
            writer.Write("</ul>");
        }
    }
}
